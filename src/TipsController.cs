/*
 * Shows a single tip at a time, driven by EventManager events. A timed tip is shown with its
 * background for three seconds, then the panel hides and the text fades. A static tip stays until
 * it is replaced or hidden. The Tip coroutine is held in one field, so starting, stopping or
 * clearing a tip cancels any tip still running.
 */
using GameEvents;
using PG.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TipsController : MonoBehaviour
{
	public static TipsController instance;
	[SerializeField]
	private Text tipText;
	[SerializeField]
	private Image background, border;
	public IEnumerator tip;

	private bool isBlockedTip;

	void OnEnable()
	{
		instance = this;
		EventManager.Instance.setTip += SetTip;
		EventManager.Instance.setStaticTip += SetStaticTip;
		EventManager.Instance.setTipBlock += SetBlock;
	}

	void OnDisable()
	{
		EventManager.Instance.setTip -= SetTip;
		EventManager.Instance.setStaticTip -= SetStaticTip;
		EventManager.Instance.setTipBlock -= SetBlock;
	}

	void SetBlock(bool state)
	{
		isBlockedTip = state;
	}

	public IEnumerator Tip(string msg)
	{
		if (background != null)
		{
			background.enabled = true;
			border.enabled = true;
		}
		// When GetTip returns an empty string, the raw message is shown instead.
		tipText.text = Localization.GetTip(msg) != string.Empty ? Localization.GetTip(msg) : msg;
		tipText.color = Color.white;


		yield return new WaitForSeconds(3f);

		if (background != null)
		{
			background.enabled = false;
			border.enabled = false;
		}

		yield return ExclusiveAddingItems.AlphaFade(tipText, false, 1f);

		// Clearing the field lets the next SetTip start without stopping a finished coroutine.
		tip = null;
		
	}

	public void SetTip(string msg)
	{
		// The block applies only to timed tips; SetStaticTip ignores it.
		if (isBlockedTip)
			return;
		
		if (tip != null)
		{
			StopCoroutine(tip);
		}
		tip = Tip(msg);
		StartCoroutine(tip);
	}

	public void SetStaticTip(string msg)
	{
		if (tip != null)
		{
			StopCoroutine(tip);
			tip = null;
		}
		background.enabled = true;
		border.enabled = true;
		tipText.text = Localization.GetTip(msg) != string.Empty ? Localization.GetTip(msg) : msg; ;
		tipText.color = Color.white;
	}

	/// <summary>
	/// Stops any timed tip and, with the default argument, hides the background and border.
	/// </summary>
	public void SetActive(bool state = false)
	{
		if (tip != null)
		{
			StopCoroutine(tip);
			tip = null;
		}

		background.enabled = state;
		border.enabled = state;
	}
}
