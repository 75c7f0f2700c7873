// The host's part: the two scenes, "Menu" and "Track", as bare objects with the names and
// components the scripts find and the fields they are given. No art and no game logic.
using System.Collections.Generic;

/// <summary>
/// Each list holds one string per object: the object's path, with names joined by '/', then after a
/// space the words SceneBuilder reads for it. In every list a path's parent comes before the path
/// itself.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Twenty-four models; the loop in menu gives each one a button named after it, in this order.
	/// </summary>
	private static readonly string[] CARS = { "Chisai", "ADP", "Paiker", "HotRod", "Taxi", "IceCreamTruck", "Schoolbus", "BigTruck", "Eldorado", "Baja4A", "Rebel", "Panini", "BajaBeetle", "Vice", "Baja1000", "Camaro", "T1", "ChevyNova", "Hummer", "MonsterTruck", "Police", "Murcielago", "R53", "Sunstorm" };

	/// <summary>
	/// StartUp first, then what both scenes share: the localization and the UI with the menu and
	/// the race interface.
	/// </summary>
	private static List<string> common(string aStartUp)
	{
		// The StartUp line names UI/Interface/Camera and its Anchor, which race adds further down
		// the same list, so it refers to objects built after it.
		List<string> tLines = new List<string>
		{
			"StartUp StartUp startUp=" + aStartUp + " myInterface=Interface myMenu=Menu myCamera=UI/Interface/Camera myAnchor=UI/Interface/Camera/Anchor myInterfacePanel=InterfacePanel",
			"Localization Localization DontDestroyMe",
			"UI GenericFunctionsScript GlobalAudio",
		};
		// Both the menu and the race UI go into both scenes; the scenes differ only in the startUp
		// value and in the objects trackScene adds.
		tLines.AddRange(menu());
		tLines.AddRange(race());
		// Fade starts with alpha 0, and the screen command skips widgets whose alpha is 0 or less,
		// so Fade is not listed until its colour changes.
		tLines.Add("UI/Fade sprite:Fade color=0,0,0,0 TweenColor enabled=false");
		// StarPrefab and MedalPrefab sit directly under UI, beside the menu and race trees.
		tLines.Add("UI/StarPrefab prefab sprite:Star ParticleSystem duration=1.5");
		// MedalPrefab names itself as eventReceiver with DestroyMe as the call, like the other
		// prefabs that carry a Destroy word.
		tLines.Add("UI/MedalPrefab prefab label TweenScale Destroy from=0,0,0 duration=3 eventReceiver=MedalPrefab callWhenFinished=DestroyMe");
		return tLines;
	}

	public static List<string> menuScene()
	{
		return common("Menu");
	}

	public static List<string> trackScene()
	{
		List<string> tLines = common("Interface");
		// Street is also the name of the floor object in every track bundle. DebugCube at x = 60
		// stands 20 m outside the right straight, which Bundles places at x = 40.
		tLines.AddRange(new string[]
		{
			"Main~Camera Camera AudioSource GlobalAudio",
			"Track TrackScript trackPhysicMaterial=Street",
			"DebugCube DebugScript pos:60,0.8,0",
		});
		return tLines;
	}

	private static IEnumerable<string> menu()
	{
		// Every panel directly under UI/Menu is marked off; under LoaderPanel, LoadingValueStroke
		// alone is marked on. Most buttons carry a button: word with Menu and a name after the
		// dot. The MoreGames, branding and AddToYourSite objects instead have a BoxCollider and a
		// Label child whose text is a URL. LogoPanel's positions holds three points split by ';',
		// and its sizes holds three numbers, one for each point.
		List<string> t = new List<string>
		{
			"UI/Menu MenuScript AudioSource GlobalAudio globalsText=Globals sharedText=Shared menuAudio=Menu",
			"UI/Menu/Camera Camera off",
			"UI/Menu/PreloaderPanel sprite:Preloader off",
			"UI/Menu/MenuPanel MenuPanelScript off",
			"UI/Menu/MenuPanel/MenuBackground sprite:MenuBackground",
			"UI/Menu/MenuPanel/MenuButtons",
			"UI/Menu/MenuPanel/MenuButtons/StartButton button:Menu.StartButton label:StartText",
			"UI/Menu/MenuPanel/MenuButtons/HowToPlayButton button:Menu.HowToPlayButton label:HowToPlayText",
			"UI/Menu/MenuPanel/MenuButtons/MedalsButton button:Menu.MedalsButton label:MedalsText",
			"UI/Menu/MenuPanel/MenuButtons/MoreGames BoxCollider OpenURLNew label:MoreGamesText",
			"UI/Menu/MenuPanel/MenuButtons/MoreGames/Label text:https://example.com/more-games",
			"UI/Menu/MenuPanel/Options",
			"UI/Menu/MenuPanel/Options/AudioButton button:Menu.toggleAudio2 label:MuteText",
			"UI/Menu/MenuPanel/Options/AudioButton/AudioCheck sprite:Check",
			"UI/Menu/MenuPanel/Options/VisualsButton button:Menu.toggleVisuals label:HighDetailsText",
			"UI/Menu/MenuPanel/Options/VisualsButton/VisualsCheck sprite:Check",
			"UI/Menu/MenuPanel/Options/FullscreenButton button:Menu.toggleFullscreen label:FullscreenText",
			"UI/Menu/MenuPanel/Options/FullscreenButton/FullscreenCheck sprite:Check",
			"UI/Menu/MenuPanel/LanguageSelector sprite:LanguageSelector",
			"UI/Menu/MenuPanel/LanguageSelectorButton button:Menu.ShowLanguages",
			"UI/Menu/MenuPanel/LanguageSelectorButton/LanguageSelectorButtonLabel label",
			"UI/Menu/MenuPanel/Languages",
			"UI/Menu/MenuPanel/Languages/English button:Menu.SelectLanguage label:English",
			"UI/Menu/MenuPanel/Languages/Dutch button:Menu.SelectLanguage label:Dutch",
			"UI/Menu/MenuPanel/MenuBranding BoxCollider OpenURL sprite:Branding",
			"UI/Menu/MenuPanel/MenuBranding/Label text:https://example.com",
			"UI/Menu/MenuPanel/AddToYourSite BoxCollider OpenURL label:AddToYourSiteText",
			"UI/Menu/MenuPanel/AddToYourSite/Label text:https://example.com/add-to-your-site",
			"UI/Menu/MenuPanel/SmallPrint label:SmallPrintText",
			"UI/Menu/LogoPanel LogoPanelScript Logo off positions=-120,40,0;0,60,0;120,40,0 sizes=1;1.5;1 range=0,0,400,200",
			"UI/Menu/LogoPanel/LogoHighlightPanel UIPanel",
			"UI/Menu/LogoPanel/Logo sprite:Logo",
			"UI/Menu/HowToPlayPanel HowToPlayPanelScript off",
			"UI/Menu/HowToPlayPanel/HowToPlayBackground sprite:PanelBackground",
			"UI/Menu/HowToPlayPanel/HowToPlayHeader label:HowToPlayText",
			"UI/Menu/HowToPlayPanel/HowToPlayControls label:HowToPlayControlsText",
			"UI/Menu/HowToPlayPanel/HowToPlayPickUps label:HowToPlayPickUpsText",
			"UI/Menu/MedalsPanel MedalsPanelScript off",
			"UI/Menu/MedalsPanel/MedalsBackground sprite:PanelBackground",
			"UI/Menu/MedalsPanel/MedalsHeader label:MedalsText",
			"UI/Menu/MedalsPanel/Medals",
			"UI/Menu/TrackPanel TrackPanelScript off",
			"UI/Menu/TrackPanel/TrackBackground sprite:PanelBackground",
			"UI/Menu/TrackPanel/TrackHeader label:TrackSelectText",
			"UI/Menu/TrackPanel/TrackButtons",
			"UI/Menu/TrackPanel/HourlyButton HourlyButtonScript button:Menu.ChallengeButton",
			"UI/Menu/TrackPanel/HourlyButton/HourlyButtonBackground sprite:HourlyButton",
			"UI/Menu/TrackPanel/HourlyButton/Challenge label:ChallengeText",
			"UI/Menu/TrackPanel/HourlyButton/ChallengeStroke label:ChallengeText",
			"UI/Menu/TrackPanel/HourlyButton/Hourly label:HourlyText",
			"UI/Menu/TrackPanel/HourlyButton/HourlyStroke label:HourlyText",
			"UI/Menu/TrackPanel/HourlyButton/HourlyDescriptionText label:HourlyDescriptionText",
			"UI/Menu/TrackPanel/HourlyButton/HourlyNewDescriptionText label:HourlyNewDescriptionText",
			"UI/Menu/TrackPanel/HourlyButton/HourlyTime label",
			"UI/Menu/TrackPanel/HourlyButton/CheckChallenge sprite:Check",
			"UI/Menu/TrackPanel/HourlyButton/NewChallenge sprite:New",
			"UI/Menu/GameModePanel GameModePanelScript off",
			"UI/Menu/GameModePanel/GameModeBackground sprite:PanelBackground",
			"UI/Menu/GameModePanel/DifficultyHeader label:DifficultyText",
			"UI/Menu/GameModePanel/GameModesButtons",
			"UI/Menu/GameModePanel/GameModesButtons/RaceModeButton button:Menu.RaceModeButton label:RaceModeText",
			"UI/Menu/GameModePanel/GameModesButtons/TimeTrialModeButton button:Menu.TimeTrialModeButton label:TimeTrialModeText",
			"UI/Menu/GameModePanel/GameModesButtons/CrashCourseModeButton button:Menu.CrashCourseModeButton label:CrashCourseModeText",
			"UI/Menu/GameModePanel/DifficultyButtons",
			"UI/Menu/CarPanel CarPanelScript off",
			"UI/Menu/CarPanel/CarBackground sprite:PanelBackground",
			"UI/Menu/CarPanel/CarHeader label:CarSelectText",
			"UI/Menu/CarPanel/CarButtons",
			"UI/Menu/CarPanel/CarCurrent",
			"UI/Menu/CarPanel/CarCurrent/CarContainer sprite CarContainer_Script",
			"UI/Menu/CarPanel/CarCurrent/CarNameLabel label",
			"UI/Menu/CarPanel/CarCurrent/CarNameLabelStroke label",
			"UI/Menu/CarPanel/CarCurrent/CarCurrentUpgrade label:UpgradedText",
			"UI/Menu/CarPanel/CarCurrent/CarCurrentUpgradeStroke label:UpgradedText",
			"UI/Menu/CarPanel/CarCurrent/CarCurrentStatusLabel label:NotEnoughMoneyText",
			"UI/Menu/CarPanel/CarCurrent/CarCurrentStatusLabelStroke label:NotEnoughMoneyText",
			"UI/Menu/CarPanel/CarSelector sprite:Selector",
			"UI/Menu/CarPanel/SkinHeader label:SkinText",
			"UI/Menu/CarPanel/SkinButtons",
			"UI/Menu/CarPanel/SkinSelector sprite:Selector",
			"UI/Menu/CarPanel/Cash",
			"UI/Menu/CarPanel/Cash/CashValue label",
			"UI/Menu/CarPanel/RaceButton button:Menu.RaceButton label:RaceText",
			"UI/Menu/LoaderPanel off",
			"UI/Menu/LoaderPanel/LoadingValue label",
			"UI/Menu/LoaderPanel/LoadingValueStroke label on",
			"UI/Menu/LoaderPanel/LoadingBar sprite:LoadingBar",
			"UI/Menu/LoaderPanel/LoadingBar/LoadingBarFill UIFilledSprite",
			"UI/Menu/LoaderPanel/TipLabel label",
			"UI/Menu/TrackProgressPrefab prefab TrackProgress tag:PanelDynamic",
			"UI/Menu/TrackProgressPrefab/EasyDone sprite:CupBronze",
			"UI/Menu/TrackProgressPrefab/MediumDone sprite:CupSilver",
			"UI/Menu/TrackProgressPrefab/HardDone sprite:CupGold",
			"UI/Menu/TrackProgressPrefab/New sprite:New",
		};
		// Six panels: MenuPanel alone gets no BackButton, so five back buttons and six branding
		// buttons are added.
		foreach(string tPanel in new string[] { "MenuPanel", "HowToPlayPanel", "MedalsPanel", "TrackPanel", "GameModePanel", "CarPanel" })
		{
			if(tPanel != "MenuPanel")
				t.Add("UI/Menu/" + tPanel + "/BackButton button:Menu.BackScene label:BackText");
			t.Add("UI/Menu/" + tPanel + "/BrandingButton BoxCollider OpenURLNew sprite:Branding");
			t.Add("UI/Menu/" + tPanel + "/BrandingButton/Label text:https://example.com");
		}
		// Track1Button to Track6Button each send Menu.Track<i>Button and show TrackThumb<i>, with
		// lock, label and stroke children.
		for(int i = 1; i <= 6; i++)
		{
			string tButton = "UI/Menu/TrackPanel/TrackButtons/Track" + i + "Button";
			t.Add(tButton + " button:Menu.Track" + i + "Button sprite:TrackThumb" + i);
			t.Add(tButton + "/Locked sprite:Lock");
			t.Add(tButton + "/TrackThumbLocked UISlicedSprite");
			t.Add(tButton + "/Label label");
			t.Add(tButton + "/LabelStroke label");
		}
		// Medal1 to Medal10 start with the MedalLocked sprite, and each name label takes
		// Medal<i>NameText.
		for(int i = 1; i <= 10; i++)
		{
			t.Add("UI/Menu/MedalsPanel/Medals/Medal" + i + " sprite:MedalLocked");
			t.Add("UI/Menu/MedalsPanel/Medals/Medal" + i + "/Name label:Medal" + i + "NameText");
			t.Add("UI/Menu/MedalsPanel/Medals/Medal" + i + "/Progress label");
		}
		// Each difficulty gets a button and a locked twin that has only a collider and a lock
		// sprite.
		foreach(string tDifficulty in new string[] { "Easy", "Medium", "Hard" })
		{
			t.Add("UI/Menu/GameModePanel/DifficultyButtons/" + tDifficulty + "Button button:Menu." + tDifficulty + "Button label:" + tDifficulty + "Text");
			t.Add("UI/Menu/GameModePanel/DifficultyButtons/" + tDifficulty + "ButtonLocked BoxCollider sprite:Lock");
		}
		// All 24 buttons send the same CarPanel.BuyCar word; only the object name taken from CARS
		// sets them apart.
		foreach(string tCar in CARS)
		{
			t.Add("UI/Menu/CarPanel/CarButtons/" + tCar + " button:CarPanel.BuyCar");
			t.Add("UI/Menu/CarPanel/CarButtons/" + tCar + "/Image sprite");
			t.Add("UI/Menu/CarPanel/CarButtons/" + tCar + "/Label label");
			t.Add("UI/Menu/CarPanel/CarButtons/" + tCar + "/LabelBackground sprite:LabelBackground");
		}
		// Four labels per stat: the caption, its stroke, the value and the value's stroke, e.g.
		// CarCurrentMaxSpeedValueStroke.
		foreach(string tStat in new string[] { "MaxSpeed", "Handling", "Weight" })
		{
			t.Add("UI/Menu/CarPanel/CarCurrent/CarCurrent" + tStat + " label:" + tStat + "Text");
			t.Add("UI/Menu/CarPanel/CarCurrent/CarCurrent" + tStat + "Stroke label:" + tStat + "Text");
			t.Add("UI/Menu/CarPanel/CarCurrent/CarCurrent" + tStat + "Value label");
			t.Add("UI/Menu/CarPanel/CarCurrent/CarCurrent" + tStat + "ValueStroke label");
		}
		// Four skin buttons, as many as the SkinN textures in each car bundle; only these lines
		// carry over: and out: words besides button:.
		for(int i = 1; i <= 4; i++)
		{
			string tButton = "UI/Menu/CarPanel/SkinButtons/Skin" + i;
			t.Add(tButton + " button:CarPanel.BuySkin over:CarPanel.PreviewSkin out:CarPanel.UnPreviewSkin");
			t.Add(tButton + "/Image sprite");
			t.Add(tButton + "/Label label:BuyText");
			t.Add(tButton + "/LabelBackground sprite:LabelBackground");
		}
		return t;
	}

	private static IEnumerable<string> race()
	{
		// P is the race panel's path; InterfaceScript gets it as parent, and the StartUp line
		// names its last part, InterfacePanel.
		const string P = "UI/Interface/Camera/Anchor/InterfacePanel";
		// The race buttons all send Interface.OnButton and differ only by name. Finished names
		// Interface, the name of UI/Interface, as eventReceiver, with Results, also the name of a
		// child of P. ScoreValue's parent=Stunts and SubChallenges' parent=SubChallenges name
		// objects in this list. SubChallengeCheck and SubChallengeProgressComplete start at alpha
		// 0, so screen skips them. The prefabs stay outside P, directly under UI/Interface.
		List<string> t = new List<string>
		{
			"UI/Interface InterfaceScript parent=" + P,
			"UI/Interface/Camera Camera",
			"UI/Interface/Camera/Anchor UIAnchor",
			P,
			P + "/Cinematic",
			P + "/Cinematic/CinematicTrackName label:",
			P + "/Cinematic/CinematicTrackNumber label",
			P + "/Cinematic/CinematicTrackNumberStroke label",
			P + "/Cinematic/SkipButton button:Interface.OnButton label:SkipText",
			P + "/Challenge",
			P + "/Challenge/ChallengeNumber label",
			P + "/Challenge/ChallengeDescription label:",
			P + "/Challenge/ChallengeIcon sprite",
			P + "/Status",
			P + "/Status/StatusReadyText label:ReadyText",
			P + "/Status/StatusSetText label:SetText",
			P + "/Status/StatusGoText label:GoText",
			P + "/Controls",
			P + "/Controls/PauseButton button:Interface.OnButton label:PauseText",
			P + "/Score",
			P + "/Score/ScoreValue label FloatingTextDriver BoxCollider parent=Stunts",
			P + "/Lap label:LapText",
			P + "/Lap/LapCurrent label",
			P + "/Lap/LapCurrentStroke label",
			P + "/Lap/LapMax label",
			P + "/Lap/LapMaxStroke label",
			P + "/Position label:PositionText",
			P + "/Position/PositionCurrent label",
			P + "/Position/PositionMax label",
			P + "/Stars sprite:Star",
			P + "/Stars/StarsCurrent label",
			P + "/Stars/StarsMax label",
			P + "/Time label:TimeText",
			P + "/Time/TimeCurrent label",
			P + "/Time/TimeCurrentStroke label",
			P + "/Timer label:TimeText",
			P + "/Timer/TimerCurrent label",
			P + "/Branding sprite:Branding",
			P + "/SubChallenges SubChallengesScript parent=SubChallenges",
			P + "/Pause label:PausedText",
			P + "/Pause/ResumeButton button:Interface.OnButton label:ResumeText",
			P + "/Pause/RetryButton button:Interface.OnButton label:RetryText",
			P + "/Pause/QuitButton button:Interface.OnButton label:QuitText",
			P + "/Nitro",
			P + "/OverlayDefreeze",
			P + "/Spedometer sprite:Spedometer",
			P + "/Spedometer/SpedometerBarFill UIFilledSprite",
			P + "/Spedometer/SpedometerValue label",
			P + "/Finished label:FinishedText TweenScale from=0,0,0 duration=1.5 eventReceiver=Interface callWhenFinished=Results",
			P + "/GameOver label:GameOverText",
			P + "/GameOver/GameOverDescription label:",
			P + "/GameOver/RetryButton button:Interface.OnButton label:RetryText",
			P + "/GameOver/QuitButton button:Interface.OnButton label:QuitText",
			P + "/Results",
			P + "/Results/ResultsChallengeNumber label",
			P + "/Results/ResultsWindow sprite:PanelBackground",
			P + "/Results/ResultsInfo label:ResultsText",
			P + "/Results/ResultsTotal label:TotalText",
			P + "/Results/ResultsTotal/ChallengeTotalValue label",
			P + "/Results/ResultsScoreList",
			P + "/Results/ResultsScoreList/CashRow label:CashBonusText",
			P + "/Results/ResultsScoreList/CashRow/CashBonusValue label",
			P + "/Results/ResultsScoreList/DestructionRow label:DestructionBonusText",
			P + "/Results/ResultsScoreList/DestructionRow/DestructionBonusValue label",
			P + "/Results/ResultsScoreList/StuntsRow label:StuntsBonusText",
			P + "/Results/ResultsScoreList/StuntsRow/StuntsBonusValue label",
			P + "/Results/ResultsScoreList/SubchallengeRow label:SubchallengeBonusText",
			P + "/Results/ResultsScoreList/SubchallengeRow/SubchallengeBonusValue label",
			P + "/Results/ResultsScoreList/ChallengeRow label:ChallengeBonusText",
			P + "/Results/ResultsScoreList/ChallengeRow/ChallengeBonusValue label",
			P + "/Results/Cash label:SavingsText",
			P + "/Results/Cash/CashValue label",
			P + "/Results/Buttons",
			P + "/Results/Buttons/RetryButton button:Interface.OnButton label:RetryText",
			P + "/Results/Buttons/ContinueButton button:Interface.OnButton label:ContinueText",
			P + "/Complete",
			P + "/Complete/BarTop sprite:Bar",
			P + "/Complete/BarBottom sprite:Bar",
			P + "/Complete/CompleteTrackName label:",
			P + "/Complete/CompleteTrackNumber label",
			P + "/Complete/CompleteTrackNumberStroke label",
			P + "/Complete/CupParent",
			P + "/Complete/CupParent/Cup sprite",
			P + "/Complete/CupBackground sprite:CupBackground",
			P + "/Complete/TrackCompleted label",
			P + "/Complete/UnlockedTrack label:UnlockedTrackText",
			P + "/Complete/UnlockedDifficulty label:UnlockedDifficultyText",
			P + "/Complete/Buttons",
			P + "/Complete/Buttons/OKButton button:Interface.OnButton label:OKText",
			P + "/WrongWay label:WrongWayText",
			P + "/PickUps",
			P + "/StuntComments",
			P + "/Stunts",
			P + "/Stunts/StuntDrift label:DriftText",
			P + "/Stunts/StuntDrift/StuntDriftValue label",
			P + "/Stunts/StuntSpeed label:SpeedText",
			P + "/Stunts/StuntSpeed/StuntSpeedValue label",
			P + "/Stunts/StuntAirtime label:AirtimeText",
			P + "/Stunts/StuntAirtime/StuntAirtimeValue label",
			"UI/Interface/OverlayNitroPrefab prefab sprite:OverlayNitro TweenColor Hide to=1,1,1,0 duration=0.5 eventReceiver=OverlayNitroPrefab callWhenFinished=HideMe",
			"UI/Interface/CashPrefab prefab label TweenScale Destroy from=16,16,1 to=24,24,1 duration=1 eventReceiver=CashPrefab callWhenFinished=DestroyMe",
			"UI/Interface/PickUpPrefab prefab tag:PanelDynamic TweenScale Destroy from=0,0,0 duration=2 eventReceiver=PickUpPrefab callWhenFinished=DestroyMe",
			"UI/Interface/PickUpPrefab/PickUpHeader label:",
			"UI/Interface/PickUpPrefab/PickUpHeaderStroke label:",
			"UI/Interface/PickUpPrefab/PickUpDescription label:",
			"UI/Interface/LapPrefab prefab label:LapText TweenScale Destroy from=0,0,0 duration=1.5 eventReceiver=LapPrefab callWhenFinished=DestroyMe",
			"UI/Interface/FinalLapPrefab prefab label:FinalLapText TweenScale Destroy from=0,0,0 duration=1.5 eventReceiver=FinalLapPrefab callWhenFinished=DestroyMe",
			"UI/Interface/StuntCommentPrefab prefab TweenScale Destroy duration=1 eventReceiver=StuntCommentPrefab callWhenFinished=DestroyMe",
			"UI/Interface/StuntCommentPrefab/StuntCommentHeader label:",
			"UI/Interface/StuntCommentPrefab/StuntCommentHeaderStroke label:",
			"UI/Interface/StuntCommentPrefab/StuntCommentHeaderShadow label:",
			"UI/Interface/SubChallengePrefab prefab",
			"UI/Interface/SubChallengePrefab/SubChallengeLabel label",
			"UI/Interface/SubChallengePrefab/SubChallengeProgress label",
			"UI/Interface/SubChallengePrefab/SubChallengeCheck sprite:Check color=1,1,1,0 TweenScale from=0,0,0 enabled=false",
			"UI/Interface/SubChallengePrefab/SubChallengeProgressComplete label:CompleteText color=1,1,1,0",
		};
		// Six NitroFull sprites, Nitro1 to Nitro6, under P/Nitro.
		for(int i = 1; i <= 6; i++)
			t.Add(P + "/Nitro/Nitro" + i + " sprite:NitroFull");
		return t;
	}
}
