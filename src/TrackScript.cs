using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives one race as a state machine over pFlowState, stepped once per frame in Update, from the
/// intro camera through the countdown to the finish.
/// </summary>
public class TrackScript : MonoBehaviour
{
	public bool acceptUserInput = true;
	
	public PhysicMaterial trackPhysicMaterial;
	
	public TrackManager trackManager;
	
	public InterfaceScript interfaceScript;
	
	public Skidmarks skidMarks = null;
	
	public Camera DummyEffectCam;
	
	public GameObject track;
	
	public GameObject interfaceRoot;
	
	/// <summary>
	/// The order of these values matters: isRaceFinished compares pFlow against IN_RACE, so
	/// RACE_FINISHED and CAM_REVERSED must stay after it.
	/// </summary>
	private enum pFlowState
	{
		INTRO_CAMERA = 1,
		WAIT_SHOW_CHALLENGE,
		WAIT_SHOW_READY,
		WAIT_SHOW_SET,
		WAIT_SHOW_GO,
		WAIT_REMOVE_GO,
		IN_RACE,
		RACE_FINISHED,
		CAM_REVERSED
	};
	
	private Globals pGlobals;
	
	private float pTimeCounter;
	
	private int pFlow = (int)pFlowState.INTRO_CAMERA;
	
	/// <summary>
	/// Starts above any whole second below 10, so the first second under the time-up threshold
	/// always triggers the warning.
	/// </summary>
	private int pTimeUpSeconds = 11;
	
	/// <summary>
	/// -2 means no countdown dummy exists and every light update is ignored; -1 means a dummy was
	/// found but no light prefab has been spawned yet.
	/// </summary>
	private int pCountDownLightsStatus = -2;
	
	/// <summary>
	/// Holds the time scale from before pausing so unPauseGame can restore it rather than forcing
	/// 1.
	/// </summary>
	private float pTimeScale = 1f;
	
	private Dictionary<string, DicEntry> pTrack;
	
	private Dictionary<string, DicEntry> pTrackSettings;
	
	private void Awake()
	{
		//Get access to the globals script
		pGlobals = Globals.getInstance();
		pGlobals.trackScript = this;
		
		//Find the Interface script (located in the menu canvas)
		GameObject iInterface = GameObject.Find("Interface");
		interfaceScript = iInterface.GetComponent<InterfaceScript>();
		
		pGlobals.data.newTrackUnlocked = "None";
		pGlobals.data.newDifficultyUnlocked = "None";
		
		
		// Only free play (challenge -1) clears the "NEW" tag; the loop breaks right after Remove
		// because changing the list while enumerating it would throw.
		if(pGlobals.data.challenge == -1)
		{
			//Remove the "NEW" tag from the track (if it had one)
			foreach(DicEntry iLabel in pGlobals.globalsText["NewTracks"].l)
			{
				if(iLabel.s == "Track" + pGlobals.data.currentTrackNumber)
				{
					pGlobals.globalsText["NewTracks"].l.Remove(iLabel);
					break;
				}
			}
		}
		
		// The shared bundle is loaded once and reused across retries, since the field survives
		// scene reloads.
		if(pGlobals.sharedAssetBundle == null)
		{
			pGlobals.sharedAssetBundle = pGlobals.data.stringToBundle["Shared"].assetBundle;
		}
		
		/**
		 * Track 
		 * */
		track = Instantiate(pGlobals.data.stringToBundle["Track" + pGlobals.data.internalTrackNumber].assetBundle.mainAsset) as GameObject;
		track.name = "BaseTrack" + pGlobals.data.internalTrackNumber;
		
		/**
		 * Player 
		 * */
		string iModel = pGlobals.sharedText["Car"].d[pGlobals.data.playerCar].d["Model"].s;
		GameObject iCarPrefab = Instantiate(pGlobals.data.stringToBundle[iModel].assetBundle.Load(iModel + "_Prefab")) as GameObject;
		iCarPrefab.name = pGlobals.data.playerCar + "_Player";
		
		//PLace the CarCubeMap only on faster devices
		if(pGlobals.globalsText["HighDetails"].b)
			iCarPrefab.AddComponent<CarCubeMap>();
		
		//Construct a string for the skin textures, eg; Mini_Skin1_Texture
		string iTexName = iModel + "Skin" + pGlobals.globalsText["CarSkin"].i + "_Texture";
		
		//Attempt to acquire the asset
		Texture iTex = pGlobals.data.stringToBundle[iModel].assetBundle.Load(iTexName) as Texture;
		
		//Set the skin texture on the material
		iCarPrefab.renderer.material.SetTexture("_Diffuse",iTex);
		
		
		/**
		 * AIS 
		 * */
		switch(pGlobals.data.raceMode)
		{
			case (int)Data.raceModes.RACE: //Race mode
				setupAIs();
				break;
				
			case (int)Data.raceModes.TIMETRIAL: //TimeTrial mode
				// Both timed modes start with the full allowance, and Update's time-up warning
				// reads timeLeft.
				pGlobals.data.timeLeft = pGlobals.data.time;
				
				break;
				
			case (int)Data.raceModes.CRASHCOURSE: //Crash course
				pGlobals.data.timeLeft = pGlobals.data.time;
				pGlobals.data.collectedStars = 0;
				
				break;
				
			default: //Invalid state
				// Any mode other than 1, 2 or 3 aborts the track load here, before the track
				// dictionaries are read.
				throw new UnityException("Unknown race mode! See TrackScript::Start");
		}
		
		/**
		 * Set default values for bonusses
		 * */
		pGlobals.data.cashBonus = 0;
		pGlobals.data.destructionBonus = 0;
		pGlobals.data.stuntBonus = 0;
		pGlobals.data.winBonus = 0;
		pGlobals.data.subChallengeBonus = 0;
		
		
		Color iAL = new Color();
		
		//Initialize references to dictionaries
		pTrack = pGlobals.sharedText["Track"].d["Track" + pGlobals.data.currentTrackNumber
			+ pGlobals.data.difficulty].d;
		pTrackSettings = pGlobals.sharedText["TrackSettings"].d["Track" + pGlobals.data.currentTrackNumber
			+ pGlobals.data.trackSetting].d;
		
		//Set ambient light
		iAL.r = pTrackSettings["AL"].l[0].f;
		iAL.g = pTrackSettings["AL"].l[1].f;
		iAL.b = pTrackSettings["AL"].l[2].f;
		RenderSettings.ambientLight = iAL;
		
		//Fog initialization
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogColor = new Color(pTrackSettings["FC"].l[0].f, pTrackSettings["FC"].l[1].f, pTrackSettings["FC"].l[2].f);
		RenderSettings.fogStartDistance = pTrackSettings["FSD"].f;
		RenderSettings.fogEndDistance = pTrackSettings["FED"].f;
		RenderSettings.fogDensity = pTrackSettings["FD"].f;
		
		//Find the countdown light dummy, if it's in the scene, check the flag to let it 
		//start updating its status later
		Transform iDummy = track.transform.FindChild("Track" + pGlobals.data.internalTrackNumber).
						FindChild("CountdownLights_Dummy");
		// Setting -1 first lets the following call pass the -2 guard and spawn the "off" light
		// prefab.
		if(iDummy != null)
		{
			pCountDownLightsStatus = -1;
			updateCountDownLightStatus(0);
		}
	
		pGlobals.trackPhysicMaterial = trackPhysicMaterial;
		
		pGlobals.inputManager = new InputManager();
		trackManager = new TrackManager();
		trackManager.initialize();
		
		pTimeCounter = 1.5f;
		pFlow = (int)pFlowState.INTRO_CAMERA;
		
		pGlobals.data.raceInProgress = false;
		acceptUserInput = true;
		pGlobals.data.trackContinueOverride = false;
		
	    // Ambient sound is skipped only on a retry of a free-play time trial or crash course,
	    // since those also skip the intro in Update.
	    if(pGlobals.data.retried == false || pGlobals.data.challenge != -1 || pGlobals.data.raceMode == (int)Data.raceModes.RACE)
		{
			trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/Ambient_SFX") as AudioClip, true, 0.8f);
		}
	}
	
	private void Update()
	{
		switch(pFlow)
		{
			/**
			 * Intro
			 * */
			case(int)pFlowState.INTRO_CAMERA:
				// Pickups are refreshed during the intro and challenge display, while
				// trackManager.Update runs only once raceInProgress is set.
				trackManager.updatePickUpsExplicit();
				//Skip the intro cut scene by using the space bar, when the player used the retry button, 
				//or when no challenge is transpiring outside of race mode
				if(Input.GetKeyUp(KeyCode.Space) || pGlobals.data.retried || 
					(pGlobals.data.challenge == -1 && pGlobals.data.raceMode != (int)Data.raceModes.RACE))
				{
					//Don' play sound when the retry button has skipped the intro
					if(Input.GetKeyUp(KeyCode.Space))
						trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/MenuSelect_SFX") as AudioClip, false, 1.0f);
					
					// Passing whether space was pressed picks a short or long challenge display;
					// on a retry or free-play skip the challenge screen stays up longer.
					skipIntroCamera(Input.GetKeyUp(KeyCode.Space));
				}
				break;
			
			/**
			 * Challenge Display
			 * */
			case(int)pFlowState.WAIT_SHOW_CHALLENGE:
				trackManager.updatePickUpsExplicit();
				if(pTimeCounter < 0)
				{
					interfaceScript.StatusUpdate("Challenge");
					pFlow = (int)pFlowState.WAIT_SHOW_READY;
					pTimeCounter = 3.5f;
				}
				else
				{
					pTimeCounter -= Time.deltaTime;
				}
				break;
			
			/**
			 * 'Ready' start countdown
			 * */
			case(int)pFlowState.WAIT_SHOW_READY:
			
				if(pTimeCounter < 0)
				{
					interfaceScript.StatusUpdate("Ready");
					// Status 2 is shown when READY is announced, and the state jumps straight to
					// WAIT_SHOW_GO, so WAIT_SHOW_SET is never entered.
					updateCountDownLightStatus(2);
					pFlow = (int)pFlowState.WAIT_SHOW_GO;
					pTimeCounter = 1.5f;
				}
				else
				{
					// Status 1 shows only while at least 0.75 s of the 3.5 s wait remains;
					// repeated calls with the same status return early.
					if(0.75f <= pTimeCounter)
					{
						updateCountDownLightStatus(1);
					}
					
					pTimeCounter -= Time.deltaTime;
				}
				
				break;
				
			/**
			 * 'GO!' start countdown
			 * */
			case(int)pFlowState.WAIT_SHOW_GO:
			
				if(pTimeCounter < 0)
				{
					interfaceScript.StatusUpdate("Go");
					updateCountDownLightStatus(4);
					// Setting raceInProgress here starts trackManager updates and reading input in
					// the block below the switch.
					pGlobals.data.raceInProgress = true;
					pFlow = (int)pFlowState.WAIT_REMOVE_GO;
					pTimeCounter = 2.0f;
					
					switch(pGlobals.data.raceMode)
					{
						case (int)Data.raceModes.RACE:
							trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/Race_Music") as AudioClip, true, 
								pGlobals.sharedText["Misc"].d["MusicVolume"].f);
							break;
						case (int)Data.raceModes.TIMETRIAL:
							trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/TimeTrial_Music") as AudioClip, true, 
								pGlobals.sharedText["Misc"].d["MusicVolume"].f);
							break;
						case (int)Data.raceModes.CRASHCOURSE:
							trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/CrashCourse_Music") as AudioClip, true, 
								pGlobals.sharedText["Misc"].d["MusicVolume"].f);
							break;	
					}
				}
				else
				{
					pTimeCounter -= Time.deltaTime;
					
					if(pTimeCounter < 0.75f)
					{
						updateCountDownLightStatus(3);
					}
				}
				break;
				
			/**
			 * WAIT_REMOVE_GO
			 * */
			case(int)pFlowState.WAIT_REMOVE_GO:
				if(pTimeCounter < 0)
				{
					
					interfaceScript.StatusUpdate("Clear");
					pFlow = (int)pFlowState.IN_RACE;
				}
				else
				{
					pTimeCounter -= Time.deltaTime;
				}
				break;
				
			/**
			 * In Race
			 * */
			case(int)pFlowState.IN_RACE:
			
				if(pGlobals.cheats)
				{
					if(Input.GetKeyDown ("j"))
					{
						Debug.Log("You've cheated: Instantly win race!");
						raceFinished(true);
					}
					if(Input.GetKeyDown ("k"))
					{
						Debug.Log("You've cheated: Instantly lose race!");
						raceFinished(false);
					}
				}
				break;
				
			/**
			 * RACE_FINISHED
			 * */
			case(int)pFlowState.RACE_FINISHED:
				if(pTimeCounter < 0)
				{
					
					trackManager.camera.GetComponent<CameraScript>().reverseCarCamera = true;
					pFlow = (int)pFlowState.CAM_REVERSED;
				}
				else
				{
					pTimeCounter -= Time.deltaTime;
				}
				break;
			
			/**
			 * CAM_REVERSED
			 * */
			case(int)pFlowState.CAM_REVERSED:
				break;
		}
		
		// Pausing stops trackManager but keeps keys updating, so pause and menu input still works.
		if(pGlobals.data.raceInProgress)
		{
			if(trackManager != null && !pGlobals.pause)
				trackManager.Update();
			
			if(pGlobals.inputManager != null && acceptUserInput)
				pGlobals.inputManager.updateKeys();
		}		
		
		
		// Fires once per whole second below 10, e.g. timeLeft 9.7 then 8.9 gives warnings at 9 and
		// 8; race mode is excluded by the switch.
		if(pGlobals.data.timeLeft < 10)
		{
			int iSeconds = (int)pGlobals.data.timeLeft;
			if(iSeconds != pTimeUpSeconds)
			{
				pTimeUpSeconds = iSeconds;
				switch(pGlobals.data.raceMode)
				{
					case (int)Data.raceModes.TIMETRIAL: 
					case (int)Data.raceModes.CRASHCOURSE: 
						trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/DamageWarning_SFX") as AudioClip, false, 1.0f);
						interfaceScript.TimeAlmostUp();
						break;
				};
			}
		}
		
		
		if(Input.GetKeyDown("m"))
			MenuScript.toggleAudio();
		
		if (Input.GetKeyUp("f"))
			GenericFunctionsScript.ToggleFullScreen();
	}

    public void raceFinished(bool aSuccess)
	{
		//Stop race/time trial music
		switch(pGlobals.data.raceMode)
		{
			case (int)Data.raceModes.RACE:
				pGlobals.data.interfaceAudio.stopSound("Race_Music");
				break;
			case (int)Data.raceModes.TIMETRIAL:
				pGlobals.data.interfaceAudio.stopSound("TimeTrial_Music");
				break;
			case (int)Data.raceModes.CRASHCOURSE:
				pGlobals.data.interfaceAudio.stopSound("CrashCourse_Music");
				break;
		}
		
		if(aSuccess)
		{
			// A challenge win pays the challenge's CompletionMoney instead of the track's mode
			// prize, and unlocks are checked only for free-play crash courses.
			if(pGlobals.data.challenge != -1)
			{
				pGlobals.data.winBonus = pGlobals.sharedText["Challenges"].d["Challenge" + pGlobals.data.challenge].d["CompletionMoney"].i;
				//Update the 'Last Completed Challenge Status' so we know what to show on the menu
				pGlobals.globalsText["LastPlayedChallengeSuccess"].b = true;
			}
			else
			{
				switch(pGlobals.data.raceMode)
				{
					case (int)Data.raceModes.RACE:
						pGlobals.data.winBonus = pTrack["RaceWinMoney"].i;
						break;
					case (int)Data.raceModes.TIMETRIAL:
						pGlobals.data.winBonus = pTrack["TimeWinMoney"].i;
						break;
					case (int)Data.raceModes.CRASHCOURSE:
						pGlobals.data.winBonus = pTrack["CrashWinMoney"].i;
						updateUnlockTracks();
						break;
				}
			}
			
			//Update status to show cash and gold stars on interface
			interfaceScript.InterfaceActive(false);
			interfaceScript.StatusUpdate("Finished");
			
			//Save progress
			UserData.save();
		}
		else
		{
			//Update status to show that the races couldn't be won
			interfaceScript.StatusUpdate("GameOver");
		}
		
		// After a 1 s delay the state machine reverses the car camera.
		pTimeCounter = 1.0f;
		pFlow = (int)pFlowState.RACE_FINISHED;
		
		// Blocks further input polling once the outcome is decided.
		acceptUserInput = false;
	}
	
	/*Used by the tracks to see if the race has been finished*/
	public bool isRaceFinished()
	{
		return pFlow > (int)pFlowState.IN_RACE;
	}
	
	/*Used to skip the intro camera animation*/
	public void skipIntroCamera(bool aShortWait)
	{
		trackManager.camera.GetComponent<GlobalAudio>().stopSound("Ambient_SFX");
		// Unpausing first keeps Time.timeScale from staying 0 if the skip came from the pause
		// menu.
		trackManager.unPauseGame(); //in case we've arrived from the pause menu
		// Skipping outside the intro only stops the ambient sound and unpauses.
		if(pFlow == (int)pFlowState.INTRO_CAMERA)
		{
			//Do not remove the 'Challenge' screen if user did not skip the cinemativ with the space key
			pTimeCounter = aShortWait ? 2.0f : 4.0f;
			pFlow = (int)pFlowState.WAIT_SHOW_CHALLENGE;
			trackManager.camera.GetComponent<CameraScript>().doCarCamera();
			trackManager.updatePickUpsExplicit();
			interfaceScript.OnButton(GameObject.Find("SkipButton"));
		}
	}
	
	#region MENU SHIZZLE STUFF
	public void pauseGame()
	{
		// Saving the scale before zeroing it is required, otherwise unPauseGame would restore 0.
		pTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		trackManager.pauseGame();
		interfaceScript.pauseGame();
		AudioSource iSound = null;
		switch(pGlobals.data.raceMode)
		{
			case (int)Data.raceModes.RACE:
				iSound = pGlobals.data.interfaceAudio.getSound("Race_Music");
				break;
			case (int)Data.raceModes.TIMETRIAL:
				iSound = pGlobals.data.interfaceAudio.getSound("TimeTrial_Music");
				break;
			case (int)Data.raceModes.CRASHCOURSE:
				iSound = pGlobals.data.interfaceAudio.getSound("CrashCourse_Music");
				break;
		}
		// Assumes the music for the current mode is playing; getSound returning null for the mode
		// would fail here.
		iSound.volume = pGlobals.sharedText["Misc"].d["MusicPauseVolume"].f;
		pGlobals.pause = true;
	}
	
	public void unPauseGame()
	{
		Time.timeScale = pTimeScale;
		trackManager.unPauseGame();
		interfaceScript.unPauseGame();
		
		AudioSource iSound = null;
		switch(pGlobals.data.raceMode)
		{
			case (int)Data.raceModes.RACE:
				iSound = pGlobals.data.interfaceAudio.getSound("Race_Music");
				break;
			case (int)Data.raceModes.TIMETRIAL:
				iSound = pGlobals.data.interfaceAudio.getSound("TimeTrial_Music");
				break;
			case (int)Data.raceModes.CRASHCOURSE:
				iSound = pGlobals.data.interfaceAudio.getSound("CrashCourse_Music");
				break;
		}
		iSound.volume = pGlobals.sharedText["Misc"].d["MusicVolume"].f;
		pGlobals.pause = false;
	}
	
	public void retryGame()
	{
		// Unpausing first restores Time.timeScale, which would otherwise carry a frozen timescale
		// into the reloaded scene.
		if(pGlobals.pause)
		{
			unPauseGame();
		}
		Debug.Log("Attempt restart track");
		Application.LoadLevel("Track");
		// Set after LoadLevel is requested; the load completes later in the frame, so the new
		// TrackScript's Awake still sees the flag.
		pGlobals.data.retried = true;
	}
	
	public void quitTrack()
	{
		if(pGlobals.pause)
		{
			unPauseGame();
		}
		// Unloading with true also destroys objects instantiated from the track bundle; retryGame
		// keeps the bundle because the same track reloads.
		pGlobals.data.stringToBundle["Track" + pGlobals.data.internalTrackNumber].assetBundle.Unload(true);
		Application.LoadLevel("Menu");
		pGlobals.data.retried = false;
	}
	
	public void continueTrackNoUnlockScreen()
	{
		if(pGlobals.pause)
		{
			unPauseGame();
		}
		//Check the race mode and race results if a menu exit override is needed
		if(pGlobals.data.challenge == -1)
		{
			switch(pGlobals.data.raceMode)
			{
				case (int)Data.raceModes.RACE: //Race mode, always override to TimeTrial mode
				case (int)Data.raceModes.TIMETRIAL: //TimeTrial, conditional to whether or not the player aborted the race or if 
						//it failed in tremendously
					pGlobals.data.trackContinueOverride = true;
					break;
			}
		}
		pGlobals.data.stringToBundle["Track" + pGlobals.data.internalTrackNumber].assetBundle.Unload(true);
		Application.LoadLevel("Menu");
		pGlobals.data.retried = false;
	}
	
	public void continueTrackWithUnlockScreen()
	{
		trackManager.camera.GetComponent<CameraScript>().doCameraCompleteLoop();
		trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/Ambient_SFX") as AudioClip, true, 0.8f);
		//Change the current screen to 'Track Unlocked'
		interfaceScript.StatusUpdate("Complete");
	}
	#endregion
	
	#region Track Initialization
	private void setupAIs()
	{
		GameObject iAI = null;
		int iIndex = 1;
		// iIndex numbers the AI names from 1 so several AIs with the same car get distinct names.
		foreach(string AI in pGlobals.data.AICars)
		{
			string iModel = pGlobals.sharedText["Car"].d[AI].d["Model"].s;
			iAI = Instantiate(pGlobals.data.stringToBundle[iModel].assetBundle.Load(iModel + "_Prefab")) as GameObject;
			iAI.name = AI + "_AI" + iIndex;
			//Construct a string for the skin textures, eg; Mini_Skin1_Texture
			string iTexName = iModel + "Skin" + pGlobals.sharedText["Car"].d[AI].d["Skin"].i + "_Texture";
			//Attempt to acquire the asset
			Texture iTex = pGlobals.data.stringToBundle[iModel].assetBundle.Load(iTexName) as Texture;
			//Set the skin texture on the material
			iAI.renderer.material.SetTexture("_Diffuse",iTex);
			iIndex++;
		}
	}
	
	/**
	 * Updates the status of the countdown Lights.
	 * For smooth transitioning of the countDown lights, they are NOT on a layer for every static, inside an asset bundle.
	 * Rather, each state of the countdown lights has its own sharedAsset. back in the  'initialize()'' method, the 
	 * CountdownLights_Dummy transform has been located if it exists, along with the member pCountDownLightsStatus getting a 
	 * value (-2 by default if dummy could not be found, eg; no countdown light was found). When a value is found, it is the 
	 * target status of the countdown lights, this method will then perform a state update until ir reaches the target state.
	 * */
	private void updateCountDownLightStatus(int tStatus)
	{
		//If the dummy couldn't be found (eg; called somewhere during the menu for track unlock for example)
		if(pCountDownLightsStatus == -2)
			return;
			
		// Re-requesting the current status returns early, which lets the countdown states call
		// this every frame without respawning prefabs.
		if(pCountDownLightsStatus == tStatus)
			return;
		
		GameObject iCountDownPrefab = null;
		pCountDownLightsStatus = tStatus;
		//Replace the current spawned countdown light prefab with a new one
		switch(pCountDownLightsStatus)
		{
			case 0: //Lights off
				iCountDownPrefab = Instantiate(pGlobals.sharedAssetBundle.Load("Countdown0_Xref")) as GameObject;
				break;
			case 1: //Lights on Ready
				iCountDownPrefab = Instantiate(pGlobals.sharedAssetBundle.Load("Countdown1_Xref")) as GameObject;
				break;
			case 2: //Lights on Ready Set
				iCountDownPrefab = Instantiate(pGlobals.sharedAssetBundle.Load("Countdown2_Xref")) as GameObject;
				break;
			case 3: //Lights on Ready on Set on GO!
				iCountDownPrefab = Instantiate(pGlobals.sharedAssetBundle.Load("Countdown3_Xref")) as GameObject;
				break;
			case 4: //Lights on Ready on Set LightsOff GO!
				iCountDownPrefab = Instantiate(pGlobals.sharedAssetBundle.Load("Countdown4_Xref")) as GameObject;
				break;
			default: //Invalid state
				return;
		}
		
		//If a light is on, removed it first
		if(pCountDownLightsStatus > 0)
		{
			GameObject iOffPrefab = GameObject.Find("CountDownLight" + (pCountDownLightsStatus-1));
			if(iOffPrefab != null)
				Destroy(iOffPrefab);
		}
		
		//Locate the dummy
		GameObject iCountDownDummyGameObject = track.transform.FindChild("Track" + pGlobals.data.internalTrackNumber).
						FindChild("CountdownLights_Dummy").gameObject;
		
		//Set the name, position the new static, taking rotation into account
		iCountDownPrefab.name = "CountDownLight" + pCountDownLightsStatus;
		iCountDownPrefab.transform.position = iCountDownDummyGameObject.transform.position;
		// The extra -90 degree roll about Z aligns the prefab with the dummy's orientation.
		iCountDownPrefab.transform.localRotation = iCountDownDummyGameObject.transform.localRotation * Quaternion.Euler(new Vector3(0f, 0f, -90f));
	}
	#endregion
	
	#region Unlock Stuff
	private void updateUnlockTracks()
	{
		Debug.Log("Checking for unlocks");
		//Check if the track has an unlock, and none of the previous have it unlocked
		if(pTrack["UnlockTrack"].s != "None")
		{
			List<string> iCurrent = new List<string> ();
			foreach(DicEntry iTrack in pGlobals.globalsText["UnlockedTracks"].l)
			{
				iCurrent.Add(iTrack.s);
			}
			
			if(!iCurrent.Contains(pTrack["UnlockTrack"].s))
			{
				pGlobals.data.newTrackUnlocked = pTrack["UnlockTrack"].s;
				pGlobals.globalsText["UnlockedTracks"].l.Add(new DicEntry(pTrack["UnlockTrack"].s));
				Debug.Log("Unlocked new track!");
				//Medals
				pGlobals.medalManager.updateMedal(MedalsManager.Medal.ALL_TRACKS, string.Empty);
			}
		}
		
		//Check if the track has an unlock, and none of the previous have it unlocked
		string iNext = "None";
		
		switch(pGlobals.data.difficulty)
		{
			case "Easy":
				iNext = "Medium";
				break;
			case "Medium":
				iNext = "Hard";
				break;
			// Hard leaves iNext as "None", so no difficulty unlock happens.
			case "Hard": //No track to unlock when already playing the higest difficulty level
				break;
		}
		
		//Unlock new difficulty
		if(iNext != "None")
		{
			//Check if we've already unlocked
			List<string> iCurrent = new List<string> ();
			foreach(DicEntry iDifficulty in pGlobals.globalsText["Track" + pGlobals.data.currentTrackNumber + "Unlocked"].l)
			{
				iCurrent.Add(iDifficulty.s);
			}
			
			if(!iCurrent.Contains(iNext))
			{
				pGlobals.data.newDifficultyUnlocked = iNext;
				pGlobals.globalsText["Track" + pGlobals.data.currentTrackNumber + "Unlocked"].l.Add(new DicEntry(iNext));
				Debug.Log("Unlocked new difficulty!");
				//Medals
				if(pGlobals.data.difficulty == "Easy")
					pGlobals.medalManager.updateMedal(MedalsManager.Medal.TRACKSEASY, string.Empty);
				else
					pGlobals.medalManager.updateMedal(MedalsManager.Medal.TRACKSMEDIUM, string.Empty);
			}
		}
		
		//Find the last possible difficulty, and check if we have we completed it already
		if(pGlobals.data.difficulty == "Hard")
		{
			List<string> iCurrent = new List<string> ();
			foreach(DicEntry iTrack in pGlobals.globalsText["CompleteHardTracks"].l)
			{
				iCurrent.Add(iTrack.s);
			}
			
			if(!iCurrent.Contains("Track" + pGlobals.data.currentTrackNumber))
			{
				// iNext is always "None" here, since this branch runs only on Hard.
				pGlobals.data.newDifficultyUnlocked = iNext;
				pGlobals.globalsText["CompleteHardTracks"].l.Add(new DicEntry("Track" + pGlobals.data.currentTrackNumber));
				Debug.Log("Added a track to the CompleteHardTrack list!");
				//Medals
				pGlobals.medalManager.updateMedal(MedalsManager.Medal.TRACKSHARD, string.Empty);
			}			
		}
	}
	#endregion
	
	private void OnDestroy()
	{
		// Resets the global time scale and volume so a scene left while paused does not carry them
		// into the next scene.
		Time.timeScale = 1.0f;
		if(pGlobals.globalsText["Audio"].b)
			AudioListener.volume = 1.0f;
		pGlobals.trackScript = null;
	}
}
