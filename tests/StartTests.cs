/*
 * Checks start-up and scene helpers. The first test starts three times on one preferences file in
 * the temp folder: it expects a reset on the first start, the saved Audio value on the second, and
 * a reset after a version mismatch on the third. The second test checks the medal popup and that
 * the Localization instance survives loading the race.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void SavedProgressIsRestoredAndAVersionMismatchResetsIt()
	{
		string tFile = Path.Combine(Path.GetTempPath(), "PlayerPrefsTest.txt");
		// Deleting the file first makes the first start find no saved data.
		File.Delete(tFile);
		start(tFile);
		Assert.Contains("user data reset", run("wait 3", "click AudioButton"));
		Assert.False(globals.globalsText["Audio"].b);

		start(tFile);
		Assert.Contains("Loaded property Audio", run("wait 1"));
		Assert.False(globals.globalsText["Audio"].b);
		Assert.Equal(0, AudioListener.volume);

		// A differing VersionNumber makes the next start reset Audio to true.
		PlayerPrefs.SetString("VersionNumber", "0.9");
		start(tFile);
		Assert.Contains("Version number differs", run("wait 1"));
		Assert.True(globals.globalsText["Audio"].b);
		File.Delete(tFile);
	}

	[Fact]
	public void SceneHelpersDoTheirPart()
	{
		start(null);
		run("wait 3", "type xformisthebest", "key i");
		Localization tLocalization = Localization.instance;
		run(MenuTests.GARAGE);
		Assert.Contains("Medal obtained: 2", run("click MonsterTruck"));
		Assert.Equal("All cars", text("MedalPrefab(Clone)"));
		// The medal popup is gone after 3.1 seconds.
		run("wait 3.1");
		Assert.Null(find("MedalPrefab(Clone)"));

		Assert.Contains("Hit", run("click RaceButton", "wait 3"));
		// The Localization object found after the race loads must be the same instance as the one
		// captured in the menu.
		Assert.Same(tLocalization, find("Localization").GetComponent<Localization>());
		Assert.True(find("DebugCube").transform.position.y > 0.5f);
		noErrors();
	}
}
