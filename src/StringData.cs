/*
 * The texts of each language, read from a JSON text asset of key/value pairs. A key with no text
 * gives the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StringData
{
	private static Dictionary<string, Dictionary<string, object>> s_Languages = new Dictionary<string, Dictionary<string, object>>();
	private static string s_Current;

	public static void setLanguageData(string iLanguage, TextAsset iAsset)
	{
		s_Current = iLanguage;
		s_Languages[iLanguage] = (iAsset == null ? null : BR.MiniJSON.Json.Deserialize(iAsset.text) as Dictionary<string, object>) ?? new Dictionary<string, object>();
	}

	public static string getStringValue(string iKey)
	{
		Dictionary<string, object> tTexts;
		object tText;
		if (s_Current != null && s_Languages.TryGetValue(s_Current, out tTexts) && tTexts.TryGetValue(iKey, out tText))
		{
			return tText.ToString();
		}
		return iKey;
	}
}
