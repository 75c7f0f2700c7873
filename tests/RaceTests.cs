/*
 * Runs the race scene end to end through the Play harness. Each test starts the game and moves
 * through the menus with scripted steps: waits, clicks, key presses and typed text. It then checks
 * scene objects, render settings, saved preferences and global state. Some tests reach the track
 * from a fresh start via the MenuTests.GARAGE steps; others call race with a mode number. Every
 * test ends with noErrors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests : Play
{
	/// <summary>
	/// Reads the position afresh on each use, so two reads around a wait compare where the camera
	/// was with where it is now.
	/// </summary>
	private static Vector3 camera { get { return find("Main Camera").transform.position; } }

	[Fact]
	public void TheTrackLoadsWithItsCarsLightFogAndHud()
	{
		start(null);
		run("wait 3", "click VisualsButton");
		run(MenuTests.GARAGE);
		run("click RaceButton", "wait 2");
		Assert.NotNull(find("BaseTrack1"));
		Assert.NotNull(find("Chisai_Player").GetComponent<CarCubeMap>());
		foreach(string tCar in new string[] { "Taxi_AI1", "ADP_AI2", "BajaBeetle_AI3" })
			Assert.NotNull(find(tCar).GetComponent<CarScript>());
		// The camera must follow the very object the harness exposes as player, not just an equal
		// one.
		Assert.Same(player, find("Main Camera").GetComponent<CameraScript>().followedCar);
		Assert.True(RenderSettings.fog);
		Assert.Equal(80f, RenderSettings.fogStartDistance);
		Assert.Equal(0.8f, RenderSettings.ambientLight.r);
		Assert.Equal("Airport Speedway", text("CinematicTrackName"));
		Assert.Equal("Track 1", text("CinematicTrackNumber"));
		noErrors();
	}

	[Fact]
	public void TheIntroEndsByItselfOrOnSpaceThenReadyGoAndTheMusic()
	{
		start(null);
		run("wait 3");
		run(MenuTests.GARAGE);
		run("click RaceButton", "wait 2");
		Assert.Equal(1f, player.GetComponent<GlobalAudio>().getSound("Engine_SFX").volume);
		// The camera must move more than 5 units during 2 seconds of intro.
		Vector3 tFrom = camera;
		run("wait 2");
		Assert.True(Vector3.Distance(tFrom, camera) > 5);
		Assert.True(find("SkipButton").active);
		// After 11 more seconds the skip button is gone, so the intro ended by itself.
		run("wait 11");
		Assert.Null(find("SkipButton"));
		Assert.Equal("Finish first to win", text("ChallengeDescription"));

		race(1);
		Assert.True(globals.data.raceInProgress);
		Assert.NotNull(globals.data.interfaceAudio.getSound("Race_Music"));
		Assert.True(find("Spedometer").active);
		// A dot product below -5 means the camera sits at least 5 units behind the car along its
		// forward axis.
		Vector3 tBehind = camera - player.transform.position;
		Assert.True(Vector3.Dot(tBehind, player.transform.forward) < -5);
		noErrors();
	}

	[Fact]
	public void ARaceWonByLapsShowsTheResultsAndSavesTheMoney()
	{
		start(null);
		run("wait 3");
		// Emptying the AI list of Track1Easy before the race leaves the player with no opponents.
		globals.sharedText["Track"].d["Track1Easy"].d["AI"].l.Clear();
		run(MenuTests.GARAGE);
		run("click RaceButton", "wait 2", "key space", "wait 10");
		drive(50);
		Assert.True(globals.trackScript.isRaceFinished());
		Assert.Equal(3, player.lapsMax);
		run("wait 6");
		Assert.True(find("Main Camera").GetComponent<CameraScript>().reverseCarCamera);
		Assert.True(camera.y - player.transform.position.y > 5);
		Assert.True(find("ResultsWindow").active);
		int tTotal = globals.data.challengeTotal;
		Assert.True(tTotal > 1000);
		Assert.Equal("$ " + tTotal, text("ChallengeTotalValue"));
		int tPackages = 0;
		// Only packages whose Type is AddMoney add to the expected money, and entries equal to
		// KEEP are skipped. For example, with no such packages and a total of 1200, Money must be
		// 5000 + 0 + 1200 = 6200.
		foreach(DicEntry tPackage in globals.globalsText["ObtainedHiddenPackages"].l)
		{
			if(tPackage.s != "KEEP" && globals.sharedText["HiddenPackages"].d[tPackage.s].d["Type"].s == "AddMoney")
				tPackages += globals.sharedText["HiddenPackages"].d[tPackage.s].d["Amount"].i;
		}
		Assert.Equal(5000 + tPackages + tTotal, PlayerPrefs.GetInt("Money"));
		Assert.True(find("ContinueButton").active);
		noErrors();
	}

	[Fact]
	public void ATimeTrialRunOutEndsInGameOverAfterTheWarnings()
	{
		// In mode 2 the lap and timer displays are shown and the position display is absent.
		race(2);
		Assert.True(find("Lap").active);
		Assert.Null(find("Position"));
		Assert.True(find("Timer").active);
		// After 52 seconds the current time turns red as a warning; 9 seconds later the game is
		// over.
		run("wait 52");
		Assert.Equal(Color.red, find("TimerCurrent").GetComponent<UILabel>().color);
		run("wait 9");
		Assert.True(find("GameOver").active);
		Assert.Equal("The time ran out", text("GameOverDescription"));
		noErrors();
	}

	[Fact]
	public void AWonCrashCourseUnlocksTheNextDifficultyAndTrack()
	{
		race(3);
		drive(18);
		Assert.True(globals.trackScript.isRaceFinished());
		Assert.True(globals.data.collectedStars >= 5);
		// Winning must already have written both unlocks to the preferences before the continue
		// screens appear.
		Assert.Contains("Medium", PlayerPrefsX.GetStringArray("Track1Unlocked"));
		Assert.Contains("Track2", PlayerPrefsX.GetStringArray("UnlockedTracks"));
		run("wait 7", "click ContinueButton", "wait 9");
		Assert.True(find("UnlockedTrack").active);
		Assert.True(find("UnlockedDifficulty").active);
		Assert.Equal("Completed on easy", text("TrackCompleted"));
		run("click OKButton", "wait 4");
		Assert.True(find("Track2Button").GetComponent<BoxCollider>().enabled);
		noErrors();
	}

	[Fact]
	public void PauseAndResumeByKeyAndButtonThenRetryAndQuit()
	{
		race(1);
		run("key p");
		Assert.True(find("Pause").active);
		Assert.Equal(0f, Time.timeScale);
		// Pausing lowers the music to 0.2; resuming sets it to 0.6.
		Assert.Equal(0.2f, globals.data.interfaceAudio.getSound("Race_Music").volume);
		// With the time scale at 0, a second of waiting must produce no output containing Hit.
		Assert.DoesNotContain("Hit", run("wait 1"));
		run("key escape");
		Assert.Null(find("Pause"));
		Assert.Equal(1f, Time.timeScale);
		run("click PauseButton");
		Assert.True(find("ResumeButton").active);
		run("click ResumeButton");
		Assert.Equal(0.6f, globals.data.interfaceAudio.getSound("Race_Music").volume);

		// Retry clears the pause, so the time scale is back to 1.
		run("click PauseButton", "click RetryButton", "wait 1");
		Assert.True(globals.data.retried);
		Assert.Equal(1f, Time.timeScale);
		run("wait 12", "click PauseButton", "click QuitButton", "wait 3");
		Assert.True(find("StartButton").active);
		noErrors();
	}

	[Fact]
	public void ContinueAfterAWonRaceGoesOnToTheTimeTrial()
	{
		start(null);
		run("wait 3", "type xformisthebest");
		run(MenuTests.GARAGE);
		// Continue after the won race must switch raceMode to 2 and load a scene that has a Track
		// object.
		run("click RaceButton", "wait 2", "key space", "wait 10", "key j", "wait 6", "click ContinueButton", "wait 3");
		Assert.Equal(2, globals.data.raceMode);
		Assert.NotNull(find("Track"));
		noErrors();
	}
}
