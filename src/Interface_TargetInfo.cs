using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the health and the name of the last target hit.
/// </summary>
public class Interface_TargetInfo : MonoBehaviour
{
	public static Interface_TargetInfo instance;

	[SerializeField] private GameObject panel;
	[SerializeField] private Image hpBar;
	[SerializeField] private Text targetNameText;

	void Awake()
	{
		instance = this;
	}

	public void SetInto(float hpPercent, string targetName)
	{
		panel.SetActive(true);
		hpBar.fillAmount = hpPercent;
		targetNameText.text = targetName;
	}
}
