/*
 * Holds the download panel's UI parts. ContentManager shows or hides the canvas and panel, sets
 * the title and message text, fills the progress image and uses SetPlayable to show the play
 * button and start the panel's exit animation.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ContentDownloadIndicator
{
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text Message;
    [Space(5)]
    [SerializeField]
    private GameObject retry;
    [SerializeField]
    private GameObject playOffline;
    [SerializeField]
    private GameObject play;
    [Space(5)]
    [SerializeField]
    private Animator panelAnimator;
    [SerializeField]
    private Image progresImage;

    private bool playableState;

    public void SetActive(bool state)
    {
        panel.SetActive(state);
    }


    public void SetTitle(string str)
    {
        Title.text = str;
    }

    public void SetMessage(string str)
    {
        Message.text = str;
    }

    /// <summary>
    /// Acts only when the state changes, so the repeated calls from each download callback don't
    /// restart the animator. On a change it shows or hides the play object and swaps any pending In
    /// trigger for Out.
    /// </summary>
    public void SetPlayable(bool state)
    {
        if (playableState != state)
        {
            playableState = state;
            Debug.Log("SetAbleToPlay " + state);
            play.SetActive(state);
            panelAnimator.ResetTrigger("In");
            panelAnimator.SetTrigger("Out");
           
        }
    }

    public void SetCanvas(bool state)
    {
        canvas.gameObject.SetActive(state);
    }
    
    public void SetProgress(float progress)
    {
        // Unity clamps fillAmount to 0..1. Callers pass a WWW progress value, or 1 when no
        // download is running.
        progresImage.fillAmount = progress;
    }

}
