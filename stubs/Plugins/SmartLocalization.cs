// Stand-in of the Smart Localization asset: the language manager the game's scripts ask for the system language.
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager : MonoBehaviour
	{
		static LanguageManager current;
		public static LanguageManager Instance
		{
			get
			{
				if (current == null) current = FindObjectOfType<LanguageManager>();
				if (current == null) current = new GameObject("LanguageManager").AddComponent<LanguageManager>();
				return current;
			}
		}

		// The English name of the system UI language (its neutral culture), "English" for the invariant culture.
		public string GetSystemLanguageEnglishName()
		{
			var culture = CultureInfo.CurrentUICulture;
			while (!culture.IsNeutralCulture && culture.Name != "") culture = culture.Parent;
			return culture.Name == "" ? "English" : culture.EnglishName;
		}
	}
}
