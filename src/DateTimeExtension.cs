/*
 * Stores a DateTime in PlayerPrefs as a string and parses it back, returning the current time when
 * the key is absent; both methods share the same default key.
 */
using System;
using UnityEngine;

public static class DateTimeExtension
{
	public static void SaveDate(this DateTime _date, string Key = "SavedDate")
	{
		PlayerPrefs.SetString (Key, Convert.ToString (_date));
	}
	public static DateTime GetSavedDate(string key = "SavedDate")
	{
		if (PlayerPrefs.HasKey (key)) {
			return Convert.ToDateTime (PlayerPrefs.GetString (key));
		} else {
			return DateTime.Now;
		}
	}
}
