/*
 * Drives the hourly challenge button. Each frame it shows MenuScript's countdown, and when the
 * shown time equals referenceTime it plays a blinking new-challenge sequence. OnHourlyButton shows
 * the button's parts and sets the target to "0:00:00". It also shows whether the last challenge
 * was completed and whether a new one is available.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class HourlyButtonScript : MonoBehaviour {
	
	public MenuScript menuScript;

	public GameObject challenge;
	public GameObject challengeStroke;
	
	public GameObject hourly;
	public GameObject hourlyStroke;
	
	public GameObject hourlyButtonBackground;
	
	public GameObject hourlyDescriptionText;
	public UILabel hourlyDescriptionTextLabel;
	
	public GameObject hourlyNewDescriptionText;
	public UILabel hourlyNewDescriptionTextLabel;
	
	public GameObject hourlyTime;
	public UILabel hourlyTimeLabel;
		
	public GameObject checkChallenge;
	public GameObject newChallenge;

	public bool updateDisplayTime;
	public string displayTime;
	public string referenceTime;

	void Awake(){
		updateDisplayTime = true;
	}
	
	void Start () {

	}
	
	void Update () {
		
		if (updateDisplayTime) {
			// countdown to "00:00:00"
			displayTime = menuScript.timeTillNewChallenge();
			hourlyTimeLabel.text = displayTime;
		}
		
		if (displayTime == referenceTime) {
			StartCoroutine( NewChallengeSequence() );
		}
	}

	public void OnHourlyButton() {

		referenceTime = "0:00:00";
		
		hourly.gameObject.active = true;
		hourlyStroke.gameObject.active = true;
		
		challenge.gameObject.active = true;
		challengeStroke.gameObject.active = true;
		
		hourlyButtonBackground.gameObject.active = true;
		hourlyDescriptionText.gameObject.active = true;
		hourlyTime.gameObject.active = true;
		
		checkChallenge.gameObject.active = menuScript.wasLastChallengeCompleted();
		newChallenge.gameObject.active = menuScript.isNewChallengeAvialable();
		
	}
	
	IEnumerator NewChallengeSequence () {
		
		// Changing the target first stops Update from starting this sequence again every frame
		// while displayTime stays frozen at the matched value.
		referenceTime = "None";
		
		updateDisplayTime = false;
		
		hourlyDescriptionText.gameObject.active = false;
		
		hourlyTimeLabel.color = Color.red;
		hourlyNewDescriptionTextLabel.color = Color.white;
		
		checkChallenge.gameObject.active = false;
		newChallenge.gameObject.active = true;
		
		// Twenty toggles 0.5 s apart blink the new-challenge text and the timer together for 10 s;
		// the even count returns them to their starting state.
		for (int i = 0; i < 20; i++) {
			hourlyNewDescriptionText.gameObject.active = !hourlyNewDescriptionText.gameObject.active;
			hourlyTime.gameObject.active = hourlyNewDescriptionText.gameObject.active;

			yield return new WaitForSeconds(0.5f);
		}
		
		hourlyNewDescriptionText.gameObject.active = false;
		
		updateDisplayTime = true;
		
		hourlyTime.gameObject.active = true;
		hourlyDescriptionText.gameObject.active = true;
		
		hourlyTimeLabel.color = Color.white;
		hourlyNewDescriptionTextLabel.color = Color.white;
		
		// Restoring the target re-arms the trigger for the next countdown to reach zero.
		referenceTime = "0:00:00";
		
	}
			
}
