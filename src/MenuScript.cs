/*
 * Drives the front-end menu as a small state machine: pCurrentScene holds a pScenes value, button
 * callbacks set it and call UpdateScene, which hides the previous NGUI panel and opens the next,
 * and BackScene walks it back. Start parses the text tables on first run, reads race mode, track
 * and car from globalsText, and goes straight to loading when trackContinueOverride is set or the
 * saved Scene is Track. setTrackConsts fills the shared Globals data from the Track or Challenges
 * table, and setDownloads queues bundles for that data. Update polls the loader each frame until
 * it reports done, then loads the Track level, and also handles audio, fullscreen and cheat keys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuScript : MonoBehaviour
{
	public TextAsset	globalsText;
	public TextAsset	sharedText;
	public GlobalAudio	menuAudio;

	public MenuScript	menuScript;

	public GameObject 	preloaderPanel;

	public GameObject	menuPanel;
	public MenuPanelScript	menuPanelScript;

	public GameObject	languages;
	public UILabel		languageSelectorButtonLabel;

	/// <summary>
	/// Scene ids start at 1 and follow the forward order of the menu flow; pCurrentScene stores
	/// them as int, so every comparison casts.
	/// </summary>
	private enum	pScenes
	{
		MENU = 1,
		HOW_TO_PLAY,
		MEDALS,
		GAMEMODE_SELECT,
		TRACK_SELECT,
		CAR_SELECT,
		LOADING
	}
	/// <summary>
	/// UpdateScene and BackScene switch on this value, and setDownloads sets it to LOADING so
	/// Update starts polling the bundle loader.
	/// </summary>
	private int pCurrentScene = (int)pScenes.MENU;

	public GameObject	logoPanel;

	public Globals		pGlobals;

	public GameObject	visualsCheck;
	public GameObject	audioCheck;

	public GameObject	medalsPanel;
	public MedalsPanelScript	medalsPanelScript;

	public GameObject	howToPlayPanel;
	public HowToPlayPanelScript	howToPlayPanelScript;

	public GameObject	gameModePanel;
	public GameModePanelScript	gameModePanelScript;

	public GameObject	trackPanel;
	public TrackPanelScript 	trackPanelScript;
	public GameObject	trackProgressPrefab;

	public GameObject	carPanel;
	public CarPanelScript	carPanelScript;
	private GameObject	selectCarButton;
	private string newCar;
	public UISprite		carContainer;
	public UILabel		carNameLabel;
	public UILocalize	carNameLocalize;

	public GameObject	loaderPanel;
	public UILabel		loadingValue;
	public UIFilledSprite		loadingBarFill;

	/// <summary>
	/// Created in Start; setDownloads queues and starts its downloads, and Update polls it while
	/// the scene is LOADING.
	/// </summary>
	private BundleLoader		pBundleLoader;
	
	public UILabel tipLabel;

	/// <summary>
	/// Set by the TrackN buttons; RaceButton builds the tip localization key from it, e.g. Track3
	/// gives TipTrack3Text.
	/// </summary>
	public string selectedTrack = "DefaultTrackName";

	/// <summary>
	/// Characters typed since the last Enter or Return; Update compares it to the cheat word on
	/// Enter and then clears it.
	/// </summary>
	private string pCheatText = string.Empty;

	void Awake()
	{
		menuScript = this;

		pGlobals = Globals.getInstance();
		
		// Component lookups happen in Awake so they are ready before any Start runs and before any
		// button callback uses them.
		menuPanelScript		= menuPanel.GetComponent<MenuPanelScript>();
		
		trackPanelScript	= trackPanel.GetComponent<TrackPanelScript>();
		
		gameModePanelScript	= gameModePanel.GetComponent<GameModePanelScript>();
		
		medalsPanelScript	= medalsPanel.GetComponent<MedalsPanelScript>();
		
		howToPlayPanelScript	= howToPlayPanel.GetComponent<HowToPlayPanelScript>();
		
		carPanelScript	= carPanel.GetComponent<CarPanelScript>();

		// With trackContinueOverride set, Start goes straight to loading a track, and the menu's
		// own audio source is switched off here.
		if(pGlobals.data.trackContinueOverride)
		{
			GetComponent<AudioSource>().enabled = false;
		}
	}

	// Use this for initialization
	void Start()
	{
		pGlobals.medalManager.initialize();

		// firstRun clears this flag, so the text tables are parsed only once per Globals instance
		// even if the menu scene is loaded again.
		if(pGlobals.firstRun)
		{
			firstRun();
		}

		pGlobals.menuScript = this;

		// A stored challenge slot from an earlier UTC hour no longer counts, so its success flag
		// is reset.
		if(isNewChallengeAvialable())
		{
			pGlobals.globalsText["LastPlayedChallengeSuccess"].b = false;
		}

		// skipToTrackSelect picks the opening scene; UpdateScene at the end of Start shows it.
		if(!pGlobals.data.skipToTrackSelect)
		{
			pCurrentScene = (int)pScenes.MENU;
		}

		if(pGlobals.data.skipToTrackSelect)
		{
			pCurrentScene = (int)pScenes.TRACK_SELECT;
		}

		pBundleLoader = new BundleLoader();
		
		// -1 means no challenge; setTrackConsts then reads the Track table instead of Challenges,
		// and only the Scene == Track branch below replaces it.
		pGlobals.data.challenge = -1;

		// The two checks run in this order so each mode moves by exactly one step: TIMETRIAL
		// becomes CRASHCOURSE, RACE becomes TIMETRIAL, CRASHCOURSE stays. Swapping them would turn
		// RACE into CRASHCOURSE in one pass.
		if(pGlobals.data.trackContinueOverride)
		{
			if(pGlobals.data.raceMode == (int)Data.raceModes.TIMETRIAL)
			{
				pGlobals.data.raceMode = (int)Data.raceModes.CRASHCOURSE;
			}
			
			if(pGlobals.data.raceMode == (int)Data.raceModes.RACE)
			{
				pGlobals.data.raceMode = (int)Data.raceModes.TIMETRIAL;
			}
			
			// Track, difficulty and car come from the current Globals data, not from globalsText;
			// the early return skips UpdateScene, leaving only the LOADING state that setDownloads
			// sets.
			setTrackConsts();
			setDownloads();
			return;
		}

		// Any RaceMode text other than these three names stops Start with an exception.
		switch(pGlobals.globalsText["RaceMode"].s)
		{
			case "Race":
				pGlobals.data.raceMode = (int)Data.raceModes.RACE;
				break;
			
			case "TimeTrial":
				pGlobals.data.raceMode = (int)Data.raceModes.TIMETRIAL;
				break;
			
			case "CrashCourse":
				pGlobals.data.raceMode = (int)Data.raceModes.CRASHCOURSE;
				break;
			
			default:
				throw new UnityException("Unknown RaceMode in Globals: " + pGlobals.globalsText["RaceMode"].s);
		}

		setTrack(pGlobals.globalsText["Track"].i);
		
		// Table keys join track number and difficulty, e.g. track 2 on Medium reads the entry
		// Track2Medium.
		pGlobals.data.internalTrackNumber = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["InternalTrack"].i;
		
		pGlobals.data.playerCar = pGlobals.globalsText["PlayerCar"].s;
		
		// A saved Scene of Track resumes straight into loading that track with the stored
		// challenge number; Scene is then rewritten to Menu.
		if(pGlobals.globalsText["Scene"].s == "Track")
		{
			pGlobals.data.challenge = pGlobals.globalsText["Challenge"].i;
			
			setTrackConsts();
			setDownloads();
		}

		pGlobals.globalsText["Scene"].s = "Menu";

		UpdateScene();
	}

	/// <summary>
	/// True unless the stored day-of-year and hour both equal the current UTC ones, so a new
	/// challenge opens at each UTC hour change. Example: stored 45 and 13 gives false at UTC day
	/// 45, 13:50, and true at 14:00.
	/// </summary>
	public bool isNewChallengeAvialable() {
		DateTime lUtcNow = System.DateTime.Now;
		lUtcNow = lUtcNow.ToUniversalTime();

		if(pGlobals.globalsText["LastPlayedChallenge"].l[0].i == lUtcNow.DayOfYear && pGlobals.globalsText["LastPlayedChallenge"].l[1].i == lUtcNow.Hour) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Reads the stored success flag only while the stored slot still matches the current UTC hour.
	/// </summary>
	public bool wasLastChallengeCompleted() {
		if(isNewChallengeAvialable()) {
			return false; // Last challenge is expired so it's "not completed"
		} else {
			return pGlobals.globalsText["LastPlayedChallengeSuccess"].b;
		}
	}

	/// <summary>
	/// Counts down to the next full UTC hour as 59 minus the minute and second, so 14:37:05 returns
	/// 0:22:54 and 14:00:00 returns 0:59:59; the hour field is always 0.
	/// </summary>
	public string timeTillNewChallenge() {
		DateTime lUtcNow = System.DateTime.Now;
		
		lUtcNow = lUtcNow.ToUniversalTime();

		int lTimeRemainingMin = 59 - lUtcNow.Minute;
		int lTimeRemainingSec = 59 - lUtcNow.Second;
		// Pads to two digits, so 7 becomes 07.
		string lTimeRemainingMinStr = (lTimeRemainingMin < 10 ? "0" : "") + lTimeRemainingMin;
		string lTimeRemainingSecStr = (lTimeRemainingSec < 10 ? "0" : "") + lTimeRemainingSec;

		return "0:" + lTimeRemainingMinStr + ":" + lTimeRemainingSecStr;
	}

	/// <summary>
	/// Flips HighDetails, applies the matching quality level and persists the new value.
	/// </summary>
	public void toggleVisuals()
	{
		pGlobals.globalsText["HighDetails"].b = !pGlobals.globalsText["HighDetails"].b;
		
		setVisuals();
		UserData.save();
	}

	public void toggleFullscreen() {
		GenericFunctionsScript.ToggleFullScreen();
	}

	public void AudioFadeOut() {
		StartCoroutine(AudioFadeOutSequence());
	}

	/// <summary>
	/// Each step multiplies the current volume by i/100 with i counting down from 99, so the
	/// factors compound: 1.0 becomes 0.99, then 0.9702, then about 0.941, falling faster as i
	/// shrinks. It ends after 99 steps of 0.1 s, about 9.9 seconds.
	/// </summary>
	private IEnumerator	AudioFadeOutSequence()
	{
		float musicVolume = gameObject.GetComponent<AudioSource>().volume;
		int i = 99;

		while(i > 0)
		{
			musicVolume = musicVolume * i * 0.01f;
			gameObject.GetComponent<AudioSource>().volume = musicVolume;

			yield return new WaitForSeconds(0.1f);
			i -= 1;
		}
	}

	/// <summary>
	/// Maps HighDetails to the quality level named Fantastic or Fastest and throws when
	/// QualitySettings.names has no level with that exact name; the true argument also applies
	/// expensive changes.
	/// </summary>
	private void	setVisuals()
	{
		string	lQuality = "Fastest";

		if(pGlobals.globalsText["HighDetails"].b)
		{
			lQuality = "Fantastic";
		}

		Debug.Log("Details: " + lQuality);
		string[]	lQualityNames = QualitySettings.names;
		int 		lQualityNamesIndex = Array.IndexOf(lQualityNames, lQuality);
		if(lQualityNamesIndex == -1)
		{
			throw new UnityException("Unknown quality setting!");
		}
		QualitySettings.SetQualityLevel(lQualityNamesIndex, true);
	}

	/// <summary>
	/// Applies the stored Audio flag through the global listener volume without changing or saving
	/// it, unlike toggleAudio.
	/// </summary>
	private void	setAudio()
	{
		if(pGlobals.globalsText["Audio"].b)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// Instance method that forwards to the static toggleAudio.
	/// </summary>
	public void toggleAudio2()
	{
		toggleAudio();
	}

	/// <summary>
	/// Static, so it can run without a menu instance; it fetches Globals itself, flips Audio, sets
	/// the global listener volume to 1 or 0 and saves.
	/// </summary>
	public static void	toggleAudio()
	{
		Debug.Log("Audio Toggle");
		Globals	lGlobals = Globals.getInstance();

		lGlobals.globalsText["Audio"].b = !lGlobals.globalsText["Audio"].b;
		
		if(lGlobals.globalsText["Audio"].b)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}

		UserData.save();
	}



	//GameObject->NGUI integration
	void	UpdateScene()
	{
		// Shows the panel for pCurrentScene and hides only the panel of the scene before it in the
		// forward flow, so it relies on callers moving MENU, TRACK_SELECT, GAMEMODE_SELECT,
		// CAR_SELECT, LOADING in that order, or from MENU to HOW_TO_PLAY or MEDALS. Hiding uses
		// SetActiveRecursively(false), while showing activates only the panel root and then calls
		// the panel script's On method.
		switch(pCurrentScene)
		{
			// MENU also hides the preloader, so it serves as the first screen after Start.
			case (int)pScenes.MENU:
				preloaderPanel.SetActiveRecursively(false);
				howToPlayPanel.SetActiveRecursively(false);
				medalsPanel.SetActiveRecursively(false);
			
				menuPanel.gameObject.active = true;
				menuPanelScript.OnMenuPanel();

				break;
			
			case (int)pScenes.HOW_TO_PLAY:
				menuPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(false);
				
				howToPlayPanel.gameObject.active = true;
				howToPlayPanelScript.OnHowToPlayPanel();

				break;
			
			case (int)pScenes.MEDALS:
				menuPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(false);
				
				medalsPanel.gameObject.active = true;
				medalsPanelScript.OnMedalsPanel();

				break;

			case (int)pScenes.TRACK_SELECT:
				menuPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(false);
				
				trackPanel.gameObject.active = true;
				trackPanelScript.OnTrackPanel();

				break;
			
			case (int)pScenes.GAMEMODE_SELECT:
				trackPanel.SetActiveRecursively(false);
				
				gameModePanel.gameObject.active = true;
				gameModePanelScript.OnGameModePanel();
				
				break;
			
			case (int)pScenes.CAR_SELECT:
				gameModePanel.SetActiveRecursively(false);

				carPanel.gameObject.active = true;
				carPanelScript.OnCarPanel();

				break;
			
			// Both car and track panels are hidden here, so this state can be entered from either
			// of them; the loader is shown and a fade starts.
			case (int)pScenes.LOADING:
				carPanel.SetActiveRecursively(false);
				trackPanel.SetActiveRecursively(false);
				loaderPanel.SetActiveRecursively(true);
				
				GenericFunctionsScript.Fade("FromBlackToLoader");

				break;
		}
	}

	private void	BackScene()
	{
		// Reverses one step: how-to-play, medals and track select return to MENU, restoring logo
		// and menu and closing the language list, while game-mode and car select return to
		// TRACK_SELECT. MENU and LOADING have no case, so going back from them does nothing.
		switch(pCurrentScene)
		{
			case (int)pScenes.HOW_TO_PLAY:
				howToPlayPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(true);
				menuPanel.SetActiveRecursively(true);

				languages.SetActiveRecursively(false);

				pCurrentScene = (int)pScenes.MENU;
				break;
			
			case (int)pScenes.MEDALS:
				medalsPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(true);
				menuPanel.SetActiveRecursively(true);

				languages.SetActiveRecursively(false);

				pCurrentScene = (int)pScenes.MENU;
				break;

			case (int)pScenes.TRACK_SELECT:
				trackPanel.SetActiveRecursively(false);
				logoPanel.SetActiveRecursively(true);
				menuPanel.SetActiveRecursively(true);

				languages.SetActiveRecursively(false);

				pCurrentScene = (int)pScenes.MENU;
				break;
			
			case (int)pScenes.GAMEMODE_SELECT:
				gameModePanel.SetActiveRecursively(false);
				
				pCurrentScene = (int)pScenes.TRACK_SELECT;
				trackPanel.gameObject.active = true;
				trackPanelScript.OnTrackPanel();
				break;
			
			// Car select also returns to track select, not to game-mode select, and the track
			// panel is set up again through OnTrackPanel.
			case (int)pScenes.CAR_SELECT:
				carPanel.SetActiveRecursively(false);
				
				pCurrentScene = (int)pScenes.TRACK_SELECT;
				trackPanel.gameObject.active = true;
				trackPanelScript.OnTrackPanel();
				break;
		}
	}

	// Button callbacks
	public void StartButton()
	{
		pCurrentScene = (int)pScenes.TRACK_SELECT;
		UpdateScene();
	}

	public void HowToPlayButton()
	{
		pCurrentScene = (int)pScenes.HOW_TO_PLAY;
		UpdateScene();
	}
	
	public void MedalsButton()
	{
		pCurrentScene = (int)pScenes.MEDALS;
		UpdateScene();
	}

	//Sets the track to load
	private void Track1Button()
	{
		// Each TrackN button stores the track, sets selectedTrack to TrackN and moves to game-mode
		// select; setTrack reads InternalTrack with whatever difficulty is stored at this moment,
		// before a difficulty button runs.
		setTrack(1);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track1"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void Track2Button()
	{
		setTrack(2);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track2"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void Track3Button()
	{
		setTrack(3);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track3"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void Track4Button()
	{
		setTrack(4);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track4"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void Track5Button()
	{
		setTrack(5);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track5"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void Track6Button()
	{
		setTrack(6);
		pCurrentScene = (int)pScenes.GAMEMODE_SELECT;
		
		selectedTrack = "Track6"; // Tracking
		
		UpdateScene();
		Debug.Log(selectedTrack + " selected!");
	}

	private void ChallengeButton()
	{
		// Stamps the current UTC day-of-year and hour as the played challenge slot, which
		// isNewChallengeAvialable later compares against.
		DateTime lUtcNow = System.DateTime.Now;

		lUtcNow = lUtcNow.ToUniversalTime();

		pGlobals.globalsText["LastPlayedChallenge"].l[0].i = lUtcNow.DayOfYear;
		pGlobals.globalsText["LastPlayedChallenge"].l[1].i = lUtcNow.Hour;

		if(pGlobals.cheats) {
			// Challenge numbers are 1-based: hour modulo the number of entries, plus one, so hour
			// 15 with 10 challenges gives 6, read later as Challenge6. The cheat offset shifts
			// this, so q in Update steps to the next challenge.
			pGlobals.data.challenge = ((lUtcNow.Hour + pGlobals.cheatNewChallengeOffset) % pGlobals.sharedText["Challenges"].d.Count) + 1;
		} else {
			pGlobals.data.challenge = (lUtcNow.Hour % pGlobals.sharedText["Challenges"].d.Count) + 1;
		}
		
		Localization lLocalization = GameObject.Find("Localization").GetComponent<Localization>();
		tipLabel.text = lLocalization.Get("TipHourlyChallengeText");

		// pGlobals.data.challenge is now set, so setTrackConsts will read the Challenges table for
		// this load.
		GenericFunctionsScript.Fade("ToBlackTrack");
		
		AudioFadeOut();
		
		trackPanelScript.TrackPanelOut();

		Debug.Log("Hourly Challenge: " + pGlobals.data.challenge);
	}
	
	private void EasyButton()
	{
		// Difficulty strings are appended to table keys, e.g. Track4Hard, so they must match the
		// spelling in the text table.
		pGlobals.data.difficulty = "Easy";
		pCurrentScene = (int)pScenes.CAR_SELECT;
		
		UpdateScene();
		Debug.Log("Easy selected!");
	}
	
	private void MediumButton()
	{
		pGlobals.data.difficulty = "Medium";
		pCurrentScene = (int)pScenes.CAR_SELECT;
		
		UpdateScene();
		Debug.Log("Medium selected!");
	}
	
	private void HardButton()
	{
		pGlobals.data.difficulty = "Hard";
		pCurrentScene = (int)pScenes.CAR_SELECT;
		
		UpdateScene();
		Debug.Log("Hard selected!");
	}
	
	private void RaceModeButton()
	{
		// Mode buttons only store the mode; no scene change happens here.
		pGlobals.data.raceMode = (int)Data.raceModes.RACE;
		Debug.Log("Race mode selected!");
	}
	
	private void TimeTrialModeButton()
	{
		pGlobals.data.raceMode = (int)Data.raceModes.TIMETRIAL;
		Debug.Log("Time trial mode selected!");
	}
	
	private void CrashCourseModeButton()
	{
		pGlobals.data.raceMode = (int)Data.raceModes.CRASHCOURSE;
		Debug.Log("Crash course mode selected!");
	}

	private void RaceButton()
	{
		// Starts the screen and music fades, slides the car panel out and sets the loader tip text
		// from selectedTrack.
		GenericFunctionsScript.Fade("ToBlackTrack");
		
		AudioFadeOut();

		carPanelScript.CarPanelOut();
		
		Localization lLocalization = GameObject.Find("Localization").GetComponent<Localization>();
		tipLabel.text = lLocalization.Get("Tip" + selectedTrack + "Text");
	}
	// Button callbacks



	public void	MenuDone()
	{
		// Switches to LOADING and shows the loader, then builds the track data and queues
		// downloads; setTrackConsts must run before setDownloads, which reads AICars and playerCar
		// from it.
		pCurrentScene = (int)pScenes.LOADING;
		UpdateScene();

		setTrackConsts();
		setDownloads();
	}
	
	public void AnimateHeader(string header)
	{
		// Finds the header by name, replaces any existing TweenScale and UIAnchor with fresh ones,
		// tweens scale x from 480 to 48 over 0.2 s and anchors it 10% of the screen below the top.
		// A missing name leaves lHeader null and the first GetComponent call throws.
		GameObject lHeader = GameObject.Find(header);
		
		if (lHeader.GetComponent<TweenScale>()) {
			UnityEngine.Object.Destroy(lHeader.GetComponent<TweenScale>());
		}
		
		TweenScale lTweenScale = lHeader.AddComponent<TweenScale>();
		lTweenScale.from = new Vector3(480, 48, 1);
		lTweenScale.to = new Vector3(48, 48, 1);
		lTweenScale.duration = 0.2f;
		lTweenScale.method = UITweener.Method.EaseInOut;
		
		if (lHeader.GetComponent<UIAnchor>()) {
			UnityEngine.Object.Destroy(lHeader.GetComponent<UIAnchor>());
		}
		
		UIAnchor lUIAnchor = lHeader.AddComponent<UIAnchor>();
		lUIAnchor.side = UIAnchor.Side.Top;
		lUIAnchor.relativeOffset = new Vector2(0, -0.1f);
	}


	void Update()
	{
		switch(pCurrentScene)
		{
		case (int)pScenes.LOADING:
			// A true result ends loading and loads the Track level; otherwise progress in 0..1 is
			// shown as a whole percent, e.g. 0.437 shows 43%.
			if(pBundleLoader.update())
			{
				Application.LoadLevel("Track");
			}
			else
			{
				int lValue = (int)(pBundleLoader.getProgress() * 100);
				loadingValue.text = lValue + "%";
				
				// The stroke label is looked up by name every frame, so it must exist while
				// loading.
				GameObject.Find("LoadingValueStroke").GetComponent<UILabel>().text = lValue + "%";
				
				loadingBarFill.fillAmount = pBundleLoader.getProgress();
			}
			break;
		}
		
		
		// m toggles audio in any scene.
		if(Input.GetKeyDown("m"))
		{
			toggleAudio();
		}
		
		// Typed characters build pCheatText; Enter or Return compares it to the cheat word and
		// always clears it. A match turns cheats on, switches audio on if it was off, then plays
		// the explosion sound.
		if(Input.anyKey)
		{
			string input = Input.inputString;
			
			foreach (char c in input.ToCharArray())
			{
				if(c == '\n' || c == '\r')
				{
					if(pCheatText == "xformisthebest")
					{
						pGlobals.cheats = true;
						
						if(!pGlobals.globalsText["Audio"].b)
						{
							toggleAudio();
						}
						menuAudio.playSound(Resources.Load("Audio/Explosion_SFX") as AudioClip, false, 1);
						Debug.Log("CHEATS ENABLED!");
					}
					pCheatText = string.Empty;
				}
				else
				{
					pCheatText = pCheatText + c;
				}
			}
			
			// Any single frame's input longer than 14 characters discards the buffer.
			if(Input.inputString.Length > 14)
			{
				pCheatText = string.Empty;
			}
		}

		// 0 flips cheats on or off only when CheatsToggleByKey is set.
		if(pGlobals.globalsText["CheatsToggleByKey"].b)
		{
			//0 for enabling/disabling cheats (max score mode)		
			if(Input.GetKeyDown("0"))
			{
				pGlobals.cheats = !pGlobals.cheats;
			}
		}
		
		
		// Cheat keys: u adds 100000 money, updates the money medal and saves; i calls the medal
		// manager's near-complete helper; q raises cheatNewChallengeOffset, which ChallengeButton
		// adds to the hour.
		if(pGlobals.cheats)
		{
			//u for adding money
			if(Input.GetKeyDown("u"))
			{
				Debug.Log("You've cheated: $100.000 money has been added!");

				pGlobals.globalsText["Money"].i += 100000;
				
				pGlobals.medalManager.updateMedal(MedalsManager.Medal.OBTAIN_MONEY, pGlobals.globalsText["Money"].i);
				
				UserData.save();
			}

			if(Input.GetKeyDown("i")) { //i for cheating / testing achievements
				Debug.Log("You've cheated: all achievements are now nearly unlocked (for testing purposes)");
				
				pGlobals.medalManager.cheatNearlyGetAllMedals();
			}

			if(Input.GetKeyDown("q")) { //q for testing hourly challenges
				pGlobals.cheatNewChallengeOffset++;
				Debug.Log("Increase challenge offset by 1, now: " + pGlobals.cheatNewChallengeOffset);
			}
		}
		
		
		// Fullscreen toggles on release of f, except while the typed buffer reads exactly the two
		// characters compared here.
		if(Input.GetKeyUp("f") && pCheatText != "xf") {
			toggleFullscreen();
		}
	}

	void OnDestroy()
	{
		// Clears the back reference set in Start so Globals no longer points at this menu once it
		// is destroyed.
		pGlobals.menuScript = null;
	}

	private void firstRun()
	{
		// Clears firstRun, then parses the bundled text assets into globalsText and sharedText.
		// UserData.load runs only when LoadUserData is set and before Debug, Cheats, Audio and
		// HighDetails are read, so those reads see whatever it left there.
		pGlobals.firstRun = false;
		
		TextLoader.loadText(globalsText.text, pGlobals.globalsText);
		TextLoader.loadText(sharedText.text, pGlobals.sharedText);



		if(pGlobals.globalsText["LoadUserData"].b)
		{
			UserData.load();
		}
		
		pGlobals.debug = pGlobals.globalsText["Debug"].b;
		pGlobals.cheats = pGlobals.globalsText["Cheats"].b;
		
		
		setAudio();
		setVisuals();
	}

	/// <summary>
	/// Fills AICars, laps, time, stars and setting for the next load. With challenge -1 it reads
	/// the Track entry for current track and difficulty; otherwise it reads ChallengeN, which also
	/// sets track, mode and player car. Only the fields for the chosen mode are written, so others
	/// keep earlier values.
	/// </summary>
	private void setTrackConsts()
	{
		
		// AICars is reused and emptied so cars from a previous load do not carry over.
		if(pGlobals.data.AICars == null)
		{
			pGlobals.data.AICars = new List<string>();
		}
		else
		{
			pGlobals.data.AICars.Clear();
		}
		
		if(pGlobals.data.challenge == -1)
		{
			pGlobals.data.starsToCollect = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["StarsToCollect"].i;
			List<DicEntry> lAICars = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["AI"].l;
			foreach(DicEntry d in lAICars)
			{
				pGlobals.data.AICars.Add(d.s);
			}
			
			if(pGlobals.data.raceMode == (int)Data.raceModes.RACE)
			{
				pGlobals.data.lapsToDrive = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["RaceLaps"].i;
			}
			
			if(pGlobals.data.raceMode == (int)Data.raceModes.TIMETRIAL)
			{
				pGlobals.data.lapsToDrive = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["TimeLaps"].i;
				pGlobals.data.time = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["TimeToBeat"].i;
			}
			
			if(pGlobals.data.raceMode == (int)Data.raceModes.CRASHCOURSE)
			{
				pGlobals.data.time = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["CrashCourseTime"].i;
			}
			
			pGlobals.data.trackSetting = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["Setting"].s;
		}
		else
		{
			Debug.Log("Starting Challenge: " + pGlobals.data.challenge);

			Dictionary<string, DicEntry> lChallenge = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d;
			
			// setTrack uses whatever difficulty is current, because the challenge entry supplies
			// only the track number.
			setTrack(lChallenge["Track"].i);
			
			switch(lChallenge["Mode"].s)
			{
				// Only the Race mode of a challenge adds AI cars, and setDownloads fetches AI
				// models only for a race.
				case "Race":
					pGlobals.data.raceMode = (int)Data.raceModes.RACE;
					pGlobals.data.lapsToDrive = lChallenge["RaceLaps"].i;

					List<DicEntry>	lAICars = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["AI"].l;
					foreach(DicEntry d in lAICars)
					{
						pGlobals.data.AICars.Add(d.s);
					}
					
					break;
				
				case "TimeTrial":
					pGlobals.data.raceMode = (int)Data.raceModes.TIMETRIAL;
					pGlobals.data.lapsToDrive = lChallenge["TimeLaps"].i;
					pGlobals.data.time = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["TimeToBeat"].i;
					
					break;
				
				case "CrashCourse":
					pGlobals.data.raceMode = (int)Data.raceModes.CRASHCOURSE;
					pGlobals.data.starsToCollect = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["StarsToCollect"].i;
					pGlobals.data.time = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["CrashCourseTime"].i;
					
					break;
				
				default:
					// An unknown Mode text throws before playerCar or trackSetting is set.
					throw new UnityException("Unknown mode in challenge");
			}
			
			pGlobals.data.playerCar = lChallenge["PlayerCar"].s;
			pGlobals.data.trackSetting = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["Setting"].s;
		}

		//Randomise track setting
		if(pGlobals.data.trackSetting == "Rand") {
			// Random.Range with ints excludes the upper bound, so 1 to 3 are the only results and
			// Rand always becomes Dawn, Day or Dusk.
			int rand = UnityEngine.Random.Range(1, 4);
			switch(rand) {
			case 1:
				pGlobals.data.trackSetting = "Dawn";
				break;
			case 2:
				pGlobals.data.trackSetting = "Day";
				break;
			case 3:
				pGlobals.data.trackSetting = "Dusk";
				break;
			}
		}
	}

	/// <summary>
	/// Stores the track number and looks up its internal number under the key made with the current
	/// difficulty; a missing key throws from the dictionary lookup.
	/// </summary>
	private void setTrack(int aTrackNumber)
	{
		pGlobals.data.currentTrackNumber = aTrackNumber;
		pGlobals.data.internalTrackNumber = pGlobals.sharedText["Track"].d["Track" + aTrackNumber + pGlobals.data.difficulty].d["InternalTrack"].i;
	}
	
	private void setDownloads()
	{
		// Queues the shared bundle, the track bundle named Track plus its internal number, the
		// player car model and, in RACE mode only, each AI car model. The internal number is
		// looked up again from current number and difficulty rather than read from
		// internalTrackNumber.
		pBundleLoader.addDownload("Shared", "Shared");
		pBundleLoader.addDownload("Tracks", "Track" + pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber + pGlobals.data.difficulty].d["InternalTrack"].i);
		pBundleLoader.addDownload("Cars", pGlobals.sharedText["Car"].d[pGlobals.data.playerCar].d["Model"].s);
		
		if(pGlobals.data.raceMode == (int)Data.raceModes.RACE)
		{
			foreach(string carName in pGlobals.data.AICars)
			{
				pBundleLoader.addDownload("Cars", pGlobals.sharedText["Car"].d[carName].d["Model"].s);
			}
		}

		// No UpdateScene call here, so the loader panel appears only if the caller shows it.
		pCurrentScene = (int)pScenes.LOADING;
		pBundleLoader.startDownloads();
	}

	/// <summary>
	/// Replaces the unlocked list with a fixed set of car names; it neither saves nor checks them
	/// against the Car table.
	/// </summary>
	private void cheatUnlockAllCars()
	{

		pGlobals.globalsText["UnlockedCars"].l.Clear();
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("ADP"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Baja4A"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Baja1000"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("BajaBeetle"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("BigTruck"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Camaro"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("ChevyNova"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Chisai"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Eldorado"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("HotRod"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Hummer"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("IceCreamTruck"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("MonsterTruck"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Murcielago"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Paiker"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Panini"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Police"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("R53"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Rebel"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Schoolbus"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("SunStorm"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("T1"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Taxi"));
		pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry("Vice"));
	}
	
	//languages
	
	public void ShowLanguages() {
		languages.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// The clicked object's name is both the language to select and the key for the button label; a
	/// null object returns early.
	/// </summary>
	public void SelectLanguage(GameObject go) {
		Debug.Log("SelectLanguage function with GameObject: " + go + " received");

		if(go == null)
			return;
		string languageName = go.name;
		if(Localization.instance != null)
			Localization.instance.currentLanguage = languageName;
		languageSelectorButtonLabel.text = Localization.instance.Get(languageName);
		languages.SetActiveRecursively(false);
	}
	//languages
}
