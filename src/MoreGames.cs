/*
 * Any code can call ShowRateUs to show or hide the rate panel of every enabled instance; Awake
 * clears MySingleton.levelToload and hides the tutorial button, and the other public methods set a
 * PlayerPrefs flag, open a URL or quit.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {


    [SerializeField]
    private GameObject tutorialButton;
    [SerializeField]
    private GameObject rateUsPanel;

    private static System.Action<bool> onShowRate;
    public static event System.Action<bool> showRate
    {
        add
        {
            onShowRate += value;
        }
        remove
        {
            onShowRate -= value;
        }
    }

    void Awake()
    {
        MySingleton.levelToload = string.Empty;

        tutorialButton.SetActive(false);
    }

    public static void ShowRateUs(bool state)
    {
        if (onShowRate != null)
        {
            onShowRate(state);
        }
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means only enabled instances react, and a
    /// destroyed one is not left in the static delegate.
    /// </summary>
    void OnEnable()
    {
        onShowRate += ShowRatePanel;
    }

    void OnDisable()
    {
        onShowRate -= ShowRatePanel;
    }

    void ShowRatePanel(bool state)
    {
        rateUsPanel.SetActive(state);
    }

    public void SetInt(string name = "ShowRateUs")
    {
        PlayerPrefs.SetInt(name, 1);
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ExitButton()
    {
        Application.Quit();
    }


}
