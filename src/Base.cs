using System.IO;
using UnityEngine;

public static class Base
{
    public enum SaveMode
    {
        Rewrite
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void SaveFile(byte[] data, string path, SaveMode mode)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        // Rewrite is the only mode: the file is replaced.
        File.WriteAllBytes(path, data);
    }
}
