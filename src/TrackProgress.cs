using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The progress widget on a track button: a mark for each difficulty completed, by the rules
/// MedalsManager counts by (Easy when the track's unlock list holds Medium, Medium when it holds
/// Hard, Hard when CompleteHardTracks holds the track), and a new mark while NewTracks holds it.
/// </summary>
public class TrackProgress : MonoBehaviour {
	
	public string track;
	
	void Start () {
		Globals tGlobals = Globals.getInstance();
		
		List<string> tUnlocked = names(tGlobals.globalsText[track + "Unlocked"].l);
		
		GenericFunctionsScript.FindChild(gameObject, "EasyDone").active = tUnlocked.Contains("Medium");
		GenericFunctionsScript.FindChild(gameObject, "MediumDone").active = tUnlocked.Contains("Hard");
		GenericFunctionsScript.FindChild(gameObject, "HardDone").active = names(tGlobals.globalsText["CompleteHardTracks"].l).Contains(track);
		GenericFunctionsScript.FindChild(gameObject, "New").active = names(tGlobals.globalsText["NewTracks"].l).Contains(track);
	}
	
	private static List<string> names(List<DicEntry> aList)
	{
		List<string> tNames = new List<string>();
		foreach(DicEntry tEntry in aList)
		{
			tNames.Add(tEntry.s);
		}
		return tNames;
	}
}
