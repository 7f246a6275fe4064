using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen: the stat bars, gold and experience, the player's tabs and the full-screen
/// panels. Only one panel and one tab are shown at a time.
/// </summary>
public class InterfaceController : MonoBehaviour
{
	[Serializable]
	public class PlayerControls
	{
		public GameObject use;
	}

	public static InterfaceController Instance { get; private set; }

	public PlayerControls _playerControls = new PlayerControls();

	[Header("Stats")]
	public Image healthBar;
	public Image eatBar;
	public Image temperatureBar;
	public Image waterBar;
	public Image durabilityBar;
	public Image damageIndicator;
	public Text goldText;
	public Text arrowText;
	[SerializeField] private Text levelText;
	[SerializeField] private Image experienceBar;
	[SerializeField] private GameObject healButton;

	[Header("Controls")]
	public Toggle runToggle;
	public Toggle crouchToggle;

	[Header("Panels")]
	public GameObject InventroyTab;
	public GameObject[] PlayerTabs;
	[SerializeField] private GameObject activePanel;
	[SerializeField] private Image sleepImage;

	public event Action<GameObject> onSetActiveInterfacePanel;

	void Awake()
	{
		Instance = this;
	}

	public void SetExperience(string level, float progress)
	{
		levelText.text = level;
		experienceBar.fillAmount = progress;
	}

	public void SetActiveHealButton(bool state)
	{
		healButton.SetActive(state);
	}

	public void SetActivePanel(GameObject panel)
	{
		if (activePanel != null)
			activePanel.SetActive(false);
		activePanel = panel;
		panel.SetActive(true);
		if (onSetActiveInterfacePanel != null)
			onSetActiveInterfacePanel(panel);
	}

	public void SetActiveTab(GameObject tab)
	{
		foreach (var t in PlayerTabs)
			t.SetActive(t == tab);
		GameEvents.EventManager.Instance.OnActiveTab();
	}

	/// <summary>
	/// Darkens the screen to color over the first half of time and clears it over the second half.
	/// </summary>
	public IEnumerator InterfaceSleep(float time, Color color)
	{
		color.a = 0;
		sleepImage.color = color;
		sleepImage.enabled = true;
		yield return ExclusiveAddingItems.AlphaFade(sleepImage, true, time / 2);
		yield return ExclusiveAddingItems.AlphaFade(sleepImage, false, time / 2);
		sleepImage.enabled = false;
	}
}
