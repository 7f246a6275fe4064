/*
 * Central holder and applier of player settings. ss is the current SettingsSerializable, and each
 * typed Set method writes its field into ss and applies it to the engine: fog, quality level, far
 * plane, water materials, sound and sensitivity. The Toggle and Slider overloads forward to the
 * typed ones, and Save and DefSet write ss to disk. On Start it loads saved settings or, when none
 * exist, applies and saves the defaults in ss. It also turns cameras on or off when the interface
 * changes panels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class SettingsController : MonoBehaviour
{
    private static SettingsController instance;

    [SerializeField]
    private GameObject settingsCanvas;

    public Material[] waterMaterials;
    public Camera TPCamera;
    private Camera _FPCamera;
    public Camera _NPCamera;

    public Behaviour[] EnableHight;
    [SerializeField]
    private Transform skySphere;
    private Camera nearplaneCamera;

    public bool isFirstPersonMode = true;

    public static bool fogState;
    [SerializeField]
    private Color underWaterColor;
    public EventHandler ExitSettingsDialog;
    /// <summary>
    /// Defaults for when no settings file exists: sound on, fog, color correction and reflections
    /// off, water quality 2, sensitivity 7, far plane 100, graphics level 2.
    /// </summary>
    public SettingsSerializable ss = new SettingsSerializable(true, false, false, false, 2, 7, 100f, 2);

    private ColorCorrectionCurves cc;
    public static SettingsController Instance
    {
        // Returns the cached instance, or searches the scene when none is cached or the cached
        // object was destroyed (Unity's overloaded bool treats a destroyed object as false).
        get { return instance ? instance : (instance = FindObjectOfType<SettingsController>()); }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Load applies the saved settings itself through SetupSettings. The defaults are applied
        // and written only when no file is found, so the next start loads them.
        if (!SaveLoadSetting.Load())
        {
            SetupSettings(ss);
            SaveLoadSetting.Save(ss);
        }
    }

    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so the handler stays attached to
        // InterfaceController only while this component is active.
        InterfaceController.Instance.onSetActiveInterfacePanel += ActivateCamera;
    }

    private void OnDisable()
    {
        InterfaceController.Instance.onSetActiveInterfacePanel -= ActivateCamera;
    }

    private void ActivateCamera(GameObject go)
    {
        // Gameplay cameras turn off while the inventory panel is active and turn back on for any
        // other panel.
        SetCamerasEnable(go != InterfaceController.Instance.InventroyTab);
    }
    #region Setting Methods

    public void DefSet()
    {
        // These reset values use water quality 1 and graphics level 1 instead of the initializer's
        // 2. They are only saved here; nothing is applied until the settings are loaded or set
        // again.
        ss = new SettingsSerializable(true, false, false, false, 1, 7, 100f, 1);
        SaveLoadSetting.Save(ss);
    }

    public void Save()
    {
        SaveLoadSetting.Save(ss);
    }

    /// <summary>
    /// Applies each value through the Instance singleton's setters in a fixed order, then stores
    /// the whole struct as Instance.ss.
    /// </summary>
    public void SetupSettings(SettingsSerializable settings)
    {
        Instance.SetSound(settings.Sound);
        Instance.SetFog(settings.Fog);
        Instance.SetColorCorection(settings.ColorCorrection);
        Instance.SetWaterReflections(settings.WaterReflection);
        Instance.SetWaterQuality(settings.WaterQuality);
        Instance.SetSensitivity(settings.Sensitivity);
        Instance.SetCameraFar(settings.CameraFarPlane);
        Instance.SetSettings(settings.GraphicsQuality);
        Instance.ss = settings;
    }

    public Camera FPCamera
    {
        get { return _FPCamera; }
        set
        {
            _FPCamera = value;
            // A newly assigned first-person camera takes the current far plane at once, because
            // SetCameraFar can only update a camera that already exists.
            _FPCamera.farClipPlane = ss.CameraFarPlane;
        }
    }

    public void SetFog()
    {
        SetFog(fogState, GameWater.isUnderWater);
    }

    public void SetFog(Toggle togle)
    {
        SetFog(togle.isOn, GameWater.isUnderWater);
    }

    public void SetFog(bool state)
    {
        SetFog(state, GameWater.isUnderWater);
    }

    /// <summary>
    /// Every fog overload ends here. Density is 0.01 above water and 0.3 under water, and the
    /// underwater color is set only when under water.
    /// </summary>
    public void SetFog(bool state, bool isUnderWater)
    {
        ss.Fog = state;
        RenderSettings.fog = state;
        // Sky fog uses height mode when fog is on and no fog when it is off.
        TOD_Sky.Instance.Fog.Mode = (state) ? TOD_FogType.Height : TOD_FogType.None;
        RenderSettings.fogDensity = !isUnderWater ? 0.01f : 0.3f;
        if (isUnderWater)
            RenderSettings.fogColor = underWaterColor;
    }

    public void SetCamerasEnable(bool state)
    {
        // TPCamera is touched only outside first-person mode; the other two cameras are
        // null-checked.
        if (!isFirstPersonMode)
            TPCamera.enabled = state;
        if (_NPCamera != null)
            _NPCamera.enabled = state;
        if (_FPCamera != null)
            _FPCamera.enabled = state;
    }

    /// <summary>
    /// Switches between the third-person camera and the near and first-person pair: true enables
    /// the pair and disables TPCamera.
    /// </summary>
    public void SetActiveNearCameras(bool state)
    {
        if (TPCamera)
            TPCamera.enabled = !state;
        if (_NPCamera)
            _NPCamera.enabled = state;
        if (_FPCamera)
            _FPCamera.enabled = state;
    }

    public Camera GetNPCamera()
    {
        // Returns the cached camera, or caches and returns the current _FPCamera when nothing is
        // cached yet.
        return nearplaneCamera ?? (nearplaneCamera = _FPCamera);
    }

    public void SetSound(bool enable)
    {
        ss.Sound = enable;
        GameEvents.EventManager.Instance.SetSoundEnabled(enable);
    }

    public void SetSound(Toggle toggle)
    {
        SetSound(toggle.isOn);
    }

    public ColorCorrectionCurves CC
    {
        set
        {
            cc = value;
            // Assigning the component applies the stored color-correction flag at once, so a
            // component set after settings load still matches ss.
            cc.enabled = ss.ColorCorrection;
        }
    }

    public void SetColorCorection(bool enable)
    {
        ss.ColorCorrection = enable;
        if (cc != null)
            cc.enabled = enable;
    }

    public void SetColorCorection(Toggle toggle)
    {
        SetColorCorection(toggle.isOn);
    }

    public void SetWaterReflections(bool enable)
    {
        ss.WaterReflection = enable;
        GameEvents.EventManager.Instance.SetWaterReflection(enable);
        // Only materials 1 and 2 get the _UseReflections flag, so waterMaterials must hold at
        // least three entries.
        waterMaterials[1].SetFloat("_UseReflections", enable ? 1 : 0);
        waterMaterials[2].SetFloat("_UseReflections", enable ? 1 : 0);
    }

    public void SetWaterReflection(Toggle toggle)
    {
        SetWaterReflections(toggle.isOn);
    }

    public void SetWaterQuality(int value)
    {
        ss.WaterQuality = value;
        // value indexes waterMaterials directly and must be in range; a value of 2 picks the third
        // material.
        GameEvents.EventManager.Instance.SetWaterMaterial(waterMaterials[value]);
    }

    public void SetWaterQuality(Slider slider)
    {
        // The cast truncates the slider's float, so 1.7 becomes 1.
        SetWaterQuality((int)slider.value);
    }

    public void SetSensitivity(int value)
    {
        ss.Sensitivity = value;
        UserControl.Instance.ChangeSensetivity(value);
    }

    public void SetSensitivity(Slider slider)
    {
        SetSensitivity((int)slider.value);
    }

    public void ChangeGraphic(Slider slider)
    {
        SetSettings((int)slider.value);
    }

    public void SetSettings(int value)
    {
        ss.GraphicsQuality = value;
        // value is a QualitySettings level index.
        QualitySettings.SetQualityLevel(value);
    }

    public void SetCameraFar(Slider slider)
    {
        SetCameraFar(slider.value);
    }

    public void SetCameraFar(float value)
    {
        ss.CameraFarPlane = value;
        if (_FPCamera != null)
        {
            _FPCamera.farClipPlane = value;
        }
        // The sky sphere is scaled to the far plane minus 2 (100 gives 98 on each axis), even when
        // no first-person camera exists.
        skySphere.localScale = Vector3.one * (value - 2f);
    }

    public void OpenDialog()
    {
        InterfaceController.Instance.SetActivePanel(settingsCanvas);
        SunController.SetTimeScale(1f, 0);
    }

    #endregion
}
