/*
 * Reveals the main menu in a timed sequence and keeps its option check marks in step with the
 * stored settings. Update mirrors the audio, detail and fullscreen states every frame and sets the
 * language button's text once. OnMenuPanel starts a coroutine that fades in and grows the panel
 * from zero. It then shows the logo, buttons, options, language selector and branding.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class MenuPanelScript : MonoBehaviour {
	
	public MenuScript menuScript;
	
	public GameObject menuPanel;
	public GameObject logoPanel;
	public GameObject menuButtons;
	public GameObject menuBranding;
	public GameObject addToYourSite;
	public GameObject brandingButton;

	public GameObject howToPlayButton;
	public GameObject languageSelector;
	public GameObject languageSelectorButton;
	public GameObject languages;
	
	public GameObject medalsButton;
	public GameObject menuBackground;
	
	public GameObject moreGames;
	public GameObject options;
	public GameObject visualsCheck;
	public GameObject audioCheck;
	public GameObject fullscreenCheck;
	public GameObject smallPrint;
	public GameObject startButton;
	
	private bool pRunUpdateLocalization = true;
	
	void Update() {
		// The audio mark is shown when the stored Audio flag is false, the opposite of the detail
		// mark.
		audioCheck.gameObject.active = !menuScript.pGlobals.globalsText["Audio"].b;
		visualsCheck.gameObject.active = menuScript.pGlobals.globalsText["HighDetails"].b;
		fullscreenCheck.gameObject.active = Screen.fullScreen;
		if (pRunUpdateLocalization) {setLocalizationText(); pRunUpdateLocalization = false;}
	}
	
	public void OnMenuPanel () {
		StartCoroutine (MenuSequence());
	}
	
	IEnumerator MenuSequence() {
		
		if(menuPanel.GetComponent<TweenScale>()){
			Destroy(menuPanel.GetComponent<TweenScale>());
		}
		
		GenericFunctionsScript.Fade("FromBlackMenu");
		// Timing: 1 s after the fade from black the panel grows over 0.3 s, 0.6 s later the white
		// fade and logo start, and the rest appear 0.1 s after that.
		yield return new WaitForSeconds (1f);
		
		if(menuPanel.gameObject.GetComponent<TweenScale>()){
			Destroy(menuPanel.gameObject.GetComponent<TweenScale>());
		}
		
		TweenScale _ts = menuPanel.gameObject.AddComponent<TweenScale>();
		_ts.duration = 0.3f;
		_ts.from = new Vector3(0,0,0);
		_ts.method = UITweener.Method.EaseOut;
		
		menuBackground.gameObject.active = true;
		
		yield return new WaitForSeconds (0.6f);
		
		GenericFunctionsScript.Fade("FromWhiteMenu");
		
		logoPanel.SetActiveRecursively(true);
		
		yield return new WaitForSeconds (0.1f);
		
		menuButtons.SetActiveRecursively(true);
		
		options.SetActiveRecursively(true);
		audioCheck.gameObject.active = !menuScript.pGlobals.globalsText["Audio"].b;
		visualsCheck.gameObject.active = menuScript.pGlobals.globalsText["HighDetails"].b;
		fullscreenCheck.gameObject.active = Screen.fullScreen;
		
		languageSelector.gameObject.active = true;
		languageSelectorButton.SetActiveRecursively(true);
		// The language list starts collapsed, and only the selector button is visible.
		languages.SetActiveRecursively(false);
		
		setLocalizationText();
		
		menuBranding.SetActiveRecursively(true);
		smallPrint.SetActiveRecursively(true);

	}
	
	private void setLocalizationText()
	{
		Localization l = GameObject.Find("Localization").GetComponent<Localization>();
		// The button shows the localized text whose key is the current language's own name.
		menuScript.languageSelectorButtonLabel.text = l.Get(Localization.instance.currentLanguage);
	}
}
