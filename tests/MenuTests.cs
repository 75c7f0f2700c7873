/*
 * These tests drive the menus through the same scripted run commands as the race tests and check
 * the flags in globals.globalsText, PlayerPrefs, the UI objects found by name and the logged text
 * that run returns. They cover the main menu, options, language, medals, track and difficulty
 * choice, the garage shop, loading of bundles and tracks, the hourly challenge, cheats and a few
 * helpers of GenericFunctionsScript. The constructor brings every test to the main menu first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// The clicks from the main menu through track 1 and easy to the garage, with 2-second waits
	/// for each screen change. CarTests uses it too.
	/// </summary>
	public static readonly string[] GARAGE = { "click StartButton", "wait 2", "click Track1Button", "wait 2", "click EasyButton", "wait 2" };

	/// <summary>
	/// xUnit builds a new instance for every test, so each test begins with its own start and
	/// 3-second wait at the main menu.
	/// </summary>
	public MenuTests()
	{
		start(null);
		run("wait 3");
	}

	[Fact]
	public void StartShowsTheMenuWithItsButtonsAndTheLoadedTables()
	{
		string tScreen = run("screen");
		Assert.Contains("StartButton: \"Start\"", tScreen);
		Assert.Contains("HowToPlayButton: \"How to play\"", tScreen);
		Assert.Contains("MedalsButton: \"Medals\"", tScreen);
		Assert.Contains("LanguageSelectorButtonLabel: \"English\"", tScreen);
		Assert.True(find("MenuPanel").active);
		// A new player starts with 5000 money.
		Assert.Equal(5000, globals.globalsText["Money"].i);
		Assert.Equal("Chisai", globals.sharedText["Car"].d["Chisai"].d["Model"].s);
		noErrors();
	}

	[Fact]
	public void OptionsSwitchAudioDetailsAndFullScreenAndTheTicksFollow()
	{
		// Clicking Audio turns sound off: the Audio flag goes false, listener volume goes to 0 and
		// the tick shows. M turns it back on and hides the tick.
		run("click AudioButton", "wait 0.1");
		Assert.False(globals.globalsText["Audio"].b);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(find("AudioCheck").active);
		run("key m");
		Assert.True(globals.globalsText["Audio"].b);
		Assert.Null(find("AudioCheck"));

		Assert.Contains("Details: Fantastic", run("click VisualsButton", "wait 0.1"));
		Assert.True(PlayerPrefsX.GetBool("HighDetails"));
		Assert.True(find("VisualsCheck").active);

		run("click FullscreenButton", "wait 0.1");
		Assert.True(Screen.fullScreen);
		Assert.True(find("FullscreenCheck").active);
		run("key f");
		Assert.False(Screen.fullScreen);
		noErrors();
	}

	[Fact]
	public void PickingALanguageChangesTheLabels()
	{
		run("click LanguageSelectorButton");
		Assert.True(find("Languages").active);
		run("click Dutch", "wait 0.1");
		Assert.Equal("Hoe speel je", text("HowToPlayButton"));
		Assert.Equal("Nederlands", text("LanguageSelectorButtonLabel"));
		Assert.Null(find("Languages"));
		noErrors();
	}

	[Fact]
	public void HowToPlayOpensAndGoesBack()
	{
		run("click HowToPlayButton", "wait 1");
		Assert.True(find("HowToPlayControls").active);
		Assert.Null(find("StartButton"));
		run("click BackButton", "wait 0.1");
		Assert.Null(find("HowToPlayControls"));
		Assert.True(find("StartButton").active);
		noErrors();
	}

	[Fact]
	public void MedalsShowTheirProgressAndObtainedState()
	{
		// With entry 6 of the medal progression set to 10, Medal6 shows its own sprite, so it
		// counts as obtained. Medal2 stays locked at 1 of 24.
		globals.globalsText["MedalProgression"].l[6].i = 10;
		run("click MedalsButton", "wait 2");
		GameObject tCars = find("Medal2");
		Assert.Equal("1/24", GenericFunctionsScript.FindChild(tCars, "Progress").GetComponent<UILabel>().text);
		Assert.Equal("MedalLocked", tCars.GetComponent<UISprite>().spriteName);
		Assert.Equal("Medal6", find("Medal6").GetComponent<UISprite>().spriteName);
		Assert.True(find("Medal10").active);
		noErrors();
	}

	[Fact]
	public void TrackSelectShowsLockedTracksProgressAndTheHourlyChallenge()
	{
		// The track screen shows the Easy tick but not the Medium tick for track 1 after this
		// entry is added.
		globals.globalsText["Track1Unlocked"].l.Add(new DicEntry("Medium"));
		run("click StartButton", "wait 2");
		GameObject tTrack1 = find("Track1Button");
		Assert.False(tTrack1.transform.Find("Locked").gameObject.active);
		Assert.True(find("Track2Button").transform.Find("Locked").gameObject.active);
		Assert.Contains("Track2Button can't be clicked", run("click Track2Button"));
		GameObject tProgress = tTrack1.transform.Find("TrackProgressPrefab(Clone)").gameObject;
		Assert.True(GenericFunctionsScript.FindChild(tProgress, "EasyDone").active);
		Assert.False(GenericFunctionsScript.FindChild(tProgress, "MediumDone").active);
		// The countdown to the next hourly challenge reads hours:minutes:seconds with a hour of 0,
		// for example 0:42:07.
		Assert.Matches("^0:[0-5][0-9]:[0-5][0-9]$", text("HourlyTime"));
		Assert.True(find("NewChallenge").active);
		run("click BackButton", "wait 0.1");
		Assert.True(find("StartButton").active);
		noErrors();
	}

	[Fact]
	public void OnlyUnlockedDifficultiesCanBeChosen()
	{
		run("click StartButton", "wait 2", "click Track1Button", "wait 2");
		Assert.True(find("EasyButton").active);
		// Until Medium is unlocked, only its locked button exists. Clicking it is refused and
		// logged.
		Assert.Null(find("MediumButton"));
		Assert.True(find("MediumButtonLocked").active);
		Assert.Contains("MediumButtonLocked can't be clicked", run("click MediumButtonLocked"));
		run("click BackButton", "wait 2");
		Assert.True(find("Track1Button").active);
		noErrors();
	}


	[Fact]
	public void TheGarageBuysCarsAndSkinsAndShowsStats()
	{
		// Chisai starts at 45% top speed. Hovering a skin only previews it. Buying ADP takes money
		// from 5000 to 1000, and skin 2 takes the last 1000. Skin 3 can then not be bought, so
		// after unhover the preview falls back to skin 2. Skin 1 is chosen without cost and stored
		// in entry 0 of ADPSkins.
		run(GARAGE);
		Assert.Equal("$ 5000", text("CashValue"));
		Assert.Equal("45%", text("CarCurrentMaxSpeedValue"));
		run("hover Skin3");
		Assert.Equal("ChisaiSkin3_Texture", find("CarContainer").GetComponent<UISprite>().spriteName);
		run("unhover Skin3");

		run("click ADP");
		Assert.Equal(1000, globals.globalsText["Money"].i);
		Assert.Equal("ADP", globals.globalsText["PlayerCar"].s);
		Assert.Contains("ADP", PlayerPrefsX.GetStringArray("UnlockedCars"));

		run("click Skin2");
		Assert.Equal(0, globals.globalsText["Money"].i);
		Assert.Equal(2, globals.globalsText["ADPSkins"].l[0].i);
		Assert.Equal(2, PlayerPrefs.GetInt("CarSkin"));
		run("click Skin3", "unhover Skin3");
		Assert.Equal("ADPSkin2_Texture", find("CarContainer").GetComponent<UISprite>().spriteName);
		run("click Skin1");
		Assert.Equal(1, globals.globalsText["CarSkin"].i);
		Assert.Equal(1, globals.globalsText["ADPSkins"].l[0].i);
		noErrors();
	}

	[Fact]
	public void BuyingWithTooLittleMoneyChangesNothing()
	{
		run(GARAGE);
		// Paiker costs 6000, more than the 5000 held, so money and the unlocked list stay
		// unchanged and the status label shows instead.
		run("click Paiker");
		Assert.Equal(5000, globals.globalsText["Money"].i);
		Assert.Single(globals.globalsText["UnlockedCars"].l);
		Assert.True(find("CarCurrentStatusLabel").active);
		Assert.Equal("$ 6000", find("Paiker").transform.Find("Label").GetComponent<UILabel>().text);
		noErrors();
	}

	[Fact]
	public void TheRaceButtonLoadsTheBundlesAndTheTrack()
	{
		run(GARAGE);
		run("click RaceButton", "wait 0.6");
		// The loading percentage must rise between 0.6 and 0.7 seconds after the click. One second
		// later the track, the player car and three AI cars exist.
		int tFirst = int.Parse(text("LoadingValue").TrimEnd('%'));
		run("wait 0.1");
		Assert.True(int.Parse(text("LoadingValue").TrimEnd('%')) > tFirst);
		run("wait 1");
		Assert.NotNull(find("Track").GetComponent<TrackScript>());
		Assert.NotNull(find("Chisai_Player"));
		Assert.Equal(3, globals.data.AICars.Count);
		noErrors();
	}

	[Fact]
	public void TheHourlyChallengeIsPickedByTheHourAndLoaded()
	{
		run("click StartButton", "wait 2", "click HourlyButton", "wait 2");
		// The challenge follows the UTC hour. For example, hour 14 gives 14 % 3 + 1 = 3, which has
		// 2 sub-challenges; challenges 1 and 2 have 3. Entry 0 of LastPlayedChallenge records the
		// day of the year.
		int tChallenge = DateTime.UtcNow.Hour % 3 + 1;
		Assert.Equal(tChallenge, globals.data.challenge);
		Assert.Equal(DateTime.UtcNow.DayOfYear, globals.globalsText["LastPlayedChallenge"].l[0].i);
		Assert.NotNull(find("Track"));
		Assert.Equal(tChallenge == 3 ? 2 : 3, globals.data.subChallenges.Count);
		noErrors();
	}

	[Fact]
	public void TheCheatCodeEnablesTheCheatKeys()
	{
		// Before the cheat code, u does nothing. After it, u adds 100000, i sets medal entry 6 to
		// 9 and q adds one to the challenge offset. Once CheatsToggleByKey is set, key 0 switches
		// cheats off.
		run("key u");
		Assert.Equal(5000, globals.globalsText["Money"].i);
		Assert.Contains("CHEATS ENABLED!", run("type xformisthebest"));
		run("key u");
		Assert.Equal(105000, globals.globalsText["Money"].i);
		run("key i");
		Assert.Equal(9, globals.globalsText["MedalProgression"].l[6].i);
		run("key q");
		Assert.Equal(1, globals.cheatNewChallengeOffset);

		globals.globalsText["CheatsToggleByKey"].b = true;
		run("key 0");
		Assert.False(globals.cheats);
		noErrors();
	}

	[Fact]
	public void UpgradesFromHiddenPackagesAddUpInTheGarage()
	{
		foreach(string tPackage in new string[] { "T1P1", "T1P2", "T1P3", "T2P2" })
			globals.globalsText["ObtainedHiddenPackages"].l.Add(new DicEntry(tPackage));
		// Only Chisai's and Taxi's bonuses are checked. The garage shows Chisai's top speed at 50%
		// instead of 45%, the 5 from MaxSpeed added on.
		Dictionary<string, float> tUpgrade = GenericFunctionsScript.getUpgradeForCar("Chisai");
		Assert.Equal(5f, tUpgrade["MaxSpeed"]);
		Assert.Equal(0f, tUpgrade["Weight"]);
		Assert.Equal(5f, GenericFunctionsScript.getUpgradeForCar("Taxi")["Handling"]);
		Assert.Equal(0f, GenericFunctionsScript.getUpgradeForCar("ADP")["MaxSpeed"]);
		run(GARAGE);
		Assert.Equal("50%", text("CarCurrentMaxSpeedValue"));
		Assert.True(find("CarCurrentUpgrade").active);
		noErrors();
	}

	[Fact]
	public void AFadeCallsItsNextStepWhenItEnds()
	{
		// A fade to the track shows the loader panel only after it ends, between 0.3 and 0.6
		// seconds in.
		GenericFunctionsScript.Fade("FromBlackMenu");
		run("wait 1");
		Assert.Null(find("LoaderPanel"));
		GenericFunctionsScript.Fade("ToBlackTrack");
		run("wait 0.3");
		Assert.Null(find("LoaderPanel"));
		run("wait 0.3");
		Assert.True(find("LoaderPanel").active);
	}

	[Fact]
	public void FindChildFindsDeepAndInactiveChildren()
	{
		GameObject tMedal = GenericFunctionsScript.FindChild(find("UI"), "Medal7");
		Assert.False(tMedal.active);
		Assert.Equal("Progress", GenericFunctionsScript.FindChild(tMedal, "Progress").name);
		// FindChild searches only below the given object, so the object itself is not found, even
		// by its own name.
		Assert.Null(GenericFunctionsScript.FindChild(tMedal, "Medal7"));
	}

	[Fact]
	public void TimesShowAsMinutesSecondsAndHundredths()
	{
		// 83.456 seconds is 1 minute, 23 seconds and 45 hundredths. The hundredths are cut off,
		// not rounded.
		Assert.Equal("1:23:45", GenericFunctionsScript.convertTimeToStringMSSCC(83.456f));
		Assert.Equal("0:00:00", GenericFunctionsScript.convertTimeToStringMSSCC(0));
		Assert.Equal("10:05:07", GenericFunctionsScript.convertTimeToStringMSSCC(605.07f));
	}

	[Fact]
	public void OnlyUnloadedBundlesAreFetchedAgain()
	{
		List<string> tFetched = new List<string>();
		Func<string, AssetBundle> tServe = Host.bundleSource;
		// Wraps the current bundle source so every fetch records the bundle's file name and still
		// returns the real bundle. After quitting the track, the second race fetches only Track1,
		// so the Shared bundle stays loaded.
		Host.bundleSource = tUrl => { tFetched.Add(Path.GetFileNameWithoutExtension(tUrl)); return tServe(tUrl); };
		run(GARAGE);
		run("click RaceButton", "wait 2");
		Assert.Contains("Shared", tFetched);
		Assert.Contains("Track1", tFetched);
		tFetched.Clear();
		globals.trackScript.quitTrack();
		run("wait 3", "click StartButton", "wait 2", "click Track1Button", "wait 2", "click EasyButton", "wait 2", "click RaceButton", "wait 2");
		Assert.Equal(new string[] { "Track1" }, tFetched.ToArray());
		Assert.NotNull(find("Track"));
		noErrors();
	}

	[Fact]
	public void LinkButtonsHandTheBrowserCallToTheHost()
	{
		// Clicking a link only logs the ExternalEval call it hands to the host. OpenURL opens in
		// the same tab and OpenURLNew and MoreGames in a new one.
		Assert.Contains("ExternalEval: window.open('https://example.com/more-games','_blank')", run("click MoreGames"));

		// A link with its address set on the button and no label.
		GameObject tLink = new GameObject("SameTabLink");
		tLink.AddComponent<BoxCollider>();
		tLink.AddComponent<OpenURL>().myURL = "https://example.com/same";
		GameObject tLinkNew = new GameObject("NewTabLink");
		tLinkNew.AddComponent<BoxCollider>();
		tLinkNew.AddComponent<OpenURLNew>().myURL = "https://example.com/new";
		run("wait 0.1");
		Assert.Contains("ExternalEval: window.open('https://example.com/same','_self')", run("click SameTabLink"));
		Assert.Contains("ExternalEval: window.open('https://example.com/new','_blank')", run("click NewTabLink"));
		noErrors();
	}
}
