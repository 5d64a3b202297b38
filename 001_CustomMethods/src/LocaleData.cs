/*
 * Holds one locale's string table keyed by string; Get fetches it from GameData by locale code.
 */
using UnityEngine;
using System.Collections.Generic;

[NetSerializable]
public class LocaleData
{
	public string id;
	public string locale;
	public Dictionary<string, string> table;
	public LocaleData()
	{
	}
	public static LocaleData Get(string locale) {
		return GameData.GetLocaleData(locale);
	}
}
