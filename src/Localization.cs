using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by key, read once from StreamingAssets/localization.txt: a key, a tab and the
/// text on each line. Tip keys are the English tips themselves, item keys the AllItems names and
/// error keys the ErrorDialog.ErrorType names.
/// </summary>
public static class Localization
{
	const string fileName = "localization.txt";

	static Dictionary<string, string> _texts;

	static Dictionary<string, string> texts
	{
		get
		{
			if (_texts == null)
			{
				_texts = new Dictionary<string, string>();
				string path = Path.Combine(Application.streamingAssetsPath, fileName);
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] pair = line.Split('\t');
						if (pair.Length == 2)
							_texts[pair[0]] = pair[1];
					}
				}
			}
			return _texts;
		}
	}

	// An item without a text keeps its name.
	public static string GetItemName(string itemName)
	{
		string text;
		return texts.TryGetValue(itemName, out text) ? text : itemName;
	}

	// Empty for a key without a text; callers then show the key.
	public static string GetTip(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : string.Empty;
	}
}
