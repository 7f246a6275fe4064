using System.Collections;
using System.Collections.Generic;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the items just received as "+count name" lines; each line stays for showTime seconds.
/// </summary>
public class ItemsLogManager : MonoBehaviour
{
	public static ItemsLogManager instance;

	[SerializeField] private Text logText;
	[SerializeField] private float showTime = 3f;

	private readonly List<string> lines = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void AddLog(int itemId, int count)
	{
		StartCoroutine(Log("+" + count + " " + Localization.GetItemName(DB_Core.IdToName(itemId))));
	}

	IEnumerator Log(string line)
	{
		lines.Add(line);
		logText.text = string.Join("\n", lines);
		yield return new WaitForSeconds(showTime);
		lines.Remove(line);
		logText.text = string.Join("\n", lines);
	}
}
