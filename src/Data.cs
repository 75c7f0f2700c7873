/*
 * Holds the settings and progress of the current race as plain public fields: difficulty, track,
 * mode, cars, stars and finished sub-challenges, and the bonus totals. Globals creates an instance
 * and sets stringToBundle, and other scripts read and change its fields through that shared
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data
{
	public string difficulty = "Easy";
	public string trackSetting = "Dawn";
	public int challenge = -1;
	/// <summary>
	/// This is stored as an int cast from raceModes, so it starts at 1 (RACE). Compare it with the
	/// enum values cast to int.
	/// </summary>
	public int raceMode = (int)raceModes.RACE;
	/// <summary>
	/// This is null here. The Globals constructor assigns an empty dictionary.
	/// </summary>
	public Dictionary<string, WWW> stringToBundle;
	public string challengeName = "Race (Easy): Finish first win";	

	public int currentTrackNumber;
	public int internalTrackNumber;	
	public string trackName = "Track 1: Airport Speedway";
	public string playerCar;
	public List<string> AICars;
	public int lapsToDrive;
	public int time;
	public int starsToCollect;
	public List<string> subChallenges;
	public bool trackContinueOverride;
	public GlobalAudio interfaceAudio;
	
	public bool retried;
	public bool skipToTrackSelect;
	public bool raceInProgress = false;
	public float timeLeft;

	/// <summary>
	/// DestructibleScript adds each destroyed object's Stars value here and also to
	/// destructionBonus.
	/// </summary>
	public int collectedStars = 0;
	public List<string> completedSubChallenges = new List<string>();
	public enum raceModes { RACE = 1, TIMETRIAL = 2, CRASHCOURSE = 3 }
		
	public int cashBonus = 0;
	public int destructionBonus = 0;
	public int stuntBonus = 0;
	public int winBonus = 0;
	public int subChallengeBonus = 0;
	public int challengeTotal = 0;
	public int cashValue;

	public string newDifficultyUnlocked;
	public string newTrackUnlocked;
}
