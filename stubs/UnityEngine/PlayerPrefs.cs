// Stand-in of the Unity engine: PlayerPrefs, int and string preferences kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Every SetInt, SetString, DeleteKey and DeleteAll rewrites playerprefs.json at once, through
	/// a temporary file that then replaces it. Unity writes preferences only on Save or at quit.
	/// The store is read again whenever Application.persistentDataPath changes.
	/// </summary>
	public sealed class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;
		static string loadedPath;

		public static bool HasKey(string key)
		{
			lock (gate)
				return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
				if (Values.Remove(key))
					Save();
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				Values.Clear();
				Save();
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue)
		{
			lock (gate)
				return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value) => Set(key, value);

		public static string GetString(string key) => GetString(key, "");

		public static string GetString(string key, string defaultValue)
		{
			lock (gate)
				return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value) => Set(key, value ?? "");

		public static void Save()
		{
			lock (gate)
			{
				Dictionary<string, object> current = Values;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
				string temp = loadedPath + ".tmp";
				using (FileStream stream = File.Create(temp))
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in current)
					{
						if (pair.Value is int i)
							writer.WriteNumber(pair.Key, i);
						else
							writer.WriteString(pair.Key, (string)pair.Value);
					}
					writer.WriteEndObject();
				}
				File.Move(temp, loadedPath, true);
			}
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = value;
				Save();
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath ?? "", "playerprefs.json");
				if (values != null && path == loadedPath)
					return values;
				loadedPath = path;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
				{
					using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
					foreach (JsonProperty property in doc.RootElement.EnumerateObject())
					{
						if (property.Value.ValueKind == JsonValueKind.Number && property.Value.TryGetInt32(out int i))
							values[property.Name] = i;
						else if (property.Value.ValueKind == JsonValueKind.String)
							values[property.Name] = property.Value.GetString();
					}
				}
				return values;
			}
		}
	}
}
