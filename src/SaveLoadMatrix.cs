/*
 * Stores a list of SerializableMatrix as XML in matrix.xml under the streaming assets folder: Save
 * overwrites the file, and Load reads it back through ReadFromXmlFile, which swallows any read or
 * parse error.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

/// <summary>
/// Класс для сохранения сериализованной матрицы 
/// </summary>
static class SaveLoadMatrix
{
    /// <summary>
    /// The file lives in the streaming assets folder, Assets/StreamingAssets in the editor.
    /// </summary>
    static readonly string filename = "matrix.xml";
    static string fullPath
    {
        get
        {
            return Application.streamingAssetsPath + "/" + filename;
        }
    }



    public static void Save(List<SerializableMatrix> serialMatrix)
    {
        // FileMode.Create truncates an existing file, so each save fully replaces the previous
        // one.
        XmlSerializer xml = new XmlSerializer(typeof(List<SerializableMatrix>));
        FileStream fs     = new FileStream(fullPath, FileMode.Create);

        xml.Serialize(fs, serialMatrix);
        fs.Close();
        UnityEngine.Debug.Log("Serialization...");
        UnityEngine.Debug.Log("fullPath = " + fullPath);
    }
    public static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
    {
        TextWriter writer = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            // With append false any existing file is replaced; true writes after its current
            // content.
            writer = new StreamWriter(filePath, append);
            serializer.Serialize(writer, objectToWrite);
        }
        finally
        {
            if (writer != null)
                writer.Close();
        }
    }
    public static T ReadFromXmlFile<T>(string filePath) where T : new()
    {
        TextReader reader = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            reader = new StreamReader(filePath);
            return (T)serializer.Deserialize(reader);
        }

        catch (Exception)
        {
            T m =default(T);
            return m!=null? default(T) : new T();

        }
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }
    public static List<SerializableMatrix> Load()
    {
        List<SerializableMatrix> load = ReadFromXmlFile<List<SerializableMatrix>>(fullPath);

        return load;
    }
}
