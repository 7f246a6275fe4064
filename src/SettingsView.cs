/*
 * Fills the settings panel's toggles and sliders from SettingsController.Instance.ss each time the
 * panel is enabled, so the panel shows the current values when it opens. It only reads ss and
 * writes nothing back itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : MonoBehaviour
{
    [SerializeField]
    private ToggleSettingsView soundToggle;
    [SerializeField]
    private ToggleSettingsView fogToggle;
    [SerializeField]
    private ToggleSettingsView colorCorrectionToggle;
    [SerializeField]
    private ToggleSettingsView reflectionsToggle;
    [SerializeField]
    private Slider waterQualitySlider;
    [SerializeField]
    private Slider sensitivitySlider;
    [SerializeField]
    private Slider cameraFarSlider;
    [SerializeField]
    private Slider graphicsQualitySlider;

    private void OnEnable()
    {
        soundToggle.IsOn = SettingsController.Instance.ss.Sound;
        fogToggle.IsOn = SettingsController.Instance.ss.Fog;
        colorCorrectionToggle.IsOn = SettingsController.Instance.ss.ColorCorrection;
        reflectionsToggle.IsOn = SettingsController.Instance.ss.WaterReflection;
        // Setting a Slider's value clamps it to the slider's range and raises its onValueChanged
        // event when the value changes.
        waterQualitySlider.value = SettingsController.Instance.ss.WaterQuality;
        sensitivitySlider.value = SettingsController.Instance.ss.Sensitivity;
        cameraFarSlider.value = SettingsController.Instance.ss.CameraFarPlane;
        graphicsQualitySlider.value = SettingsController.Instance.ss.GraphicsQuality;
    }
}
