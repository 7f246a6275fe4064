using UnityEngine;

/// <summary>
/// Shows one animated gesture hint at a time. StartGesture activates the object, hides all hints,
/// plays the clip at anims[(int)type], so anims must follow GestureType order, and then shows the
/// matching hint parts.
/// </summary>
public class GestureManager : MonoBehaviour
{
    public static GestureManager Instance;
    [SerializeField]
    GameObject horizontalSlide;
    [SerializeField]
    GameObject verticalSlide;
    [SerializeField]
    GameObject tap;
    [SerializeField]
    GameObject highLight;
    [SerializeField]
    Animation _anim;
    [SerializeField]
    Animation _BlickAnim;
    [SerializeField]
    AnimationClip[] anims;
    public enum GestureType { SlideAllAxis, SlideHorizontal, SlideVertical, Tap, };
    void Awake()
    {
        Instance = this;
    }
    public void OnEnable()
    {
        _anim.Stop();
        _anim.Play();
        _BlickAnim.Stop();
    }
    public void StartGesture(GestureType type)
    {
        gameObject.SetActive(true);
        SetActiveAll(false);
        _anim.clip = anims[(int)type];
        if(_anim[_anim.clip.name])
        {
            // Dividing by timeScale cancels scaled time, so at a timeScale of 0.5 the clip runs at
            // speed 2.
            _anim[_anim.clip.name].speed = 1 / Time.timeScale;
        }
        _anim.Stop();
        _anim.Play();
        _BlickAnim.Stop();
        _BlickAnim.Play();
        switch (type)
        {
            case GestureType.SlideAllAxis:
                horizontalSlide.SetActive(true);
                verticalSlide.SetActive(true);
                break;
            case GestureType.SlideHorizontal:
                horizontalSlide.SetActive(true);
                break;
            case GestureType.SlideVertical:
                verticalSlide.SetActive(true);
                break;
            case GestureType.Tap:
                tap.SetActive(true);
                break;
        }
    }
    public void SetActiveAll(bool state)
    {
        horizontalSlide.SetActive(state);
        verticalSlide.SetActive(state);
        tap.SetActive(state);
        _BlickAnim.Stop();
    }
}
