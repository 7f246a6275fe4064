using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's message box: the text of an error, a cancel button that closes it and, unless the
/// error offers only cancel, an accept button.
/// </summary>
public class ErrorDialog : MonoBehaviour
{
	public enum ErrorType
	{
		RewardNotReady,
		CraftFail,
		CraftSkip,
		NotEnoughtMoney,
		ShopSure
	}

	public enum ActionType
	{
		onlyCansel
	}

	public static ErrorDialog Instance { get; private set; }

	[SerializeField] private GameObject dialog;
	[SerializeField] private Text messageText;
	[SerializeField] private Button acceptButton;
	[SerializeField] private Button cancelButton;

	private Action onAccept;

	void Awake()
	{
		Instance = this;
		acceptButton.onClick.AddListener(Accept);
		cancelButton.onClick.AddListener(() => SetActive(false));
	}

	public void SetError(ErrorType type, ActionType action)
	{
		Show(type, null);
		acceptButton.gameObject.SetActive(false);
	}

	public void SetError(ErrorType type, Action onAccept = null)
	{
		Show(type, onAccept);
		acceptButton.gameObject.SetActive(true);
	}

	public void SetActive(bool state)
	{
		dialog.SetActive(state);
	}

	void Show(ErrorType type, Action onAccept)
	{
		this.onAccept = onAccept;
		string text = Localization.GetTip(type.ToString());
		messageText.text = text != string.Empty ? text : type.ToString();
		SetActive(true);
	}

	// The accept actions close the dialog themselves (or replace it with another error); with no
	// action, accept just closes it.
	void Accept()
	{
		if (onAccept != null)
			onAccept();
		else
			SetActive(false);
	}
}
