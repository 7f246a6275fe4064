using System;
using UnityEngine;

/// <summary>
/// The player's input from the game screen: the UI's buttons and toggles call these methods and
/// the player's controllers listen to the events.
/// </summary>
public class UserControl : MonoBehaviour
{
	public static UserControl Instance { get; private set; }

	public static event Action<bool> onSetSwim;
	public static event Action<bool> onSetRun;
	public static event Action<bool> onSetCrouch;
	public static event Action<int> onChangeSensetivity;
	public static event Action onSetAim;
	public static event Action onUse;

	void Awake()
	{
		Instance = this;
	}

	public void SetSwim(bool state)
	{
		if (onSetSwim != null) onSetSwim(state);
	}

	public void ChangeSensetivity(int value)
	{
		if (onChangeSensetivity != null) onChangeSensetivity(value);
	}

	// Run toggle.
	public void SetRun(bool state)
	{
		if (onSetRun != null) onSetRun(state);
	}

	// Crouch toggle.
	public void SetCrouch(bool state)
	{
		if (onSetCrouch != null) onSetCrouch(state);
	}

	// Aim button.
	public void SetAim()
	{
		if (onSetAim != null) onSetAim();
	}

	// Use button.
	public void Use()
	{
		if (onUse != null) onUse();
	}
}
