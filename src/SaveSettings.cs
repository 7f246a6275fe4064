/*
 * Persists the player settings as one XML record in the platform's persistent data folder.
 * SaveLoadSetting.Save writes a SettingsSerializable struct. Load reads it back and passes it
 * straight to SettingsController.Instance.SetupSettings, which applies each value and keeps the
 * struct as its current copy. Load returns false when no file exists, which leaves the caller to
 * apply and save defaults.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[Serializable()]
[XmlRoot("Settings")]
public struct SettingsSerializable
{
    public bool Sound;
    public bool Fog;
    public bool ColorCorrection;
    public bool WaterReflection;
    public int WaterQuality;
    public int Sensitivity;
    public float CameraFarPlane;
    public int GraphicsQuality;

    public SettingsSerializable(bool sound, bool fog, bool colorCorrection, bool waterReflection, int waterQuality, int sensitivity, float cameraFarPlane, int graphicsQuality)
    {
        Sound = sound;
        Fog = fog;
        ColorCorrection = colorCorrection;
        WaterReflection = waterReflection;
        WaterQuality = waterQuality;
        Sensitivity = sensitivity;
        CameraFarPlane = cameraFarPlane;
        GraphicsQuality = graphicsQuality;
    }
}

internal static class SaveLoadSetting
{
    private static readonly string filename = "settings.xml";

    private static string fullPath
    {
        // Rebuilt on every access, so Save and Load always resolve the same file under
        // Application.persistentDataPath.
        get { return Application.persistentDataPath + Path.DirectorySeparatorChar + filename; }
    }
    public static void Save(SettingsSerializable seriatlSettings)
    {
        var serializer = new XmlSerializer(typeof(SettingsSerializable));
        // FileMode.Create replaces any existing file, so each save overwrites the previous
        // settings completely.
        var stream = new FileStream(fullPath, FileMode.Create);
        serializer.Serialize(stream, seriatlSettings);
        stream.Close();
        Debug.Log("Serialization...");
        Debug.Log("fullPath = " + fullPath);

    }
    public static bool Load()
    {
        Debug.Log("Deserialization settings...");

        var serializer = new XmlSerializer(typeof(SettingsSerializable));
        if (!File.Exists(fullPath))
        {
            return false;
        }
        var stream = new FileStream(fullPath, FileMode.Open);
        // The file must hold a Settings root matching this struct, or Deserialize throws before
        // any setting is applied.
        var settings = (SettingsSerializable)serializer.Deserialize(stream);
        SettingsController.Instance.SetupSettings(settings);
        stream.Close();
        return true;
    }
}

internal class SaveSettings
{
}
