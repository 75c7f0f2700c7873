/*
 * Each test starts a race with race, drives it with scripted input strings passed to run ("hold w
 * 3" holds a key for seconds, "wait" lets time pass, "key" taps a key), and then checks the player
 * car, the globals data and the HUD texts. Host.pressKey and releaseKey keep a key down across
 * several run calls. Assertions on the text that run returns look for logged messages such as
 * "Wrong way: True". noErrors closes most tests. The menu path to the garage comes from
 * MenuTests.GARAGE.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CarTests : Play
{
	[Fact]
	public void ThePlayerCarDrivesOnWAndTurnsOnAAndD()
	{
		race(1);
		Vector3 tStart = player.transform.position;
		run("hold w 3");
		// 20 units in 3 seconds from a standstill means an average above about 6.7 units per
		// second, well under the 15 the speed check then asks for.
		Assert.True(player.transform.position.z - tStart.z > 20);
		Assert.True(player.currentSpeed > 15);
		Assert.NotEqual("0", text("SpedometerValue"));
		run("hold d 0.5");
		Assert.True(player.transform.forward.x > 0.2f);
		run("hold a 1");
		Assert.True(player.transform.forward.x < -0.2f);
		// Reset puts the car back at its current waypoint, within 2 units, with its forward axis
		// along that waypoint's up axis.
		run("key r");
		Transform tWaypoint = globals.trackScript.trackManager.waypoints[player.currentWaypoint].transform;
		Assert.True(Vector3.Distance(tWaypoint.position, player.transform.position) < 2);
		Assert.True(Vector3.Dot(player.transform.forward, tWaypoint.up) > 0.99f);
		noErrors();
	}

	[Fact]
	public void AICarsGoRoundTheLoopCountLapsAndGetPositions()
	{
		race(1);
		// After 45 seconds every AI car has a highest lap of at least 2. The player car, never
		// driven, must be last of four. The sorted positions must be exactly 1 to 4, so no two
		// cars share a place.
		run("wait 45");
		List<int> tPositions = new List<int>();
		foreach(Object tCar in Object.FindObjectsOfType(typeof(CarScript)))
		{
			CarScript tScript = (CarScript)tCar;
			tPositions.Add(tScript.racePosition);
			if(tScript != player)
				Assert.True(tScript.lapsMax >= 2);
		}
		Assert.Equal(4, player.racePosition);
		tPositions.Sort();
		Assert.Equal(new int[] { 1, 2, 3, 4 }, tPositions.ToArray());
		Assert.Equal("4", text("PositionCurrent"));
		noErrors();
	}

	[Fact]
	public void DrivingAgainstTheWaypointsShowsWrongWay()
	{
		race(1);
		Assert.Contains("Wrong way: True", run("hold s 2"));
		Assert.True(find("WrongWay").active);
		Assert.Contains("Wrong way: False", run("hold w 3"));
		noErrors();
	}

	[Fact]
	public void PickUpsGiveNitroCashFireworksAndHiddenPackages()
	{
		race(1);
		drive(6);
		// The totals are those after the pickups on the first stretch. Money starts at 5000, as
		// MenuTests shows, so 6000 means the hidden package added 1000.
		Assert.Equal(1, player.nitroCharges);
		Assert.True(find("Nitro1").active);
		Assert.Equal(250, globals.data.destructionBonus);
		Assert.Equal(1, globals.globalsText["MedalProgression"].l[6].i);
		Assert.NotNull(find("Firework_PS(Clone)"));
		drive(3);
		Assert.Equal(600, globals.data.cashBonus);
		Assert.Equal("Hidden package", text("PickUpHeader"));
		Assert.Contains("T1P1", PlayerPrefsX.GetStringArray("ObtainedHiddenPackages"));
		Assert.Equal(6000, globals.globalsText["Money"].i);

		run("key left shift");
		Assert.True(player.nitroActive());
		Assert.Equal(0, player.nitroCharges);
		Assert.Equal("NitroEmpty", find("Nitro1").GetComponent<UISprite>().spriteName);
		drive(1);
		// With nitro active, the speed may pass the normal top speed from getMaxSpeed.
		Assert.True(player.currentSpeed > player.getMaxSpeed());
		noErrors();
	}

	[Fact]
	public void APropHitHardBreaksAndAddsItsStars()
	{
		race(3);
		// This race starts with 10 breakable props. At most 8 left means at least two broke. The
		// destruction bonus is the 250 base plus one per collected star.
		Assert.Equal(10, Object.FindObjectsOfType(typeof(DestructibleScript)).Length);
		drive(9);
		Assert.True(globals.data.collectedStars >= 3);
		Assert.Equal(250 + globals.data.collectedStars, globals.data.destructionBonus);
		Assert.Equal(globals.data.collectedStars.ToString(), text("StarsCurrent"));
		Assert.True(Object.FindObjectsOfType(typeof(DestructibleScript)).Length <= 8);
		noErrors();
	}

	[Fact]
	public void ADriftPaysIntoTheStuntBonus()
	{
		race(1);
		run("hold w 4");
		// W stays held while "hold a 2" steers, so the turn is taken under throttle. It is
		// released before the HUD is read.
		Host.pressKey("w");
		run("hold a 2");
		Host.releaseKey("w");
		Assert.Contains("Drift", text("StuntDrift"));
		run("wait 1");
		Assert.True(globals.data.stuntBonus >= 50);
		Assert.EndsWith("drift", text("StuntCommentHeader"));
		noErrors();
	}

	/// <summary>
	/// Puts the player car and the first AI car head to head at 25 m/s each.
	/// </summary>
	private CarScript headOn()
	{
		CarScript tOther = find("Taxi_AI1").GetComponent<CarScript>();
		player.transform.position = new Vector3(0, 0.7f, 20);
		player.transform.rotation = Quaternion.identity;
		player.rigidbody.velocity = new Vector3(0, 0, 25);
		tOther.transform.position = new Vector3(0, 0.7f, 28);
		tOther.transform.rotation = Quaternion.Euler(0, 180, 0);
		tOther.rigidbody.velocity = new Vector3(0, 0, -25);
		run("wait 0.2");
		return tOther;
	}

	[Fact]
	public void AHardCrashExplodesBothCarsAndCountsATakedown()
	{
		race(1);
		CarScript tOther = headOn();
		Assert.True(player.isDestroyed());
		Assert.True(tOther.isDestroyed());
		Assert.Equal(1, globals.globalsText["MedalProgression"].l[7].i);
		// 500 is the bonus from this one takedown, with no pickups before it.
		Assert.Equal(500, globals.data.destructionBonus);
		Assert.Equal("Takedown", text("PickUpHeader"));
		run("wait 0.5");
		// Half a second after the crash, time runs at a quarter speed and the speedometer is gone.
		// The slow motion ends within 2.5 more seconds, when the player car is whole again and
		// time scale is back to 1.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Null(find("Spedometer"));

		Assert.Contains("notifySlowMoTimeOver", run("wait 2.5"));
		Assert.False(player.isDestroyed());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(find("Spedometer").active);
		noErrors();
	}

	[Fact]
	public void AnImmuneCarOrAFinishedPlayerTakesNoDamage()
	{
		race(1);
		player.grantImmunity();
		CarScript tOther = headOn();
		Assert.False(player.isDestroyed());
		Assert.True(tOther.isDestroyed());

		// A second race call starts over, so the immunity from the first half does not carry into
		// the endInvincibility check.
		race(1);
		globals.trackScript.trackManager.playerCar.endInvincibility = true;
		headOn();
		Assert.False(player.isDestroyed());
		noErrors();
	}

	[Fact]
	public void NitroNeedsACharge()
	{
		race(1);
		run("key left shift");
		Assert.False(player.nitroActive());
		player.addNitroCharge();
		run("key left shift");
		Assert.True(player.nitroActive());
		// Eight more charges after one was spent stop at 6, so the charge count has a cap of 6.
		for(int i = 0; i < 8; i++)
			player.addNitroCharge();
		Assert.Equal(6, player.nitroCharges);
	}

	[Fact]
	public void BackingOverTheLineTakesALapBackButNotTheHighestLap()
	{
		race(1);
		drive(2);
		Assert.Equal(1, player.currentWaypoint);
		// Four seconds in reverse crosses the line backwards, back to waypoint 20. The lap count
		// drops to 0, but the highest lap stays 1. Driving forward again gives lap 1 without
		// spawning the lap prefab, since it is no new highest lap.
		run("hold s 4");
		Assert.Equal(20, player.currentWaypoint);
		Assert.Equal(0, player.laps);
		Assert.Equal(1, player.lapsMax);
		drive(3);
		Assert.Equal(1, player.laps);
		Assert.Null(find("LapPrefab(Clone)"));
		noErrors();
	}

	[Fact]
	public void TheRubberBandSpeedsUpCarsBehindAndSlowsCarsAhead()
	{
		race(1);
		CarScript tOther = find("Taxi_AI1").GetComponent<CarScript>();
		// With the player parked at the start, the AI car is ahead and never reaches 95% of its
		// top speed. Setting the player's laps to 3 puts the player ahead, and the same car must
		// then pass 105%.
		Assert.True(topSpeed(tOther, 12) < tOther.getMaxSpeed() * 0.95f);
		player.laps = 3;
		Assert.True(topSpeed(tOther, 12) > tOther.getMaxSpeed() * 1.05f);
	}

	private static float topSpeed(CarScript aCar, float aSeconds)
	{
		// Runs aSeconds / Host.FRAME_TIME frames, truncated, and keeps the highest currentSpeed
		// seen on any frame.
		float tTop = 0;
		for(int i = (int)(aSeconds / Host.FRAME_TIME); i > 0; i--)
		{
			Host.frame();
			tTop = Mathf.Max(tTop, aCar.currentSpeed);
		}
		return tTop;
	}

	[Fact]
	public void SubChallengesShowTheirProgressAndCompletionOnTheHud()
	{
		start(null);
		run("wait 3", "type xformisthebest");
		// Each q adds one to the challenge offset, as MenuTests shows, and the hourly challenge is
		// hour % 3 + 1. This many presses wrap it round to challenge 1. For example, hour 14 gives
		// 14 % 3 = 2, so (3 - 2) % 3 = 1 press; hour 12 gives no press.
		for(int i = (3 - System.DateTime.UtcNow.Hour % 3) % 3; i > 0; i--)
			run("key q");
		run("click StartButton", "wait 2", "click HourlyButton", "wait 2", "key space", "wait 10");
		Assert.Equal(1, globals.data.challenge);
		Assert.Equal("Make 2 drifts worth $50", find("Drift1").transform.Find("SubChallengeLabel").GetComponent<UILabel>().text);
		Assert.Equal("0/2", find("Drift1").transform.Find("SubChallengeProgress").GetComponent<UILabel>().text);

		run("hold w 3");
		Host.pressKey("w");
		run("hold a 2", "wait 0.5");
		Assert.Equal("1/2", find("Drift1").transform.Find("SubChallengeProgress").GetComponent<UILabel>().text);
		// The first drift sets the progress to 1/2. The longer second drift completes the
		// sub-challenge, its check sprite turns fully opaque, and 500 goes into the sub-challenge
		// bonus.
		Assert.Contains("Subchallenge: Drift1 completed!", run("hold a 2.5", "wait 0.5"));
		Host.releaseKey("w");
		Assert.Equal(1f, find("Drift1").transform.Find("SubChallengeCheck").GetComponent<UISprite>().color.a);
		Assert.Equal(500, globals.data.subChallengeBonus);
		noErrors();
	}

	[Fact]
	public void RaceCheatsLiftRepairFlipAddNitroAndWinOrLose()
	{
		start(null);
		run("wait 3", "type xformisthebest");
		run(MenuTests.GARAGE);
		run("click RaceButton", "wait 2", "key space", "wait 10");
		run("key 3");
		Assert.Equal(1, player.nitroCharges);
		Assert.True(find("Nitro1").active);
		Assert.Contains("Invincibility", run("key 1"));
		Assert.Contains("Car repaired", run("key 2"));
		// Q rolls the car over. The checks every half second for 3 seconds show it stays upside
		// down by itself until z rights it. E then lifts it above 2 units.
		run("hold q 1.5");
		Assert.True(player.transform.up.y < 0.5f);
		for(int i = 0; i < 6; i++)
		{
			run("wait 0.5");
			Assert.True(player.transform.up.y < 0.5f);
		}
		run("key z", "wait 1");
		Assert.True(player.transform.up.y > 0.99f);
		run("hold e 0.5");
		Assert.True(player.transform.position.y > 2);

		// J ends the race as won and shows Finished. After a retry and a new race, k ends it as
		// lost and shows GameOver.
		run("key j", "wait 0.1");
		Assert.True(find("Finished").active);
		run("wait 6", "click RetryButton", "wait 12", "key k", "wait 0.1");
		Assert.True(find("GameOver").active);
		noErrors();
	}
}
