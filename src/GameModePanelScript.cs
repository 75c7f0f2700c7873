/*
 * Shows the difficulty choice for the track selected in MenuScript. OnGameModePanel first
 * collapses and disables every difficulty button and removes objects tagged PanelDynamic. A
 * coroutine then reveals the difficulties one after another. The unlocked difficulties come from
 * the globals entry named after the selected track, and each difficulty shows either its normal or
 * its locked button. Only unlocked buttons get their colliders back, and the back and branding
 * buttons appear last, about 1.5 s after the sequence starts.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class GameModePanelScript : MonoBehaviour {
	
	public GameObject backButton;
	public GameObject brandingButton;
	public GameObject difficultyButtons;
	public GameObject difficultyHeader;
	public GameObject gameModeBackground;
	public GameObject gameModesButtons;
	
	MenuScript menuScript;
	
	void Awake() {	
		menuScript = GameObject.Find("Menu").GetComponent<MenuScript>();
	}
	
	void Start () {
 
	}
	
	// Update is called once per frame
	void Update () {
      
	}
	
	public void OnGameModePanel () {

		UpdateGameModes();
	}
	
	void UpdateGameModes () {
		
		difficultyButtons.SetActiveRecursively(true);

		Debug.Log("Selected track" + menuScript.selectedTrack);
	
		//hide all
		foreach (Transform child in difficultyButtons.transform)
		{
      		// A leftover TweenScale would keep driving the scale, so it is removed before the
      		// child is collapsed to zero.
      		if(child.GetComponent<TweenScale>())
			{
				Destroy(child.GetComponent<TweenScale>());
			}
			child.localScale = new  Vector3(0, 0, 0);
			
			BoxCollider bC = child.GetComponent<BoxCollider>();
			bC.enabled = false;
			
		}
		
		// destroy all dynamic buttons
		GameObject[] dynamicObjects = GameObject.FindGameObjectsWithTag("PanelDynamic");
	
		foreach (GameObject dynamicObject in dynamicObjects) {
			Destroy(dynamicObject);
		}
		
		StartCoroutine(GameModeButtonsSequence());
	}
	
	IEnumerator GameModeButtonsSequence() {
		
		gameModeBackground.gameObject.active = true;
		difficultyHeader.gameObject.active = true;
		
		menuScript.AnimateHeader("DifficultyHeader");
		
		yield return new WaitForSeconds (0.5f);	
		
		// The key is the track name plus "Unlocked", so track "T1" reads "T1Unlocked"; each
		// entry's s field holds a difficulty name.
		List<DicEntry> trackUnlockedList = menuScript.pGlobals.globalsText[menuScript.selectedTrack + "Unlocked"].l;
		List<string> trackUnlockedListString = new List<string>{ };
		
		foreach (DicEntry s in trackUnlockedList) {
			trackUnlockedListString.Add(s.s);
		}
		
		string[] difficultiesList = { "Easy", "Medium", "Hard" };
	
		GameObject goButton;
		GameObject goButtonLocked;
		
		// disable colliders for all buttons at first
		foreach (string difficulty in difficultiesList) {
			goButton = GameObject.Find(difficulty+"Button");
			BoxCollider bC = goButton.GetComponent<BoxCollider>();
			bC.enabled = false;
				
			goButtonLocked = GameObject.Find(difficulty+"ButtonLocked");
			BoxCollider bCL = goButtonLocked.GetComponent<BoxCollider>();
			bCL.enabled = false; 		
		} 
		
		// activate them one by one
		foreach (string difficulty in difficultiesList) {
						
			// GameObject.Find only returns active objects, so both variants are looked up before
			// one of them is deactivated below.
			goButton = GameObject.Find(difficulty+"Button");
			goButtonLocked = GameObject.Find(difficulty+"ButtonLocked");
			
			if (trackUnlockedListString.Contains(difficulty)) {
				
				goButton.SetActiveRecursively(true);
				goButtonLocked.SetActiveRecursively(false);
				
			}
			
			if (!trackUnlockedListString.Contains(difficulty)) {
				
				goButton.SetActiveRecursively(false);
				goButtonLocked.SetActiveRecursively(true);
				
			}
			
			// Both variants get a 0.05 s ease-out grow from zero, and the next difficulty follows
			// 0.2 s later.
			TweenScale _ts = goButton.gameObject.AddComponent<TweenScale>();
			_ts.duration = 0.05f;
			_ts.from = new Vector3(0,0,0);
			_ts.method = UITweener.Method.EaseOut;
			
			TweenScale _tsLocked = goButtonLocked.gameObject.AddComponent<TweenScale>();
			_tsLocked.duration = 0.05f;
			_tsLocked.from = new Vector3(0,0,0);
			_tsLocked.method = UITweener.Method.EaseOut;
			
			yield return new WaitForSeconds (0.2f);
		}
		
		yield return new WaitForSeconds (0.2f);
		
		// activate collider
		foreach (string difficulty in difficultiesList) {
			
			// Locked buttons keep the colliders disabled earlier, so only unlocked difficulties
			// can be clicked.
			if (trackUnlockedListString.Contains(difficulty)) {
						
				goButton = GameObject.Find(difficulty+"Button");
				BoxCollider bC = goButton.GetComponent<BoxCollider>();
				bC.enabled = true;
				
			}
		}
		
		yield return new WaitForSeconds (0.2f);
		backButton.SetActiveRecursively (true);
		brandingButton.SetActiveRecursively (true);
	}
}
