/*
 * Shows a wet-lens effect whenever the dryLense event fires. The renderer is switched on and the
 * spray textures step through over dryingTime. Then the material's _Cutout value fades from 1 to
 * below zero, and the renderer is hidden again. dryEnum keeps drying passes from overlapping, and
 * the event subscription follows OnEnable and OnDisable.
 */
using System.Collections;
using UnityEngine;

public class AquaLens : MonoBehaviour
{

    [SerializeField] Material airLensMaterial;
    [SerializeField] Renderer _render;

    [Header("Set how long the lens stays wet after diving up.")]
    public float wetTime = 1f;

    [Header("Set how long the lens needs to dry.")] [Space(5)]
    public float dryingTime = 1.5f;

    [Space(5)] public Texture2D[] sprayFrames;
    public Texture2D[] sprayFramesCutout;

    public float rundownSpeed = 72f;

    [SerializeField] private bool dry;

    IEnumerator dryEnum;
    int _sprayFrameIndex;

    public AquaLens(Material airLensMaterial)
    {
        this.airLensMaterial = airLensMaterial;
    }

    void OnEnable()
    {
        GameEvents.EventManager.Instance.dryLense += StartDrying;
    }

    void OnDisable()
    {
        GameEvents.EventManager.Instance.dryLense -= StartDrying;
        // Disabling stops the drying pass, so the next request starts a new one.
        dryEnum = null;
    }

    /// <summary>
    /// A running drying pass is not restarted; dryEnum is cleared when Dry finishes or the lens is
    /// disabled.
    /// </summary>
    void StartDrying()
    {
        if (dryEnum != null)
        {
            return;
        }

        dryEnum = Dry();
        StartCoroutine(dryEnum);
    }

    IEnumerator Rundown()
    {
        foreach (var tex in sprayFrames)
        {
            // Spreads dryingTime evenly over the frames; for example, 1.5 seconds with 6 frames
            // waits 0.25 seconds before each step.
            yield return new WaitForSeconds(dryingTime / sprayFrames.Length);
            NextFrame();
        }
    }


    IEnumerator Dryng()
    {
        // i drops by deltaTime from 1 to just under -0.1, so the fade lasts about 1.1 seconds; the
        // cutout is i / wetTime, so a wetTime of 2 starts the fade at 0.5.
        for (float i = 1; i > -0.1; i -= Time.deltaTime)
        {
            SetCutout(i / wetTime);
            yield return null;
        }

    }

    IEnumerator Dry()
    {
        _render.enabled = true;
        SetCutout(1f);

        // Yielding the nested IEnumerator runs Rundown to the end before Dryng starts.
        yield return Rundown();
        yield return Dryng();

        // Cleared here so the next dryLense event can start a fresh pass.
        dryEnum = null;
        _render.enabled = false;
    }

    void NextFrame()
    {
        // When the index reaches the last frame, it wraps to 0 and sets no texture on that call;
        // with 4 frames, textures 0 to 2 are applied. sprayFramesCutout needs at least
        // sprayFrames.Length - 1 entries.
        if (_sprayFrameIndex >= sprayFrames.Length - 1)
        {
            _sprayFrameIndex = 0;
            return;
        }
 
        airLensMaterial.SetTexture("_CutoutReferenceTexture", sprayFramesCutout[_sprayFrameIndex]);

        airLensMaterial.SetTexture("_Normal", sprayFrames[_sprayFrameIndex]);
        _sprayFrameIndex++;
    }
        void SetCutout(float value)
    {
        airLensMaterial.SetFloat("_Cutout", value);

    }


}
