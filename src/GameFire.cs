using UnityEngine;

/// <summary>
/// A fire place the player warms at: the fire state comes from SimpleGameFire, and the indicator
/// shows while the player stands in its trigger.
/// </summary>
public class GameFire : SimpleGameFire
{
	[SerializeField]
	private GameObject indicator;

	// A fire place burns from the start of the scene.
	private void Start()
	{
		SetFire(true);
	}

	public void SetIndicatorActive(bool state)
	{
		indicator.SetActive(state);
	}
}
