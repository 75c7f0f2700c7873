/*
 * Tracks per-race progress on the sub-challenges that the current challenge defines in the shared
 * text data, and pays their bonus when each is met. Gameplay code reports events through the
 * update and check methods; each looks for a pending sub-challenge of the matching type, advances
 * a counter, and either completes it or pushes a progress string to the interface. Completed names
 * move from the pending list into the global completed list, so every sub-challenge can pay out
 * once at most. The constructor must run before any event is reported, since it seeds the counters
 * and the pending list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Just one for simplicity (who needs inheritance?)
public class DicEntry
{
	public enum EntryType
	{
		BOOL = 1, INT = 2, FLOAT = 3, STRING = 4, DICT = 5, LIST = 6
	}

	public EntryType type;

	public bool     b;
	public int      i;
	public float    f;
	public string   s;
	public Dictionary<string, DicEntry> d;
	public List<DicEntry>               l;

	public DicEntry(bool    aB) { type = EntryType.BOOL;   b = aB; }
	public DicEntry(int     aI) { type = EntryType.INT;    i = aI; }
	public DicEntry(float   aF) { type = EntryType.FLOAT;  f = aF; }
	public DicEntry(string  aS) { type = EntryType.STRING; s = aS; }
	public DicEntry(Dictionary<string, DicEntry> aD) { type = EntryType.DICT; d = aD; }
	public DicEntry(List<DicEntry>               aL) { type = EntryType.LIST; l = aL; }
}

public class SubChallengeManager
{
	private Globals               pGlobals;
	/// <summary>
	/// Sub-challenges not yet completed; completedChallenge removes entries, while
	/// pGlobals.data.subChallenges keeps the full set.
	/// </summary>
	private List<string>          pCheckSubChallenges;
	private Dictionary<string, DicEntry> pSubChallengeDic;

	// For display:
	private int pNumDestroyedCars;

	private int  pNumDrift;
	private int  pNumJumps;
	/// <summary>
	/// Every known pick-up type starts at zero, so counting skips unknown types without a key
	/// lookup failure.
	/// </summary>
	private Dictionary<string, int> pNumPickUps;           // <type, num>
	private Dictionary<string, int> pNumDestructibles;     // <type, breaked down>
	private float    pUsedNitroTime;
	private Vector3  pStartJumpPos;
	private int      pNumPlayerCarDestroyed;

	public SubChallengeManager()
	{
		pGlobals = Globals.getInstance();
		pGlobals.data.subChallenges          = new List<string>();
		pGlobals.data.completedSubChallenges = new List<string>();
		pCheckSubChallenges = new List<string>();

		pSubChallengeDic = pGlobals.sharedText["SubChallenges"].d;

		// Collect all possible pick-ups and place 0 in the dict.
		pNumPickUps = new Dictionary<string, int>();
		foreach(KeyValuePair<string, DicEntry> pickUpData in pGlobals.sharedText["PickUps"].d)
		{
			pNumPickUps.Add(pickUpData.Key, 0);
		}
		// Collect all possible destructibles.
		pNumDestructibles = new Dictionary<string, int>();
		foreach(KeyValuePair<string, DicEntry> destrData in pGlobals.sharedText["Destructible"].d)
		{
			pNumDestructibles.Add(destrData.Key, 0);
		}

		// Load the challenge's possible sub challenges:
		List<DicEntry> subChallenges = pGlobals.sharedText["Challenges"].d["Challenge"+pGlobals.data.challenge].d["SubChallenges"].l;
		foreach(DicEntry challengeName in subChallenges)
		{
			pGlobals.data.subChallenges.Add(challengeName.s);
			pCheckSubChallenges.Add(challengeName.s);
			Debug.Log("SubChallenges added: " + challengeName.s);
		}

		// Puts the previous nitro use 100 seconds before this point, so a first use counts as the
		// second of a pair only if the configured Time window exceeds 100 seconds plus the time
		// elapsed since.
		pUsedNitroTime = Time.timeSinceLevelLoad - 100f;
	}

	/// <summary>
	/// The counter only increments while a DestroyCars sub-challenge is still pending, and equality
	/// means it completes exactly when the count reaches Amount.
	/// </summary>
	public void updateDestroyedCars()
	{
		// Check if any sub challenges are about to destroy cars.
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "DestroyCars")
			{
				pNumDestroyedCars ++;
				if(pNumDestroyedCars == pSubChallengeDic[tSubName].d["Amount"].i)
				{
					// Player completed the challenge!
					completedChallenge(tSubName);
				}
				else
				{
					pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
				}
				// Returning right after completedChallenge also stops the foreach from continuing
				// over a list that was just modified.
				return;
			}
		}
	}

	public void updateDrift(float aMoney)
	{
		// Check if any sub challenges are about a drift.
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "Drift")
			{
				// Drifts earning less than MinMoney are ignored; with Amount 3, the third
				// qualifying drift completes it, since the check is at or above.
				if(aMoney >= pSubChallengeDic[tSubName].d["MinMoney"].i)
				{
					pNumDrift ++;
					if(pNumDrift >= pSubChallengeDic[tSubName].d["Amount"].i)
					{
						completedChallenge(tSubName);
					}
					else
					{
						pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
					}
				}
				return;
			}
		}
	}

	public void updateJump(float aMoney)
	{
		// Check if any sub challenges are about jumping cars.
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "Jump")
			{
				if(aMoney >= pSubChallengeDic[tSubName].d["MinMoney"].i)
				{
					pNumJumps ++;
					if(pNumJumps == pSubChallengeDic[tSubName].d["Amount"].i)
					{
						completedChallenge(tSubName);
					}
					else
					{
						pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
					}
				}
				return;
			}
		}
	}

	public void updatePickUp(string aPickUpType)
	{
		if(!pNumPickUps.ContainsKey(aPickUpType))
		{
			return;
		}

		// Counted for any known type, even when no sub-challenge asks for it, so getProgress
		// reports the full count later.
		pNumPickUps[aPickUpType] ++;

		// Check if any sub challenge concerns this PickUp type:
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "CollectPickUps")
			{
				if(pSubChallengeDic[tSubName].d["PickUpType"].s == aPickUpType)
				{
					if(pNumPickUps[aPickUpType] == pSubChallengeDic[tSubName].d["Amount"].i)
					{
						completedChallenge(tSubName);
					}
					else
					{
						pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
					}
				}
				// Only the first pending CollectPickUps entry is examined; if its PickUpType
				// differs, any later one for this type is not reached.
				return;
			}
		}
	}

	public void destructibleDestroyed(string aDestructibleType)
	{
		if(!pNumDestructibles.ContainsKey(aDestructibleType))
		{
			return;
		}

		pNumDestructibles[aDestructibleType] ++;

		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "DestroyDestr")
			{
				if(pSubChallengeDic[tSubName].d["DestructType"].s == aDestructibleType)
				{
					if(pNumDestructibles[aDestructibleType] == pSubChallengeDic[tSubName].d["Amount"].i)
					{
						completedChallenge(tSubName);
					}
					else
					{
						pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Two uses within Time seconds of each other complete the sub-challenge; otherwise this use
	/// becomes the new start of the window.
	/// </summary>
	public void usedNitro()
	{
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "TwoNitroInTime")
			{
				if(Time.timeSinceLevelLoad - pUsedNitroTime <= pSubChallengeDic[tSubName].d["Time"].f)
				{
					completedChallenge(tSubName);
				}
				else
				{
					pUsedNitroTime = Time.timeSinceLevelLoad;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Finishing with at least MinTimeLeft completes it; falling short sends no progress update.
	/// </summary>
	public void checkTimeFinish(float aTimeLeft)
	{
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "FinishWithTime")
			{
				if(aTimeLeft >= pSubChallengeDic[tSubName].d["MinTimeLeft"].f)
				{
					completedChallenge(tSubName);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Counts every destruction of the player's car, whether or not a NoCarDestroy sub-challenge
	/// exists.
	/// </summary>
	public void playerCarDestroyed()
	{
		pNumPlayerCarDestroyed ++;
	}

	/// <summary>
	/// Compares the total so far against MaxDestroy: at or below completes, above only sends
	/// progress.
	/// </summary>
	public void checkNumPlayerCarDestroyed()
	{
		foreach(string tSubName in pCheckSubChallenges)
		{
			if(pSubChallengeDic[tSubName].d["Type"].s == "NoCarDestroy")
			{
				if(pNumPlayerCarDestroyed <= pSubChallengeDic[tSubName].d["MaxDestroy"].i)
				{
					completedChallenge(tSubName);
				}
				else
				{
					pGlobals.trackScript.interfaceScript.SubChallengeUpdated(tSubName, getProgress(tSubName));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Builds "count/target" text, e.g. two qualifying drifts with Amount 5 give "2/5"; a type not
	/// listed here yields "?/?".
	/// </summary>
	public string getProgress(string tSubChallengeName)
	{
		Dictionary<string, DicEntry> subCDic = pSubChallengeDic[tSubChallengeName].d;
		switch(subCDic["Type"].s)
		{
			case "Drift":
				return pNumDrift+"/"+subCDic["Amount"].i;
			case "Jump":
				return pNumJumps+"/"+subCDic["Amount"].i;
			case "CollectPickUps":
				return pNumPickUps[subCDic["PickUpType"].s]+"/"+subCDic["Amount"].i;
			case "TwoNitroInTime":
				return "0/1";
			case "NoCarDestroy":
				return pNumPlayerCarDestroyed+"/"+subCDic["MaxDestroy"].i;
			case "DestroyCars":
				return pNumDestroyedCars+"/"+subCDic["Amount"].i;
			case "FinishWithTime":
				return "0/1";
			case "DestroyDestr":
				return pNumDestructibles[subCDic["DestructType"].s]+"/"+subCDic["Amount"].i;
		}

		return "?/?";
	}

	private void completedChallenge(string tChallengeName)
	{
		// Adds the configured CompletionMoney to the race bonus before the name leaves the pending
		// list.
		pGlobals.data.subChallengeBonus += pSubChallengeDic[tChallengeName].d["CompletionMoney"].i;
		pCheckSubChallenges.Remove(tChallengeName);
		pGlobals.data.completedSubChallenges.Add(tChallengeName);
		pGlobals.trackScript.interfaceScript.SubChallengeCompleted();
	}
}
