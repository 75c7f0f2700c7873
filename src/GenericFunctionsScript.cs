using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the menu and the race. It sits on the UI root of each scene, which holds the
/// full-screen fade sprite and the star and medal prefabs; the static functions reach them
/// through the instance of the current scene.
/// </summary>
public class GenericFunctionsScript : MonoBehaviour
{
	public UISprite fade;
	public GameObject starPrefab;
	public GameObject medalPrefab;
	
	private static GenericFunctionsScript pInstance;
	
	void Awake()
	{
		pInstance = this;
	}
	
	/// <summary>
	/// "FromBlack..." and "FromWhite..." fade from that colour to clear, "ToBlack..." from clear
	/// to black, "HoldBlack..." stays black for the fade's time. The names that lead somewhere call
	/// their next step by name on the menu or the race interface when the fade ends.
	/// </summary>
	public static void Fade(string aName)
	{
		Color tBlack = new Color(0, 0, 0, 1);
		Color tClear = new Color(0, 0, 0, 0);
		TweenColor tTween = pInstance.fade.GetComponent<TweenColor>();
		tTween.from = tBlack;
		tTween.to = tClear;
		if(aName.StartsWith("FromWhite"))
		{
			tTween.from = Color.white;
			tTween.to = new Color(1, 1, 1, 0);
		}
		if(aName.StartsWith("ToBlack"))
		{
			tTween.from = tClear;
			tTween.to = tBlack;
		}
		if(aName.StartsWith("HoldBlack"))
		{
			tTween.to = tBlack;
		}
		
		string tReceiver = "Interface";
		string tNextStep = null;
		switch(aName)
		{
			case "ToBlackTrack":
				tReceiver = "Menu";
				tNextStep = "MenuDone";
				break;
			case "ToBlackAndRetry":
				tNextStep = "Retry";
				break;
			case "ToBlackAndMenu":
				tNextStep = "QuitToMenu";
				break;
			case "ToBlackAndContinue":
				tNextStep = "Continue";
				break;
			case "ToBlackAndTrackSelect":
				tNextStep = "QuitToTrackSelect";
				break;
			case "ToBlackAndComplete":
				tNextStep = "Complete";
				break;
			case "HoldBlackToComplete":
				tNextStep = "CompleteFadeDone";
				break;
		}
		tTween.eventReceiver = tNextStep == null ? null : GameObject.Find(tReceiver);
		tTween.callWhenFinished = tNextStep;
		tTween.duration = Globals.getInstance().sharedText["Misc"].d["FadeTime"].f;
		pInstance.fade.color = tTween.from;
		// Turning it off and on restarts a fade that is still running.
		tTween.enabled = false;
		tTween.enabled = true;
	}
	
	/// <summary>
	/// The descendant of that name at any depth, active or not; null when there is none.
	/// </summary>
	public static GameObject FindChild(GameObject aParent, string aName)
	{
		foreach(Transform tChild in aParent.transform)
		{
			if(tChild.name == aName)
			{
				return tChild.gameObject;
			}
			GameObject tFound = FindChild(tChild.gameObject, aName);
			if(tFound != null)
			{
				return tFound;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Tells the player that a medal was obtained: a popup with its name and a sound. The popup
	/// removes itself when its tween ends.
	/// </summary>
	public static void Medal(int aMedal)
	{
		Debug.Log("Medal obtained: " + aMedal);
		GameObject tPopup = Instantiate(pInstance.medalPrefab) as GameObject;
		tPopup.transform.parent = pInstance.transform;
		tPopup.GetComponent<UILabel>().text = Localization.instance.Get("Medal" + aMedal + "NameText");
		pInstance.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/Medal_SFX") as AudioClip, false, 1f);
	}
	
	/// <summary>
	/// A star at that position of the UI and that scale, removed when its particle system is done.
	/// </summary>
	public static void StarParticle(Vector3 aPosition, float aScale)
	{
		GameObject tStar = Instantiate(pInstance.starPrefab) as GameObject;
		tStar.transform.parent = pInstance.transform;
		tStar.transform.localPosition = aPosition;
		tStar.transform.localScale = new Vector3(aScale, aScale, aScale);
		ParticleSystem tParticles = tStar.GetComponent<ParticleSystem>();
		tParticles.Play();
		Destroy(tStar, tParticles.duration);
	}
	
	public static void ToggleFullScreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
	}
	
	/// <summary>
	/// MaxSpeed, Handling and Weight, each the sum of the Bonus of the obtained Upgrade packages
	/// for this car's model; 0 where there is none.
	/// </summary>
	public static Dictionary<string, float> getUpgradeForCar(string aCar)
	{
		Globals tGlobals = Globals.getInstance();
		Dictionary<string, float> tUpgrade = new Dictionary<string, float>();
		tUpgrade["MaxSpeed"] = 0;
		tUpgrade["Handling"] = 0;
		tUpgrade["Weight"] = 0;
		string tModel = tGlobals.sharedText["Car"].d[aCar].d["Model"].s;
		foreach(DicEntry tObtained in tGlobals.globalsText["ObtainedHiddenPackages"].l)
		{
			if(tObtained.s == "KEEP")
			{
				continue;
			}
			Dictionary<string, DicEntry> tPackage = tGlobals.sharedText["HiddenPackages"].d[tObtained.s].d;
			if(tPackage["Type"].s == "Upgrade" && tPackage["Car"].s == tModel)
			{
				foreach(KeyValuePair<string, DicEntry> tBonus in tPackage["Bonus"].d)
				{
					tUpgrade[tBonus.Key] += tBonus.Value.f;
				}
			}
		}
		return tUpgrade;
	}
	
	/// <summary>
	/// Minutes, seconds and hundredths: 83.456 gives "1:23:45".
	/// </summary>
	public static string convertTimeToStringMSSCC(float aSeconds)
	{
		int tHundredths = (int)(aSeconds * 100);
		return (tHundredths / 6000) + ":" + (tHundredths / 100 % 60).ToString("00") + ":" + (tHundredths % 100).ToString("00");
	}
}
