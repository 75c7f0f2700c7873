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

	protected static GameObject find(string aName) { return GameObject.Find(aName); }

	protected static string text(string aName) { return find(aName).GetComponent<UILabel>().text; }

	protected void noErrors()
	{
		string tLog = pLog.ToString();
		int tError = tLog.IndexOf("Error:");
		Assert.True(tError < 0, tError < 0 ? null : tLog.Substring(tError, System.Math.Min(300, tLog.Length - tError)));
	}
}
