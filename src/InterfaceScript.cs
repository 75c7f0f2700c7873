/*
 * Drives the in-race heads-up display and the finish screens from the shared Globals data and the
 * player car. Awake picks the localization keys and icon for the current race mode. Start fills in
 * the track, cash, challenge and difficulty text, looks up the scene objects by name, hides the
 * interface panel's children and shows the cinematic. Update copies score, position, lap, timer
 * and speed into labels every frame. The public methods are the entry points: StatusUpdate steps
 * through the race states, InterfaceActive shows the HUD groups for the current mode, and the
 * stunt, pickup and nitro hooks spawn or refresh widgets. The Results and Complete coroutines
 * reveal their children one interval at a time, and ResultsSequence adds the earned bonuses to the
 * saved Money total.
 */
using UnityEngine;
using System.Collections;

public class InterfaceScript : MonoBehaviour 
{
	public Localization localization;
	
	/// <summary>
	/// Chosen per race mode in Awake. Start appends challengeProgress to the localized challenge
	/// label, so a time trial reads "&lt;ChallengeText&gt; 2/3".
	/// </summary>
	string challengeDescriptionKey = string.Empty;
	string challengeProgress = string.Empty;
	string challengeIcon = string.Empty;
	
	string gameOverDescriptionKey = string.Empty;
	
	/// <summary>
	/// Mirrors the last argument passed to InterfaceActive.
	/// </summary>
	public bool interfaceActive;
	
	public UILabel positionCurrentLabel;
	public UILabel positionMaxLabel;
	public UILabel scoreValueLabel;
	public UILabel testButtonLabel;
	public UILabel lapCurrentLabel;
	public UILabel lapMaxLabel;
	public UILabel lapCurrentLabelStroke;
	public UILabel lapMaxLabelStroke;
	public UILabel timeCurrentLabel;
	public UILabel timeCurrentLabelStroke;
	public UILabel timerCurrentLabel;
	public UILabel starsCurrentLabel;
	public UILabel starsMaxLabel;
	public UILabel stuntDriftValue;
	
	public SubChallengesScript subChallengesScript;
	public Transform parent;
	
	/// <summary>
	/// Remembers the last wrong_Way state, so InterfaceActive(true) can show the warning again
	/// after a pause or other hide.
	/// </summary>
	public bool wrongWayToggle = false;
	public GameObject wrongWay;
	
	public GameObject pickUps;
	
	public GameObject stuntComments;
	public GameObject stunts;
	public GameObject stuntDrift;
	public GameObject stuntSpeed;
	public GameObject stuntAirtime;
	public GameObject overlayNitroPrefab;	
	public GameObject fadePrefab;	
	
	public GameObject cashPrefab;	
	public GameObject pickUpPrefab;
	
	public GameObject lapPrefab;	
	public GameObject finalLapPrefab;	

	public GameObject stuntCommentPrefab;	
	
	public GameObject interfaceRoot;	
	/// <summary>
	/// Assigned in Start with GameObject.Find, which only returns active objects, so each named
	/// object must be active when Start runs.
	/// </summary>
	GameObject	interfacePanel;	
	GameObject	status;
	GameObject	controls;
	GameObject	lap;
	GameObject	branding;
	GameObject	position;
	GameObject	stars;
	GameObject	time;
	GameObject	timer;
	GameObject	score;
	GameObject	pause;
	GameObject	nitro;
	GameObject	subChallenges;
	GameObject	overlayDefreeze;
	GameObject	spedometer;
	GameObject	results;
	/// <summary>
	/// Seconds between reveal steps in the finish coroutines: ResultsSequence sets it to 0.35 and
	/// CompleteSequence to 1. Update zeroes it on space release, so every later wait in a running
	/// sequence passes at once; a wait that has already been created keeps its length.
	/// </summary>
	float		_resultsInterval = 0f;
	GameObject	finished;		
	GameObject	gameOver;		
	GameObject	cinematic;		
	GameObject	challenge;		
	GameObject	complete;		
		
	string goName;
	/// <summary>
	/// Last nitro charge count read in UpdateNitros. Nitro() uses it to pick which icon to empty.
	/// </summary>
	int nitros = 0;
	
	Globals pGlobals;
 	/// <summary>
 	/// Set in the "Challenge" status branch. The Ready/Set/Go, stunt, pickup and results sounds
 	/// play through this field, while Finished and GameOver read pGlobals.data.interfaceAudio
 	/// directly.
 	/// </summary>
 	public GlobalAudio interfaceAudio;
		
	void Awake()
	{
		pGlobals = Globals.getInstance();
		
		// Keys are built from the track number; track 3 gives "Track3NameText" for both the
		// cinematic and the completion screen.
		GameObject.Find("CinematicTrackName").GetComponent<UILocalize>().key = "Track"+pGlobals.data.currentTrackNumber.ToString()+"NameText";
		GameObject.Find("CompleteTrackName").GetComponent<UILocalize>().key = "Track"+pGlobals.data.currentTrackNumber.ToString()+"NameText";
		
		// The race, time trial and crash course modes select their own text. Any other value
		// leaves the keys empty, and InterfaceActive throws for it.
		if(pGlobals.data.raceMode == (int)Data.raceModes.RACE)
		{
			challengeProgress = " 1/3";
			challengeDescriptionKey = "ChallengeRaceGoalText";
			challengeIcon = "Flag";
			gameOverDescriptionKey = "GameOverRaceDescriptionText";
		}
		if(pGlobals.data.raceMode == (int)Data.raceModes.TIMETRIAL)
		{
			challengeProgress = " 2/3";
			challengeDescriptionKey = "ChallengeTimeTrialGoalText";
			challengeIcon = "Timer";
			gameOverDescriptionKey = "GameOverTimeTrialDescriptionText";
		}
		if(pGlobals.data.raceMode == (int)Data.raceModes.CRASHCOURSE)
		{
			challengeProgress = " 3/3";
			challengeDescriptionKey = "ChallengeCrashCourseGoalText";
			challengeIcon = "Star";
			gameOverDescriptionKey = "GameOverCrashCourseDescriptionText";
		}
		
		// Applies the mode's choices. For an unmatched mode these stay empty strings.
		GameObject.Find("ChallengeDescription").GetComponent<UILocalize>().key = challengeDescriptionKey;
		GameObject.Find("ChallengeIcon").GetComponent<UISprite>().spriteName = challengeIcon;
		
		GameObject.Find("GameOverDescription").GetComponent<UILocalize>().key = gameOverDescriptionKey;
	}
		
	void Start() 
	{
		// pGlobals is already set here because Unity runs Awake before Start.
		localization = GameObject.Find("Localization").GetComponent<Localization>();
        // The label reads the localized track word, a space, then the number, for example
        // "<TrackText> 3". Each Stroke label repeats the text of its main label so the two stay in
        // sync.
        GameObject.Find("CinematicTrackNumber").GetComponent<UILabel>().text = localization.Get("TrackText")+" "+pGlobals.data.currentTrackNumber.ToString();
        GameObject.Find("CinematicTrackNumberStroke").GetComponent<UILabel>().text = localization.Get("TrackText")+" "+pGlobals.data.currentTrackNumber.ToString();
        GameObject.Find("CompleteTrackNumber").GetComponent<UILabel>().text = localization.Get("TrackText")+" "+pGlobals.data.currentTrackNumber.ToString();
        GameObject.Find("CompleteTrackNumberStroke").GetComponent<UILabel>().text = localization.Get("TrackText")+" "+pGlobals.data.currentTrackNumber.ToString();
        GameObject.Find("CashValue").GetComponent<UILabel>().text = "$"+pGlobals.globalsText["Money"].i.ToString();
		
		// A challenge of -1 shows the mode's progress fraction, for example " 1/3" in race mode.
		// Any other value shows the hourly challenge text on both labels.
		if(pGlobals.data.challenge == -1)
		{
			GameObject.Find("ChallengeNumber").GetComponent<UILabel>().text = localization.Get("ChallengeText")+challengeProgress;
			GameObject.Find("ResultsChallengeNumber").GetComponent<UILabel>().text = localization.Get("ChallengeText")+challengeProgress;
		}
		else
		{
			GameObject.Find("ChallengeNumber").GetComponent<UILabel>().text = localization.Get("ChallengeHourlyText");
			GameObject.Find("ResultsChallengeNumber").GetComponent<UILabel>().text = localization.Get("ChallengeHourlyText");
		}
				
		// The difficulty string picks the cup sprite and the completion text. Any string other
		// than these three leaves both as authored.
		switch (pGlobals.data.difficulty)
		{
		case "Easy": 
			GameObject.Find("Cup").GetComponent<UISprite>().spriteName = "CupBronze";
			GameObject.Find("TrackCompleted").GetComponent<UILabel>().text = localization.Get("CompletedOnEasyText");
			break;
		case "Medium": 
			GameObject.Find("Cup").GetComponent<UISprite>().spriteName = "CupSilver";
			GameObject.Find("TrackCompleted").GetComponent<UILabel>().text = localization.Get("CompletedOnMediumText");
			break;
		case "Hard": 
			GameObject.Find("Cup").GetComponent<UISprite>().spriteName = "CupGold";
			GameObject.Find("TrackCompleted").GetComponent<UILabel>().text = localization.Get("CompletedOnHardText");
			break;
		}
		
		interfaceRoot = GameObject.Find("Interface");
		interfacePanel = GameObject.Find("InterfacePanel");
		status = GameObject.Find("Status");
		controls = GameObject.Find("Controls");
		score = GameObject.Find("Score");
		lap = GameObject.Find("Lap");
		position = GameObject.Find("Position");
		stars = GameObject.Find("Stars");
		time = GameObject.Find("Time");
		timer = GameObject.Find("Timer");
		branding = GameObject.Find("Branding");
		subChallenges = GameObject.Find("SubChallenges");
		pause = GameObject.Find("Pause");
		nitro = GameObject.Find("Nitro");
		overlayDefreeze = GameObject.Find("OverlayDefreeze");
		spedometer = GameObject.Find("Spedometer");
		
		finished = GameObject.Find("Finished");
		gameOver = GameObject.Find("GameOver");
		results = GameObject.Find("Results");
		challenge = GameObject.Find("Challenge");
		complete = GameObject.Find("Complete");
		wrongWay = GameObject.Find("WrongWay");
		
		pickUps = GameObject.Find("PickUps");
		
		stuntComments = GameObject.Find("StuntComments");
		stunts = GameObject.Find("Stunts");
		stuntDrift = GameObject.Find("StuntDrift");
		stuntSpeed = GameObject.Find("StuntSpeed");
		stuntAirtime = GameObject.Find("StuntAirtime");
		
		subChallengesScript = GameObject.Find("SubChallenges").GetComponent<SubChallengesScript>();
		cinematic = GameObject.Find("Cinematic");
		
		// Cleared on every track start. QuitToTrackSelect and CompleteSequence set it to true
		// later.
		pGlobals.data.skipToTrackSelect = false;
		// Deactivates the panel and all its descendants, then reactivates only the panel itself.
		// The children stay hidden until StatusUpdate or InterfaceActive turns on their groups.
		interfacePanel.SetActiveRecursively(false);
		interfacePanel.active = true;
		overlayDefreeze.active = true;
		
		// The cinematic stays up until SkipButton or the "Challenge" status hides it.
		cinematic.SetActiveRecursively(true);
		
		GenericFunctionsScript.Fade("FromBlackAndMenu");
	}

	void Update() 
	{		
		// The running score counts only cash, destruction and stunt bonuses; the sub-challenge and
		// win bonuses are added in Results. For example 120 + 50 + 30 shows "$200".
		int worldScore = pGlobals.data.cashBonus + pGlobals.data.destructionBonus + pGlobals.data.stuntBonus;
		scoreValueLabel.text = "$"+worldScore;
		
		// Shown as 4 until a track manager with a player car exists.
		int pPosition = 4;

		if(pGlobals.trackScript.trackManager != null && pGlobals.trackScript.trackManager.playerCar != null)
		{
			pPosition = pGlobals.trackScript.trackManager.playerCar.racePosition;
		}

		positionCurrentLabel.text = pPosition+"";
		// The total counts the AI cars plus the player, so 3 AI cars show "4".
		positionMaxLabel.text = (pGlobals.data.AICars.Count+1)+"";
		
		// Both countdown labels show timeLeft. InterfaceActive makes only the one that fits the
		// current mode visible.
		timerCurrentLabel.text = GenericFunctionsScript.convertTimeToStringMSSCC(pGlobals.data.timeLeft);
		
		starsCurrentLabel.text = pGlobals.data.collectedStars+"";
		starsMaxLabel.text = pGlobals.data.starsToCollect.ToString();
		
		timeCurrentLabel.text = GenericFunctionsScript.convertTimeToStringMSSCC(pGlobals.data.timeLeft);
		timeCurrentLabelStroke.text =  GenericFunctionsScript.convertTimeToStringMSSCC(pGlobals.data.timeLeft);

		// The lap comes from the car's lapsMax and is capped at lapsToDrive. With lapsMax 4 and 3
		// laps to drive the label shows "3", so it never goes past the total.
		int pLap = 0;

		if(pGlobals.trackScript.trackManager != null && pGlobals.trackScript.trackManager.playerCar != null)
		{
			pLap = pGlobals.trackScript.trackManager.playerCar.lapsMax;
		}
		if(pLap > pGlobals.data.lapsToDrive)
		{
			pLap = pGlobals.data.lapsToDrive;
		}
		lapCurrentLabel.text = pLap+"";
		lapCurrentLabelStroke.text = lapCurrentLabel.text;
		
		lapMaxLabel.text = pGlobals.data.lapsToDrive+"";
		lapMaxLabelStroke.text = lapMaxLabel.text;
		
		// Without a car these stay 0, so the bar is empty and the readout shows "0".
		float speed = 0f;
		float speedActual = 0f;
		float speedMax = 0f;
		
		if(pGlobals.trackScript.trackManager != null && pGlobals.trackScript.trackManager.playerCar != null)
		{
			speedActual = pGlobals.trackScript.trackManager.playerCar.currentSpeed;
			speedMax = pGlobals.trackScript.trackManager.playerCar.getMaxSpeed();
			speed = pGlobals.trackScript.trackManager.playerCar.getSpeedPerc();
		}
		
		spedometer.transform.Find("SpedometerBarFill").GetComponent<UIFilledSprite>().fillAmount = speed;
		// The readout is currentSpeed times the shared InterfaceSpeedMultiplier, truncated by the
		// int cast.
		int speedValue = (int)(speedActual*pGlobals.sharedText["Misc"].d["InterfaceSpeedMultiplier"].f);
		
		// With nitro active and the car above its normal top speed, the excess speed is added
		// again, scaled by InterfaceSpeedMultiplierNitro and by a factor t.
		if(pGlobals.trackScript.trackManager != null && pGlobals.trackScript.trackManager.playerCar != null && pGlobals.trackScript.trackManager.playerCar.nitroActive() && speedActual > speedMax)
		{
			float t = pGlobals.trackScript.trackManager.playerCar.pNitroTimeLeft;
			
			// t is 1 while more than 0.5 nitro time is left, then 2 × time left, so the boost
			// fades linearly to 0. At 0.25 left, t is 0.5; an excess of 10 with multiplier 3 adds
			// 15.
			if(t > 0.5f)
			{
				t = 1f;				
			}
			else
			{
				t *= 2f;
			}
			speedValue = speedValue + (int)((speedActual-speedMax)*pGlobals.sharedText["Misc"].d["InterfaceSpeedMultiplierNitro"].f*t);
		}
		// Any negative product is shown as 0.
		if (speedValue < 0)
		{
			speedValue = 0;
		}
		spedometer.transform.Find("SpedometerValue").GetComponent<UILabel>().text = speedValue.ToString();
		
		// Releasing space speeds up the finish sequences through _resultsInterval.
		if(Input.GetKeyUp("space"))
        { 
        	_resultsInterval = 0f;
        }
	}

	/// <summary>
	/// Dispatches on the clicked object's name. A null object is ignored, and an unknown name does
	/// nothing.
	/// </summary>
	public void OnButton(GameObject go)
	{
        Debug.Log("OnButton function with GameObject: "+go+" received");
        
        if(go == null)
        {
            return;
        }
        
        goName = go.name;

        switch (goName)
        {
  			// Hides the cinematic and moves the camera past the intro.
  			case "SkipButton":
		        cinematic.SetActiveRecursively(false);
		        pGlobals.trackScript.skipIntroCamera(true);
			break;
	
			case "PauseButton":
				pGlobals.trackScript.pauseGame();
				break;
				
			// Unpausing comes first, then a fade from white covers the pause screen's removal.
			case "ResumeButton":
				pGlobals.trackScript.unPauseGame();
				GenericFunctionsScript.Fade("FromWhite");
				break;
				
			case "RetryButton": 
				GenericFunctionsScript.Fade("ToBlackAndRetry");
				break;
				
			// Exactly one of the three fades runs. A challenge value other than -1 always goes to
			// track select; a normal crash course goes to the completion screen; any other normal
			// mode continues.
			case "ContinueButton": 
				if (pGlobals.data.raceMode == (int)Data.raceModes.CRASHCOURSE && pGlobals.data.challenge == -1)
				{
					GenericFunctionsScript.Fade("ToBlackAndComplete");
				}
				if (pGlobals.data.raceMode != (int)Data.raceModes.CRASHCOURSE && pGlobals.data.challenge == -1)
				{
					GenericFunctionsScript.Fade("ToBlackAndContinue");
				}
				if(pGlobals.data.challenge != -1)
				{
					GenericFunctionsScript.Fade("ToBlackAndTrackSelect");
				}
				break;
				
			// OK and Quit lead to the same menu fade.
			case "OKButton":
				GenericFunctionsScript.Fade("ToBlackAndMenu");
				break;
			
			case "QuitButton":
				GenericFunctionsScript.Fade("ToBlackAndMenu");
				break;
		}
	}
	
	/// <summary>
	/// These methods are reached by name when a fade finishes (GenericFunctionsScript.Fade), for
	/// example "ToBlackAndMenu" leading to QuitToMenu.
	/// </summary>
	void QuitToMenu()
	{
		// Leaves the track with skipToTrackSelect as it is, false unless set elsewhere.
		pGlobals.trackScript.quitTrack();
	}
	
	void Retry()
	{
		pGlobals.trackScript.retryGame();
	}
	
	void Continue()
	{
		// Continues without the unlock screen. Complete below is the variant with it, chosen in
		// OnButton for a normal crash course.
		pGlobals.trackScript.continueTrackNoUnlockScreen();
	}
	
	void QuitToTrackSelect()
	{
		// The flag is set before quitTrack so it is already in place when the track is torn down.
		pGlobals.data.skipToTrackSelect = true;
		pGlobals.trackScript.quitTrack();
	}
	
	void Complete()
	{
		pGlobals.trackScript.continueTrackWithUnlockScreen();
	}
	
	/// <summary>
	/// A string-driven race state machine; unknown strings are ignored. The countdown runs
	/// Challenge, Ready, Set, Go, Clear, and Ready needs interfaceAudio, which Challenge assigns.
	/// </summary>
	public void StatusUpdate(string statusText)
	{
		switch(statusText)
		{
			case "Challenge":
				interfaceAudio = pGlobals.data.interfaceAudio;
				cinematic.SetActiveRecursively(false);
				challenge.SetActiveRecursively(true);
				interfaceAudio.playSound(Resources.Load("Audio/GetReady_Jingle") as AudioClip, false, 1f);
			break;
			
			// Hides the cinematic and challenge intro, then shows the status group with only its
			// Ready text.
			case "Ready":
				cinematic.SetActiveRecursively(false);
				challenge.SetActiveRecursively(false);
				status.gameObject.active = true;
				status.transform.Find("StatusReadyText").gameObject.active = true;
				interfaceAudio.playSound(Resources.Load("Audio/Ready_SFX") as AudioClip, false, 1f);
			break;
			
			// Swaps Ready for Set inside the already visible status group.
			case "Set":
				status.transform.Find("StatusReadyText").gameObject.active = false;
				status.transform.Find("StatusSetText").gameObject.active = true;
				interfaceAudio.playSound(Resources.Load("Audio/Ready_SFX") as AudioClip, false, 1f);
			break;
			
			// Shows Go and brings up the HUD for the current mode.
			case "Go":
				status.transform.Find("StatusReadyText").gameObject.active = false;
				status.transform.Find("StatusSetText").gameObject.active = false;
				status.transform.Find("StatusGoText").gameObject.active = true;
				InterfaceActive(true);
				interfaceAudio.playSound(Resources.Load("Audio/Go_SFX") as AudioClip, false, 1f);
			break;
			
			// Deactivating the Go text as well leaves the status group clean for later activations
			// such as the lap banners.
			case "Clear":
				status.gameObject.active = false;
				status.transform.Find("StatusGoText").gameObject.active = false;
			break;
			
			// Shows the finished banner and hides the HUD. Results later hides the banner.
			case "Finished":
				pGlobals.data.interfaceAudio.playSound(Resources.Load("Audio/FinishSucces_SFX") as AudioClip, false, 1f);
				finished.SetActiveRecursively(true);
				InterfaceActive(false);
			break;
			
			// The game-over panel is activated after InterfaceActive(false), which has just hidden
			// status, stunts and the other HUD groups.
			case "GameOver":
				pGlobals.data.interfaceAudio.playSound(Resources.Load("Audio/FinishFail_SFX") as AudioClip, false, 1f);
				InterfaceActive(false);
				gameOver.SetActiveRecursively(true);
			break;
			
			// Holds the screen black and shows only the Complete root with its two bars and the
			// branding. CompleteFadeDone then reveals the rest in stages.
			case "Complete":

				GenericFunctionsScript.Fade("HoldBlackToComplete");
				InterfaceActive(false);
				// The results screen is hidden with all its children, so it cannot show through
				// the completion screen.
				results.SetActiveRecursively(false);
				complete.active = true;
				GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "BarTop").gameObject.active = true;
				GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "BarBottom").gameObject.active = true;
				branding.SetActiveRecursively(true);
			break;
		}
	}
	
	/// <summary>
	/// Starts the staged reveal of the completion screen.
	/// </summary>
	public void CompleteFadeDone()
	{
		StartCoroutine(CompleteSequence());
	}
	
	/// <summary>
	/// With the 1 second interval, the reveal waits 2.2 s before the track name, 1.5 s before the
	/// cup, 1 s before the completion text, and 1 s more per unlocked item before the buttons. That
	/// totals 5.7 s, or 7.7 s when both a track and a difficulty unlock.
	/// </summary>
	IEnumerator CompleteSequence()
    { 
    	Debug.Log("Start of complete sequence...");
    	_resultsInterval = 1f;
        // Set at the start of the sequence, so any later quit from this screen already carries it.
        pGlobals.data.skipToTrackSelect = true;
        yield return new WaitForSeconds(_resultsInterval*2.2f);
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "CompleteTrackName").gameObject.active = true;
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "CompleteTrackNumber").gameObject.active = true;
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "CompleteTrackNumberStroke").gameObject.active = true;
		yield return new WaitForSeconds(_resultsInterval*1.5f);
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "CupParent").SetActiveRecursively(true);
        // The fade from white lands together with the cup and its sound.
        GenericFunctionsScript.Fade("FromWhite");
		interfaceAudio.playSound(Resources.Load("Audio/CompleteCup_SFX") as AudioClip, false, 1f);
		yield return new WaitForSeconds(_resultsInterval);
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "TrackCompleted").gameObject.active = true;
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "CupBackground").gameObject.active = true;
		yield return new WaitForSeconds(_resultsInterval);

		// "None" means nothing was unlocked, and the step and its wait are skipped.
		if (pGlobals.data.newTrackUnlocked != "None")
		{
	        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "UnlockedTrack").SetActiveRecursively(true);
			interfaceAudio.playSound(Resources.Load("Audio/CompleteUnlock_SFX") as AudioClip, false, 1f);
	        Debug.Log("Unlocked a new track!");
			yield return new WaitForSeconds(_resultsInterval);
		}

		if (pGlobals.data.newDifficultyUnlocked != "None")
		{
	        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "UnlockedDifficulty").SetActiveRecursively(true);
			interfaceAudio.playSound(Resources.Load("Audio/CompleteUnlock_SFX") as AudioClip, false, 1f);
	        Debug.Log("Unlocked a new difficulty!");
			yield return new WaitForSeconds(_resultsInterval);
		}
        // The buttons come last, so the player can only leave once every step has run.
        GenericFunctionsScript.FindChild(GameObject.Find("Complete"), "Buttons").SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Hides the finished banner, zooms the camera out and fills each bonus row, then hands over to
	/// ResultsSequence for the timed reveal.
	/// </summary>
	public void Results()
	{
		pGlobals.trackScript.trackManager.camera.GetComponent<CameraScript>().doFinalZoomOut();
		Debug.Log("Results call received");
		finished.SetActiveRecursively(false);
		branding.SetActiveRecursively(true);
		
		Debug.Log("Results were already found:"+results);
		// Only the Results root is activated here. Its window, rows and buttons are switched on
		// step by step by ResultsSequence.
		results.active  = true;
		
        GameObject cashRow = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "CashBonusValue");
        UILabel cashRowLabel = cashRow.GetComponent<UILabel>();
        cashRowLabel.text = "$ "+pGlobals.data.cashBonus;
		
        GameObject destructionRow = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "DestructionBonusValue");
        UILabel destructionRowLabel = destructionRow.GetComponent<UILabel>();
        destructionRowLabel.text = "$ "+pGlobals.data.destructionBonus;
		
        GameObject stuntsRow = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "StuntsBonusValue");
        UILabel stuntsRowLabel = stuntsRow.GetComponent<UILabel>();
        stuntsRowLabel.text = "$ "+pGlobals.data.stuntBonus;
		
        GameObject SubchallengesRow = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "SubchallengeBonusValue");
        UILabel SubchallengesRowLabel = SubchallengesRow.GetComponent<UILabel>();
        SubchallengesRowLabel.text = "$ "+pGlobals.data.subChallengeBonus;
		
        GameObject challengeRow = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ChallengeBonusValue");
        UILabel challengeRowLabel = challengeRow.GetComponent<UILabel>();
        challengeRowLabel.text = "$ "+pGlobals.data.winBonus;

        // The stored total is the sum of all five bonuses, for example 100 + 50 + 25 + 0 + 200 =
        // 375. ResultsSequence shows it as the final figure.
        pGlobals.data.challengeTotal = pGlobals.data.cashBonus+pGlobals.data.destructionBonus+pGlobals.data.stuntBonus+pGlobals.data.subChallengeBonus+pGlobals.data.winBonus;
		
        StartCoroutine(ResultsSequence());
	}


	
    /// <summary>
    /// Reveals the results window in 0.35 s steps and counts the total label up row by row, then
    /// credits the money, saves, and shows the buttons.
    /// </summary>
    IEnumerator ResultsSequence()
    { 
    	Debug.Log("Start of sequence");
    	_resultsInterval = 0.35f;
        
        int tempAmount = 0;

        GameObject challengeTotalValue = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ChallengeTotalValue");
        UILabel challengeTotalValueLabel = challengeTotalValue.GetComponent<UILabel>();
        // The total label starts at "$ 0" so the count-up begins from zero.
        challengeTotalValueLabel.text = "$ "+tempAmount.ToString();
		
        GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ResultsWindow").SetActiveRecursively(true);
        yield return new WaitForSeconds(_resultsInterval);
        GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ResultsInfo").SetActiveRecursively(true);
        yield return new WaitForSeconds(_resultsInterval);
        GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ResultsTotal").SetActiveRecursively(true);
        yield return new WaitForSeconds(_resultsInterval);
        GameObject resultsScoreList = GenericFunctionsScript.FindChild(GameObject.Find("Results"), "ResultsScoreList");
        resultsScoreList.gameObject.active = true;
        
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		
        names.Add("CashRow");
        names.Add("DestructionRow");
        names.Add("StuntsRow");
		
		// The sub-challenge row is listed only when a challenge is being played.
		if(pGlobals.data.challenge != -1)
		{
			names.Add("SubchallengeRow");
		}
		
        names.Add("ChallengeRow");
        
        // Each row adds its bonus to the running total. With cash 100, destruction 50, stunts 25
        // and win 200, the label goes "$ 100", "$ 150", "$ 175", "$ 375", with a quiet sound at
        // 0.3 volume per row.
        foreach (string currentResultObjectName in names)
        {
			
	        GameObject currentResultObject = GenericFunctionsScript.FindChild(GameObject.Find("Results"), currentResultObjectName);
	        currentResultObject.SetActiveRecursively(true);
	        switch (currentResultObjectName)
	        {
				case "CashRow": 
					tempAmount = tempAmount+pGlobals.data.cashBonus; 
				break;
				case "DestructionRow": 
					tempAmount = tempAmount+pGlobals.data.destructionBonus; 
				break;
				case "StuntsRow": 
					tempAmount = tempAmount+pGlobals.data.stuntBonus; 
				break;
				case "SubchallengeRow": 
					tempAmount = tempAmount+pGlobals.data.subChallengeBonus; 
				break;
				case "ChallengeRow":
					tempAmount = tempAmount+pGlobals.data.winBonus; 
				break;
	        }
            challengeTotalValueLabel.text = "$ "+tempAmount;
            interfaceAudio.playSound(Resources.Load("Audio/MenuBuy_SFX") as AudioClip, false, 0.3f);
        	yield return new WaitForSeconds(_resultsInterval);
        }
        
    	Debug.Log("End of sequence");

        // The final label shows the stored challengeTotal from Results.
        challengeTotalValueLabel.text = "$ "+pGlobals.data.challengeTotal;
        GenericFunctionsScript.FindChild(GameObject.Find("Results"), "Cash").SetActiveRecursively(true);
        // Money grows by the same five-bonus sum before the medal check reads it and before
        // UserData.save persists it. Moving the save ahead of this line would leave the earnings
        // out of the saved data.
        pGlobals.globalsText["Money"].i += (pGlobals.data.cashBonus+pGlobals.data.destructionBonus+pGlobals.data.stuntBonus+pGlobals.data.winBonus+pGlobals.data.subChallengeBonus);

        pGlobals.medalManager.updateMedal(MedalsManager.Medal.OBTAIN_MONEY, pGlobals.globalsText["Money"].i);

		UserData.save();
		
        interfaceAudio.playSound(Resources.Load("Audio/MenuBuy_SFX") as AudioClip, false, 1f);
		
        GameObject.Find("CashValue").GetComponent<UILabel>().text = "$"+pGlobals.globalsText["Money"].i.ToString();
		
		// Any earlier scale tween is removed so only one tween drives the label. The new one pops
		// the cash label from 64 down to 32 over 0.3 s.
		if(GameObject.Find("CashValue").GetComponent<TweenScale>())
	 	{
			Destroy(GameObject.Find("CashValue").GetComponent<TweenScale>());
		}
 
		TweenScale ts = GameObject.Find("CashValue").AddComponent<TweenScale>();
		ts.from = new Vector3(64, 64, 64);
		ts.to = new Vector3(32, 32, 32);
		ts.duration = 0.3f;
		ts.method = UITweener.Method.EaseInOut;
		
		yield return new WaitForSeconds(_resultsInterval);
        GenericFunctionsScript.FindChild(GameObject.Find("Results"), "Buttons").SetActiveRecursively(true);
	}	
	
	/// <summary>
	/// The branding is always shown. The shared HUD groups follow the flag, while status, stunts,
	/// wrong-way and nitro are only forced off, never forced on.
	/// </summary>
	public void InterfaceActive(bool anActive)
	{
		interfaceActive = anActive;
		
		branding.SetActiveRecursively(true);
		
		controls.SetActiveRecursively(anActive);
		score.SetActiveRecursively(anActive);
		controls.SetActiveRecursively(anActive);
		spedometer.SetActiveRecursively(anActive);
		pickUps.SetActiveRecursively(anActive);
		stuntComments.SetActiveRecursively(anActive);
		// Sub-challenge widgets only take part in challenge runs.
		if(pGlobals.data.challenge != -1) //currentChallenge is always -1 if it's a normal race
		{
			subChallenges.SetActiveRecursively(anActive);
		}
		
		if(anActive == false)
		{
			status.SetActiveRecursively(anActive);
		}
		if(anActive == false)
		{
			stunts.SetActiveRecursively(anActive);
		}
		if(anActive == false)
		{
			wrongWay.SetActiveRecursively(anActive);
		}
		// Turning the HUD back on restores the wrong-way warning only if wrong_Way last enabled
		// it.
		if(anActive == true && wrongWayToggle == true)
		{
			wrongWay.SetActiveRecursively(anActive);
		}
		if(anActive == false)
		{
			nitro.SetActiveRecursively(false);
		}		
		// The nitro icons are rebuilt from the car's current charges, which reads
		// trackManager.playerCar.
		if(anActive == true)
		{
			UpdateNitros();
		}
		
        // Each mode shows its own pair of groups. Any other mode throws here, after the shared
        // groups above have already been switched.
        switch (pGlobals.data.raceMode)
        {
  			case (int)Data.raceModes.RACE:
				position.SetActiveRecursively(anActive);
				lap.SetActiveRecursively(anActive);
			break;
	
			case (int)Data.raceModes.TIMETRIAL:
				timer.SetActiveRecursively(anActive);
				lap.SetActiveRecursively(anActive);
			break;
		
			case (int)Data.raceModes.CRASHCOURSE:
				time.SetActiveRecursively(anActive);
				stars.SetActiveRecursively(anActive);
			break;
	
			default:
				throw new UnityException("Unknown race mode! See TrackScript::Start");
        }
	}
	
	/// <summary>
	/// Spawns the nitro overlay under parent, then empties the icon matching the current charge
	/// count: with 3 charges, Nitro3.
	/// </summary>
	public void Nitro()
	{
	    GameObject overlayNitro = (GameObject)Instantiate(overlayNitroPrefab, transform.position, transform.rotation);
    	
    	Transform overlayNitroTransform = overlayNitro.GetComponent<Transform>();
    	overlayNitroTransform.parent = parent;

		GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+nitros).GetComponent<UISprite>().spriteName = "NitroEmpty";
		// The added tween fades the used icon to transparent white over 5.1 s, then calls
		// UpdateNitros on interfaceRoot to rebuild the row.
		TweenColor nitroTC = GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+nitros).AddComponent<TweenColor>();
		nitroTC.to = new Color(1, 1, 1, 0);
		nitroTC.callWhenFinished = "UpdateNitros";
		nitroTC.eventReceiver = interfaceRoot;
		
		nitroTC.duration = 5.1f;

	}
	
	public void UpdateNitros()
	{		
		// Reads the car's charge count and reactivates the nitro root before working on its
		// children.
		nitros = pGlobals.trackScript.trackManager.playerCar.nitroCharges;
		nitro.gameObject.active = true;
		
		// All six icons are reset first: leftover fade tweens are removed and each icon is set
		// back to full and opaque, undoing what Nitro() changed.
		for(int i = 1; i <= 6; i++)
		{
			if(GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).GetComponent<TweenColor>())
		 	{
				Destroy(GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).GetComponent<TweenColor>());
			}
			GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).GetComponent<UISprite>().spriteName = "NitroFull";
			GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		}
		
		// With no charges the whole group is hidden. Otherwise icons 1 to n are shown and the rest
		// hidden, so 2 charges show Nitro1 and Nitro2 and hide Nitro3 to Nitro6.
		if(nitros == 0)
		{
			nitro.SetActiveRecursively(false);
		}
		if(nitros > 0)
		{
			for(int i = 1; i <= nitros; i++)
			{
				GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).gameObject.active = true;
			}
			for(int i = nitros+1; i <= 6; i++)
			{
				GenericFunctionsScript.FindChild(GameObject.Find("Nitro"), "Nitro"+i).gameObject.active = false;
			}
		}
	}

	/// <summary>
	/// Spawns a cash pop-up under the stunts group at scale 24 showing the given text, for example
	/// "+ $ 150".
	/// </summary>
	public void StuntCash(string amount)
	{
		UILabel cashInstance;
	    GameObject cashObject = (GameObject)Instantiate(cashPrefab);
	    Transform cashTransform = cashObject.GetComponent<Transform>();
    	cashTransform.parent = stunts.transform;
    	
    	cashInstance = cashObject.GetComponent<UILabel>(); 
    	
    	cashInstance.transform.localScale = new Vector3(24f, 24f, 1);
    	cashInstance.text = amount;
	}
	
	/// <summary>
	/// The stunt name picks a row (drift at y 32, jump at 0, speed at -32), colours and a target
	/// scale: Easy 0.75, Medium 1.0, Hard 1.25. Only Hard gets an opaque black shadow; otherwise
	/// the shadow stays transparent.
	/// </summary>
	public void StuntComment(string name)
	{
		Vector3 toSizeHeader = new Vector3(1.00f,1.00f,1.00f);
		Vector3 fromSizeHeader = new Vector3(0.75f,0.75f,0.75f);
		Vector3 toSizeHeaderStroke = new Vector3(1.00f,1.00f,1.00f);
		Vector3 fromSizeHeaderStroke = new Vector3(1.25f,1.25f,1.25f);
		
		Vector3 position = new Vector3(0, 0, 1f);
		
		Color colorHeader = UnityEngine.Color.white;
		Color colorHeaderStroke = UnityEngine.Color.white;
		Color colorHeaderShadow = new Color(0f, 0f, 0f, 0f);

        Color _yellow = new Color(1f, 0.8235294f, 0.32941177f, 1f);
        Color _orange = new Color(0.9372549f, 0.5254902f, 0.07058824f, 1f);

        Color _red = new Color(0.8509804f, 0.101960786f, 0.101960786f, 1f);
        Color _blue = new Color(0.21176471f, 0.5686275f, 0.87058824f, 1f);
        Color _grey = new Color(0.42352942f, 0.43529412f, 0.4509804f, 1f);
        Color _lightGrey = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
        
        string stuntTag = string.Empty;
        
        switch (name)
        {
//	Drift Stunts
			case "DriftEasy":
				colorHeader = _lightGrey;
				colorHeaderStroke = _grey;
				toSizeHeader = fromSizeHeader;
				position = new Vector3(0, 32f, 1f);
				stuntTag = "DriftStunt";
				break;
			case "DriftMedium":
				colorHeader = _grey;
				colorHeaderStroke = UnityEngine.Color.white;
				toSizeHeader = toSizeHeaderStroke;
				position = new Vector3(0, 32f, 1f);
				stuntTag = "DriftStunt";
				break;
			case "DriftHard":
				colorHeader = UnityEngine.Color.white;
				colorHeaderStroke = _grey;
				colorHeaderShadow = new Color(0, 0, 0, 1f);
				position = new Vector3(0, 32f, 1f);
				toSizeHeader = fromSizeHeaderStroke;
				stuntTag = "DriftStunt";
				break;

//	Jump Stunts
			case "JumpEasy":
				colorHeader = _yellow;
				colorHeaderStroke = _blue;
				toSizeHeader = fromSizeHeader;
				position = new Vector3(0, 0f, 1f);
				stuntTag = "JumpStunt";
				break;
			case "JumpMedium":
				colorHeader = _blue;
				colorHeaderStroke = UnityEngine.Color.white;
				toSizeHeader = toSizeHeaderStroke;
				position = new Vector3(0, 0f, 1f);
				stuntTag = "JumpStunt";
				break;
			case "JumpHard":
				colorHeader = UnityEngine.Color.white;
				colorHeaderStroke = _blue;
				colorHeaderShadow = new Color(0, 0, 0, 1f);
				position = new Vector3(0, 0f, 1f);
				toSizeHeader = fromSizeHeaderStroke;
				stuntTag = "JumpStunt";
				break;

//	Speed Stunts
			case "SpeedEasy":
				colorHeader = _orange;
				colorHeaderStroke = _red;
				toSizeHeader = fromSizeHeader;
				position = new Vector3(0, -32f, 1f);
				stuntTag = "SpeedStunt";
				break;
			case "SpeedMedium":
				colorHeader = _red;
				colorHeaderStroke = UnityEngine.Color.white;
				toSizeHeader = toSizeHeaderStroke;
				position = new Vector3(0, -32f, 1f);
				stuntTag = "SpeedStunt";
				break;
			case "SpeedHard":
				colorHeader = UnityEngine.Color.white;
				colorHeaderStroke = _red;
				colorHeaderShadow = new Color(0, 0, 0, 1f);
				toSizeHeader = fromSizeHeaderStroke;
				position = new Vector3(0, -32f, 1f);
				stuntTag = "SpeedStunt";
				break;
        }
        
        //	Find and destroy previous stunt display
        GameObject _previousStuntObject = GameObject.FindGameObjectWithTag(stuntTag); 
        if(_previousStuntObject != null)
        {
            Destroy(_previousStuntObject);
		}
        //	Instantiate new stunt display
	    GameObject _stuntComment = (GameObject)Instantiate(stuntCommentPrefab, transform.position, transform.rotation);
	    _stuntComment.tag = stuntTag;
    	
    	Transform _stuntCommentTransform = _stuntComment.GetComponent<Transform>();
    	_stuntCommentTransform.parent = stuntComments.transform;
    	// The scale is reset to 1 after reparenting, so the parent's scale does not carry into the
    	// new comment.
    	_stuntComment.transform.localScale = new Vector3(1,1,1);
    	
    	//	Set position and target size
    	_stuntComment.transform.localPosition = position;
    	TweenScale _stuntCommentTween = _stuntComment.GetComponent<TweenScale>();
		// Only the tween's end scale is set; its start scale comes from the prefab.
		_stuntCommentTween.to = toSizeHeader;
		
		//	Set language key, color and depth of Header  
    	UILocalize _header = _stuntComment.transform.Find("StuntCommentHeader").GetComponent<UILocalize>();
		// The key follows the name, for example "StuntCommentDriftHardText". The depths 3, 2 and 1
		// stack the header over its stroke and the stroke over the shadow.
		_header.key = "StuntComment"+name+"Text";
		UILabel _headerLabel = _stuntComment.transform.Find("StuntCommentHeader").GetComponent<UILabel>();
		_headerLabel.color = colorHeader;
		_headerLabel.depth = 3;

		//	Set language key, color and depth of HeaderStroke  
    	UILocalize _headerStroke = _stuntComment.transform.Find("StuntCommentHeaderStroke").GetComponent<UILocalize>();
		_headerStroke.key = "StuntComment"+name+"Text";
		UILabel _headerStrokeLabel = _stuntComment.transform.Find("StuntCommentHeaderStroke").GetComponent<UILabel>();
		_headerStrokeLabel.color = colorHeaderStroke;
		_headerStrokeLabel.depth = 2;

		//	Set language key, color and depth of HeaderShadow  
    	UILocalize _headerShadow = _stuntComment.transform.Find("StuntCommentHeaderShadow").GetComponent<UILocalize>();
		_headerShadow.key = "StuntComment"+name+"Text";
		UILabel _headerShadowLabel = _stuntComment.transform.Find("StuntCommentHeaderShadow").GetComponent<UILabel>();
		_headerShadowLabel.color = colorHeaderShadow;
		_headerShadowLabel.depth = 1;
	}
	
	public void pauseGame()
	{
		// The HUD is hidden first so the pause panel appears alone. unPauseGame reverses the order
		// and plays its sound at 0.6 volume.
		InterfaceActive(false);
		pause.SetActiveRecursively(true);
	}
	
	public void unPauseGame()
	{
		pause.SetActiveRecursively(false);
		InterfaceActive(true);
        pGlobals.trackScript.trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/UnPause_SFX") as AudioClip, false, 0.6f);
	}
	
	public void PickUp(string name)
	{
        // Removes every object tagged PanelDynamic before the new pickup panel is spawned.
        GameObject[] allPanels = GameObject.FindGameObjectsWithTag("PanelDynamic");
        foreach (GameObject panelObject in allPanels)
        {
            Destroy(panelObject);
        }

		Color _textColor = new Color(1f, 1f, 1f, 1f);
		Color _strokeColor = new Color(1f, 1f, 1f, 1f);
		
		Color _green = new Color(0.3647059f, 0.7921569f, 0.36862746f, 1f);
		Color _blue = new Color(0.12156863f, 0.54509807f, 0.7411765f, 1f);
		Color _yellow = new Color(1f, 0.8235294f, 0.32941177f, 1f);
		Color _red = new Color(0.7372549f, 0.10980392f, 0.10980392f, 1f);
		Color _orange = new Color(0.9372549f, 0.5254902f, 0.07058824f, 1f);
    	Color _pink = new Color(1f, 0.33333334f, 0.8352941f, 1f);
    	Color _purple = new Color(0.69411767f, 0.13725491f, 0.6745098f, 1f);

    	// The name picks the text and stroke colours. An unlisted name keeps white for both.
    	switch (name)
        {
			case "CashSmall": 
				_textColor = _green;
				_strokeColor = UnityEngine.Color.white;
			break;
			case "CashBig": 
				_textColor = _yellow;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "Nitro": 
				_textColor = _blue;
				_strokeColor = UnityEngine.Color.white;
			break;
			case "Repair": 
				_textColor = _green;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "Invincible": 
				_textColor = _yellow;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "Firework": 
				_textColor = _red;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "BigFirework": 
				_textColor = _pink;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "HiddenPackage": 
				_textColor = _red;
				_strokeColor = UnityEngine.Color.black;
			break;

			case "Ghost": 
				_textColor = _orange;
				_strokeColor = UnityEngine.Color.white;
			break;

			case "Takedown": 
				_textColor = _purple;
				_strokeColor = UnityEngine.Color.white;
			break;
		}

	    GameObject pickUpObject = (GameObject)Instantiate(pickUpPrefab, transform.position, transform.rotation);
    	
    	Transform pickUpTransform = pickUpObject.GetComponent<Transform>();
    	pickUpTransform.parent = pickUps.transform;
    	pickUpObject.transform.localScale = new Vector3(1,1,1);

		UILocalize _header = pickUpObject.transform.Find("PickUpHeader").GetComponent<UILocalize>();
		// The keys and the sound path follow the name: "Nitro" gives "PickUpNitroHeaderText",
		// "PickUpNitroDescriptionText" and "Audio/PickUpNitro_SFX".
		_header.key = "PickUp"+name+"HeaderText";
		UILabel _headerLabel = pickUpObject.transform.Find("PickUpHeader").GetComponent<UILabel>();
		_headerLabel.color = _textColor;
		_headerLabel.depth = 1;

		UILocalize _headerStroke = pickUpObject.transform.Find("PickUpHeaderStroke").GetComponent<UILocalize>();
		_headerStroke.key = "PickUp"+name+"HeaderText";
		UILabel _headerStrokeLabel = pickUpObject.transform.Find("PickUpHeaderStroke").GetComponent<UILabel>();
		_headerStrokeLabel.color = _strokeColor;

		UILocalize _description = pickUpObject.transform.Find("PickUpDescription").GetComponent<UILocalize>();
		_description.key = "PickUp"+name+"DescriptionText";

        interfaceAudio.playSound(Resources.Load("Audio/PickUp"+name+"_SFX") as AudioClip, false, 1f);

        // A nitro pickup changes the charge count, so the icons are rebuilt.
        if(name == "Nitro")
        {
			UpdateNitros();
        }
	}
	
	public void Lap()
	{
	    // Lap and FinalLap both place their banner under the status group, 30 units above its
	    // centre.
	    GameObject _lapObject = (GameObject)Instantiate(lapPrefab, transform.position, transform.rotation);
	    _lapObject.transform.parent = status.transform; 
		_lapObject.transform.localPosition = new Vector3(0f, 30f, 0f);
	}

	public void FinalLap()
	{
	    GameObject _finalLapObject = (GameObject)Instantiate(finalLapPrefab, transform.position, transform.rotation);
    	_finalLapObject.transform.parent = status.transform; 
		_finalLapObject.transform.localPosition = new Vector3(0f, 30f, 0f);
	}

	public void bonus_Drift_Begin()
	{
		// The stunts root is switched on first, because InterfaceActive(false) may have hidden it.
		stunts.gameObject.active = true;
		stuntDrift.SetActiveRecursively(true);
	}
	
	public void bonus_Drift_Update(int aScore)
	{
		// Reactivating on every update brings the panel back if it was hidden mid-drift.
		stuntDrift.SetActiveRecursively(true);
		stuntDriftValue.text = "+ $ "+aScore;
	}
	
	public void bonus_Drift_End(int aFinalScore)
	{
		stuntDrift.SetActiveRecursively(false);
		
		StuntCash("+ $ "+aFinalScore);
		
		//	Set feedback
		StuntSound(aFinalScore);
		
		// Tiers: below 100 is Easy, 100 to 199 Medium, 200 and up Hard. A final score of 150 gives
		// "DriftMedium"; StuntSound uses the same limits.
		string _temp = "Hard";
		if(aFinalScore < 100)
		{
			 _temp = "Easy";
		}
		if(aFinalScore >= 100 && aFinalScore < 200)
		{
			 _temp = "Medium";
		}
		StuntComment("Drift"+_temp);
	}

	public void bonus_Speed_Begin(){
		stunts.gameObject.active = true;
		stuntSpeed.SetActiveRecursively(true);
	}
	
	public void bonus_Speed_Update(int aScore){
		stuntSpeed.SetActiveRecursively(true);
		stuntSpeed.transform.Find("StuntSpeedValue").GetComponent<UILabel>().text = "+ $ "+aScore;
	}
	
	public void bonus_Speed_End(int aFinalScore)
	{
		stuntSpeed.SetActiveRecursively(false);
		
		//	Set feedback
		StuntSound(aFinalScore);
		
		StuntCash("+ $ "+aFinalScore);
		
		// Same tiers as the drift end, here producing "SpeedEasy", "SpeedMedium" or "SpeedHard".
		string _temp = "Hard";
		if(aFinalScore < 100)
		{
			 _temp = "Easy";
		}
		if(aFinalScore >= 100 && aFinalScore < 200)
		{
			 _temp = "Medium";
		}
		StuntComment("Speed"+_temp);
	}

	public void bonus_Air_Begin(){
		stunts.gameObject.active = true;
		stuntAirtime.SetActiveRecursively(true);
	}
	
	public void bonus_Air_Update(int aScore){
		stuntAirtime.SetActiveRecursively(true);
		stuntAirtime.transform.Find("StuntAirtimeValue").GetComponent<UILabel>().text = "+ $ "+aScore;
	}
	
	public void bonus_Air_End(int aFinalScore)
	{
		stuntAirtime.SetActiveRecursively(false);
		
		//	Set feedback
		StuntSound(aFinalScore);
		
		StuntCash("+ $ "+aFinalScore);
		
		// Air stunts use the same tiers but map to the "Jump" comment names.
		string _temp = "Hard";
		if(aFinalScore < 100)
		{
			 _temp = "Easy";
		}
		if(aFinalScore >= 100 && aFinalScore < 200)
		{
			 _temp = "Medium";
		}
		StuntComment("Jump"+_temp);
	}

	public void wrong_Way(bool anEnabled)
	{
		Debug.Log("Wrong way: "+anEnabled);
		// The flag is stored as well as applied, so InterfaceActive(true) can restore the warning.
		wrongWayToggle = anEnabled;
		wrongWay.SetActiveRecursively(anEnabled);
	}
	
	//update subchallenges when one is completed
	public void SubChallengeCompleted()
	{
		subChallengesScript.UpdateSubChallenges();
	    Debug.Log("A sub challenge was completed!");
	}
    
	/// <summary>
	/// The arguments are not used; every sub-challenge is refreshed through UpdateSubChallenges.
	/// </summary>
	public void SubChallengeUpdated(string aChallenge, string aProgress)
	{
		subChallengesScript.UpdateSubChallenges();
	    Debug.Log("A sub challenge was updpated!");
	}
	
	private void StuntSound(int score)
	{
		// Maps the score to the sound size: below 100 Small, 100 to 199 Medium, otherwise Big, so
		// 150 loads "Audio/StuntBonusMedium_SFX".
		string _temp = "Big";
		if(score < 100)
		{
			 _temp = "Small";
		}
		if(score >= 100 && score < 200)
		{
			 _temp = "Medium";
		}
        interfaceAudio.playSound(Resources.Load("Audio/StuntBonus"+_temp+"_SFX") as AudioClip, false, 1f);
	}
	
	/// <summary>
	/// Turns the visible countdown red: TimerCurrent in time trial, TimeCurrent in crash course.
	/// Race mode is unaffected, and the null checks skip labels that Find cannot see because they
	/// are inactive.
	/// </summary>
	public void TimeAlmostUp(){
		if(pGlobals.data.raceMode == (int)Data.raceModes.TIMETRIAL)
		{
			GameObject go = GameObject.Find("TimerCurrent");
			
			if(go != null)
			{
				go.GetComponent<UILabel>().color = Color.red;
			}
		}
		if(pGlobals.data.raceMode == (int)Data.raceModes.CRASHCOURSE)
		{
			GameObject go = GameObject.Find("TimeCurrent");
			
			if(go != null)
			{
				go.GetComponent<UILabel>().color = Color.red;
			}
		}
	}
}
