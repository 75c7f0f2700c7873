// Stand-in for the PlayerPrefsX script the game uses: booleans and arrays kept in PlayerPrefs.
// An array is one string: its length, then each element, separated by '|' ('\' escapes).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetBool(string aName, bool aValue) { PlayerPrefs.SetInt(aName, aValue ? 1 : 0); }
	public static bool GetBool(string aName) { return PlayerPrefs.GetInt(aName) == 1; }

	private static void setArray<T>(string aName, T[] aValues)
	{
		StringBuilder tText = new StringBuilder(aValues.Length.ToString());
		foreach(T tValue in aValues)
			tText.Append('|').Append(System.Convert.ToString(tValue, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("|", "\\|"));
		PlayerPrefs.SetString(aName, tText.ToString());
	}

	private static List<string> getArray(string aName)
	{
		List<string> tValues = new List<string>();
		StringBuilder tValue = new StringBuilder();
		string tText = PlayerPrefs.GetString(aName, "0") + "|";
		for(int i = 0; i < tText.Length; i++)
		{
			if(tText[i] == '\\' && i + 1 < tText.Length)
				tValue.Append(tText[++i]);
			else if(tText[i] == '|')
			{
				tValues.Add(tValue.ToString());
				tValue.Length = 0;
			}
			else
				tValue.Append(tText[i]);
		}
		tValues.RemoveAt(0);
		return tValues;
	}

	public static void SetBoolArray(string aName, bool[] aValues) { setArray(aName, aValues); }
	public static void SetIntArray(string aName, int[] aValues) { setArray(aName, aValues); }
	public static void SetFloatArray(string aName, float[] aValues) { setArray(aName, aValues); }
	public static void SetStringArray(string aName, string[] aValues) { setArray(aName, aValues); }

	public static bool[] GetBoolArray(string aName) { return getArray(aName).ConvertAll(s => bool.Parse(s)).ToArray(); }
	public static int[] GetIntArray(string aName) { return getArray(aName).ConvertAll(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray(); }
	public static float[] GetFloatArray(string aName) { return getArray(aName).ConvertAll(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray(); }
	public static string[] GetStringArray(string aName) { return getArray(aName).ToArray(); }
}
