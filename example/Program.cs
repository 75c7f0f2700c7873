// The host's part: starts the game in the "Menu" scene and reads the player's commands from
// standard input, one a line, until "quit" or the end of input.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Every command advances the game only through Host.frame, so time passes only while a command
/// runs.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Resets the engine stand-in, points it at the game's resources and bundles, keeps
	/// PlayerPrefs in aPrefsFile (null: in memory) and loads the "Menu" scene.
	/// </summary>
	public static void start(string aPrefsFile)
	{
		// The reset comes first so that it cannot undo the settings made below it.
		Host.reset();
		Host.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Host.bundleSource = Bundles.serve;
		PlayerPrefs.useFile(aPrefsFile);
		// The lambdas call Scenes on every load, so each load builds the scene from a fresh line
		// list.
		Host.registerScene("Menu", () => SceneBuilder.build(Scenes.menuScene()));
		Host.registerScene("Track", () => SceneBuilder.build(Scenes.trackScene()));
		Host.loadScene("Menu");
	}

	public static void wait(float aSeconds)
	{
		// Seconds become whole frames by rounding; zero or negative seconds run no frame.
		for(int i = (int)Math.Round(aSeconds / Host.FRAME_TIME); i > 0; i--)
			Host.frame();
	}

	private static void press(string aKey, string aText, float aSeconds)
	{
		// The key goes down together with its text in one frame, stays down for the rest of
		// aSeconds, and is released with one more frame. With 0 seconds, wait gets -FRAME_TIME,
		// which rounds to -1 and runs nothing, so the key is down for exactly one frame.
		Host.pressKey(aKey);
		Host.typeText(aText);
		Host.frame();
		wait(aSeconds - Host.FRAME_TIME);
		Host.releaseKey(aKey);
		Host.frame();
	}

	/// <summary>
	/// Runs one command; false for "quit".
	/// </summary>
	public static bool run(string aLine)
	{
		// Trim, then split at the first space only, so the argument keeps its inner spaces, as in
		// "type hello world".
		string[] tWords = aLine.Trim().Split(new char[] { ' ' }, 2);
		string tArgument = tWords.Length > 1 ? tWords[1] : string.Empty;
		switch(tWords[0])
		{
			// A blank line does nothing, and reading goes on.
			case "":
				break;
			case "quit":
				return false;
			case "wait":
				// The invariant culture makes "wait 1.5" take a decimal point on any locale.
				wait(float.Parse(tArgument, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "key":
				press(tArgument, string.Empty, 0);
				break;
			case "hold":
				// The last space separates the seconds from the key, so the key name may itself
				// contain spaces.
				int tSplit = tArgument.LastIndexOf(' ');
				press(tArgument.Substring(0, tSplit), string.Empty, float.Parse(tArgument.Substring(tSplit + 1), System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "type":
				// Each character becomes its own one-frame press with that character as its text,
				// and a space is pressed as the "space" key; a return press with "\n" follows.
				foreach(char c in tArgument)
					press(c == ' ' ? "space" : c.ToString(), c.ToString(), 0);
				press("return", "\n", 0);
				break;
			case "click":
			case "hover":
			case "unhover":
				GameObject tButton = GameObject.Find(tArgument);
				// Only an object with an enabled collider takes clicks or hovers; hover sends
				// OnHover with true and unhover sends it with false.
				if(tButton == null || tButton.collider == null || !tButton.collider.enabled)
					Host.output(tArgument + " can't be " + (tWords[0] == "click" ? "clicked" : "hovered"));
				else if(tWords[0] == "click")
					tButton.SendMessage("OnClick");
				else
					tButton.SendMessage("OnHover", tWords[0] == "hover");
				break;
			case "show":
				// Every scene object with exactly that name is reported, so duplicate names give
				// several lines.
				foreach(GameObject tObject in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)))
				{
					if(tObject.name == tArgument)
						Host.output(describe(tObject));
				}
				break;
			case "screen":
				foreach(GameObject tObject in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)))
				{
					UILabel tLabel = tObject.GetComponent<UILabel>();
					UISprite tSprite = tObject.GetComponent<UISprite>();
					// A widget with no colour left is not seen.
					if(!tObject.active || tObject.GetComponent<UIWidget>() == null || tObject.GetComponent<UIWidget>().color.a <= 0)
						continue;
					// A widget that is both a label and a sprite gives two lines; a label with
					// empty text is skipped.
					if(tLabel != null && tLabel.text != string.Empty)
						Host.output(tObject.name + ": \"" + tLabel.text + "\"");
					if(tSprite != null)
						Host.output(tObject.name + ": [" + tSprite.spriteName + "]");
				}
				break;
			default:
				Host.output("Unknown command: " + tWords[0] + " (wait S, key K, hold K S, type TEXT, click NAME, hover NAME, unhover NAME, show NAME, screen, quit)");
				break;
		}
		return true;
	}

	private static string describe(GameObject aObject)
	{
		string tState = aObject.name + ": " + (aObject.active ? "active" : "inactive");
		UILabel tLabel = aObject.GetComponent<UILabel>();
		UISprite tSprite = aObject.GetComponent<UISprite>();
		UIWidget tWidget = aObject.GetComponent<UIWidget>();
		if(tLabel != null)
			tState += ", label \"" + tLabel.text + "\"";
		if(tSprite != null)
			tState += ", sprite " + tSprite.spriteName;
		if(tSprite is UIFilledSprite)
			tState += ", fill " + ((UIFilledSprite)tSprite).fillAmount.ToString("0.00");
		if(tWidget != null)
			tState += ", colour " + tWidget.color;
		return tState;
	}

	public static void Main(string[] aArguments)
	{
		// Without an argument, PlayerPrefs are kept in PlayerPrefs.txt.
		start(aArguments.Length > 0 ? aArguments[0] : "PlayerPrefs.txt");
		string tLine;
		while((tLine = Console.ReadLine()) != null)
		{
			// Each command is echoed with "> " before it runs, so its output follows it.
			Console.WriteLine("> " + tLine);
			if(!run(tLine))
				break;
		}
	}
}
