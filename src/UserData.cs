using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persists the globalsText entries named in SaveList to PlayerPrefs, keyed by the entry name.
/// </summary>
public class UserData
{
	private static bool pDebug = true;
	/**
	 * Saves the user data based to PlayerPrefs, a native saving system for UNITY.
	 * To make this a bit easier, along with keeping organized, the program uses the 'SaveList' container inside the global 
	 * container, in which each entry contains a key which holds a reference to where to find the given variable with relative 
	 * ease. All the save list entries are looped through, and stored to PlayerPrefs based on either of the following valueTypes:
	 * 
	 * BOOL
	 * INT
	 * FLOAT
	 * STRING
	 * 
	 * LISTS aren't really supported for 'storePlayerPref'ing, however.
	 * */
	public static void save()
	{
		Dictionary<string, DicEntry> iDic = Globals.getInstance().globalsText;
		
		//Aquire the saveList, and cast a refernce to the current entry, and continue
		List<DicEntry> iSaveList = iDic["SaveList"].l;
		DicEntry iCurrentEntry;
		// Every SaveList name must exist in globalsText, or the indexer throws.
		foreach(DicEntry iEntry in iSaveList)
		{
			//Find out what value lies at the current entry, check for dictionary or list type and skip them if the case
			iCurrentEntry = iDic[iEntry.s];
			
			//Store a string to access the property from the dictionary when checking for types, check the type to cast the reference
			//to a suitable prefs type BOOL, INT, FLOAT, STRING

			switch(iCurrentEntry.type)
			{
				case DicEntry.EntryType.BOOL:
					PlayerPrefsX.SetBool(iEntry.s, iCurrentEntry.b);
					break;
				case DicEntry.EntryType.INT:
					PlayerPrefs.SetInt(iEntry.s, iCurrentEntry.i);
					break;
				case DicEntry.EntryType.FLOAT:
					PlayerPrefs.SetFloat(iEntry.s, iCurrentEntry.f);
					break;
				case DicEntry.EntryType.STRING:
					PlayerPrefs.SetString(iEntry.s, iCurrentEntry.s);
					break;
				// Dictionaries are skipped silently, so they are never persisted.
				case DicEntry.EntryType.DICT:
					//NOT SUPPORTED
					break;
				case DicEntry.EntryType.LIST:
					saveList(iEntry.s, iCurrentEntry.l);
					break;
			}
		}
	}
	
	/**
	 * Load the user data from PlayerPrefs. First the program looks for the VersionNumber flag, when the value in the prefs 'VersionNumber'
	 * does not match the 'VersionNumber' value in the Globals, the save will completely be reset. This is usefull when the 
	 * saveList supports additional variables in new updates, which can's be done right from the prefs, thus the full reset.
	 * When the cersion numbers do match, it will loop through the saveList, location the corresponding values in the global 
	 * container and then update them aswell from PlayerPrefs.
	 * */
	public static void load()
	{
		Dictionary<string, DicEntry> iDic = Globals.getInstance().globalsText;
		
		//Load the version number, reset on not finding/missmatched
		string iVersion;
		iVersion = PlayerPrefs.GetString("VersionNumber", string.Empty);
		//VersionNumber wasn't found, reset the save and data, return
		if(iVersion == string.Empty)
		{
			Debug.LogWarning("No user data found or corrupted, user data reset");
			reset();
			return;
		}
		//Versionnumber mismatch, reset the save and data, return
		if(iVersion != iDic["VersionNumber"].s)
		{
			Debug.LogWarning("Version number differs, user data reset");
			reset();
			return;
		}
		//LOAD EM!!!
		//Load the save list
		List<DicEntry> iSaveList = iDic["SaveList"].l;
		DicEntry iCurrentEntry;
		foreach(DicEntry iEntry in iSaveList)
		{
			//Find out what value lies at the current entry, check for dictionary or list type and skip them if the case
			iCurrentEntry = iDic[iEntry.s];
			//Check for bad PlayerPrefs entry, skip if the case
			if(!PlayerPrefs.HasKey(iEntry.s))
			{
				Debug.LogWarning("While loading userdata property " + iEntry.s + " was not found!");
			}
			else
			{
				switch(iCurrentEntry.type)
				{
					case DicEntry.EntryType.BOOL:
						iCurrentEntry.b = PlayerPrefsX.GetBool(iEntry.s);
						break;
					case DicEntry.EntryType.INT:
						iCurrentEntry.i = PlayerPrefs.GetInt(iEntry.s);
						break;
					case DicEntry.EntryType.FLOAT:
						iCurrentEntry.f = PlayerPrefs.GetFloat(iEntry.s);
						break;
					case DicEntry.EntryType.STRING:
						iCurrentEntry.s = PlayerPrefs.GetString(iEntry.s);
						break;
					case DicEntry.EntryType.DICT:
						//NOT SUPPORTED
						break;
					case DicEntry.EntryType.LIST:
						loadList(iEntry.s, iCurrentEntry.l);
						break;
				}
				if(pDebug)
					Debug.Log("Loaded property " + iEntry.s);
			}
		}
	}
	
	/**
	 * Resets all user progress and relevant data. This will destroy all PlayerPrefs, and call the save function to save the 
	 * clean data in the Globals.
	 * */
	public static void reset()
	{
		PlayerPrefs.DeleteAll();
		// Writes the current in-memory values, so calling after load resets restores defaults only
		// if globalsText still holds them.
		save();
	}
	
	private static void saveList(string tPropName, List<DicEntry> tList)
	{
		// The element type is taken from the first item, so the list must be uniform; an empty
		// list is saved as an empty array.
		switch(tList.Count > 0 ? tList[0].type : DicEntry.EntryType.STRING)
		{
			case DicEntry.EntryType.BOOL:
				saveBoolList(tPropName, tList);
				break;
			case DicEntry.EntryType.INT :
				saveIntList(tPropName, tList);
				break;
			case DicEntry.EntryType.FLOAT:
				saveFloatList(tPropName, tList);
				break;
			case DicEntry.EntryType.STRING:
				saveStringList(tPropName, tList);
				break;
			case DicEntry.EntryType.DICT:
				//NOT SUPPORTED
				throw new UnityException("Cannot save a list of dictionaries!");
			case DicEntry.EntryType.LIST:
				//NOT SUPPORTED
				throw new UnityException("Cannot save a list of lists!");
		}
	}
	
	private static void saveBoolList(string tPropName, List<DicEntry> tBoolList)
	{
		bool[] iBoolArray;
		iBoolArray = new bool[tBoolList.Count];
		for(int i = 0; i < tBoolList.Count; ++i)
		{
			iBoolArray[i] = tBoolList[i].b;
		}
		PlayerPrefsX.SetBoolArray(tPropName, iBoolArray);
	}
	
	private static void saveIntList(string tPropName, List<DicEntry> tIntList)
	{
		int[] iIntArray;
		iIntArray = new int[tIntList.Count];
		for(int i = 0; i < tIntList.Count; ++i )
		{
			iIntArray[i] = tIntList[i].i;
		}
		PlayerPrefsX.SetIntArray(tPropName, iIntArray);
	}
	
	private static void saveFloatList(string tPropName, List<DicEntry> tFloatList)
	{
		float[] iFloatArray;
		iFloatArray = new float[tFloatList.Count];
		for(int i = 0; i < tFloatList.Count; ++i )
		{
			iFloatArray[i] = tFloatList[i].f;
		}
		PlayerPrefsX.SetFloatArray(tPropName, iFloatArray);
	}
	
	private static void saveStringList(string tPropName, List<DicEntry> tStringList)
	{
		string[] iStringArray;
		iStringArray = new string[tStringList.Count];
		for(int i = 0; i < tStringList.Count; ++i )
		{
			iStringArray[i] = tStringList[i].s;
		}
		PlayerPrefsX.SetStringArray(tPropName, iStringArray);
	}
	
	private static void loadList(string tPropName, List<DicEntry> tList)
	{
		// The in-memory list must be non-empty: its first element decides how the stored array
		// is read.
		switch(tList[0].type)
		{
			case DicEntry.EntryType.BOOL:
				loadBoolList(tPropName, tList);
				break;
			case DicEntry.EntryType.INT :
				loadIntList(tPropName, tList);
				break;
			case DicEntry.EntryType.FLOAT:
				loadFloatList(tPropName, tList);
				break;
			case DicEntry.EntryType.STRING:
				loadStringList(tPropName, tList);
				break;
			case DicEntry.EntryType.DICT:
				//NOT SUPPORTED
				throw new UnityException("Cannot load a list of dictionaries!");
			case DicEntry.EntryType.LIST:
				//NOT SUPPORTED
				throw new UnityException("Cannot load a list of lists!");
		}
	}
	
	private static void loadBoolList(string tPropName, List<DicEntry> tBoolList)
	{
		// Clearing first makes the stored array fully replace the list rather than append to it.
		tBoolList.Clear();
		bool[] iBoolArray;
		iBoolArray = PlayerPrefsX.GetBoolArray(tPropName);
		for(int i = 0; i < iBoolArray.Length; ++i)
		{
			tBoolList.Add(new DicEntry(iBoolArray[i]));
		}
	}
	
	private static void loadIntList(string tPropName, List<DicEntry> tIntList)
	{
		tIntList.Clear();
		int[] iIntArray;
		iIntArray = PlayerPrefsX.GetIntArray(tPropName);
		for(int i = 0; i < iIntArray.Length; ++i)
		{
			tIntList.Add(new DicEntry(iIntArray[i]));
		}
	}
	
	private static void loadFloatList(string tPropName, List<DicEntry> tFloatList)
	{
		tFloatList.Clear();
		float[] iFloatArray;
		iFloatArray = PlayerPrefsX.GetFloatArray(tPropName);
		for(int i = 0; i < iFloatArray.Length; ++i)
		{
			tFloatList.Add(new DicEntry(iFloatArray[i]));
		}
	}
	
	private static void loadStringList(string tPropName, List<DicEntry> tStringList)
	{
		tStringList.Clear();
		string[] iStringArray;
		iStringArray = PlayerPrefsX.GetStringArray(tPropName);
		for(int i = 0; i < iStringArray.Length; ++i)
		{
			tStringList.Add(new DicEntry(iStringArray[i]));
		}
	}
}
