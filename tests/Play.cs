using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game afresh from the example, as the start command does, and plays the example's
/// typed commands, keeping what the game printed.
/// </summary>
public abstract class Play
{
	private StringBuilder pLog = new StringBuilder();

	protected void start(string aPrefsFile)
	{
		typeof(Globals).GetField("pGlobals", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.output = tLine => pLog.AppendLine(tLine);
		Commands.start(aPrefsFile);
	}

	/// <summary>
	/// Runs the commands and gives back what they printed.
	/// </summary>
	protected string run(params string[] aCommands)
	{
		int tStart = pLog.Length;
		foreach(string tCommand in aCommands)
			Commands.run(tCommand);
		return pLog.ToString(tStart, pLog.Length - tStart);
	}

	protected static Globals globals { get { return Globals.getInstance(); } }

	protected static CarScript player { get { return globals.trackScript.trackManager.playerCar; } }

	/// <summary>
	/// From the menu into a race of that mode on track 1, easy, up to its start.
	/// </summary>
	protected void race(int aMode)
	{
		start(null);
		run("wait 3");
		run(MenuTests.GARAGE);
		globals.data.raceMode = aMode;
		run("click RaceButton", "wait 2", "key space", "wait 10");
	}

	private static void key(string aKey, bool aDown)
	{
		if(aDown && !Input.GetKey(aKey))
			Host.pressKey(aKey);
		if(!aDown && Input.GetKey(aKey))
			Host.releaseKey(aKey);
	}

	/// <summary>
	/// Drives the player car for aSeconds as a player would: w held, and a or d toward aTarget,
	/// by default a point two waypoints ahead.
	/// </summary>
	protected void drive(float aSeconds, System.Func<Vector3> aTarget = null)
	{
		TrackManager tTrack = globals.trackScript.trackManager;
		for(int i = (int)(aSeconds / Host.FRAME_TIME); i > 0; i--)
		{
			Vector3 tTarget = aTarget != null ? aTarget() : tTrack.waypoints[(player.currentWaypoint + 1) % tTrack.numWaypoints + 1].transform.position;
			float tSide = Vector3.Dot((tTarget - player.transform.position).normalized, player.transform.right);
			key("w", true);
			key("a", tSide < -0.05f);
			key("d", tSide > 0.05f);
			Host.frame();
		}
		foreach(string tKey in new string[] { "w", "a", "d" })
			key(tKey, false);
		Host.frame();
	}

	protected static GameObject find(string aName) { return GameObject.Find(aName); }

	protected static string text(string aName) { return find(aName).GetComponent<UILabel>().text; }

	protected void noErrors()
	{
		string tLog = pLog.ToString();
		int tError = tLog.IndexOf("Error:");
		Assert.True(tError < 0, tError < 0 ? null : tLog.Substring(tError, System.Math.Min(300, tLog.Length - tError)));
	}
}
