/*
 * Opens the how-to-play panel. OnHowToPlayPanel shrinks the pick-ups group to zero and starts a
 * coroutine that shows the background and header and animates the header. After 0.5 s the controls
 * and pick-ups grow from zero over 0.1 s, and the back and branding buttons appear 0.3 s later.
 */
using UnityEngine;
using System.Collections;

public class HowToPlayPanelScript : MonoBehaviour {
	
	public GameObject backButton;
	public GameObject brandingButton;
	public GameObject howToPlayBackground;
	public GameObject howToPlayControls;
	public GameObject howToPlayHeader;
	public GameObject howToPlayPickUps;
	
	MenuScript menuScript;
	
	void Awake() {	
		menuScript = GameObject.Find("Menu").GetComponent<MenuScript>();
	}

	public void OnHowToPlayPanel () {
	
		// if TweenScale is present, then destroy it so not to mess it
		if(howToPlayPickUps.GetComponent<TweenScale>())
		{
			Destroy(howToPlayPickUps.GetComponent<TweenScale>());
			
		}
		
		// Collapsing it here keeps the pick-ups hidden during the 0.5 s wait before the coroutine
		// grows them.
		howToPlayPickUps.transform.localScale = new  Vector3(0,0,0);
		
		StartCoroutine (HowToPlaySequence());
	}
	
	IEnumerator HowToPlaySequence(){
		
		howToPlayBackground.gameObject.active = true;
		howToPlayHeader.gameObject.active = true;
		
		menuScript.AnimateHeader("HowToPlayHeader");
		
		yield return new WaitForSeconds (0.5f);
		
		howToPlayControls.SetActiveRecursively(true);
		
		// if TweenScale is present, then destroy it so not to mess it
		if(howToPlayControls.GetComponent<TweenScale>())
		{
			Destroy(howToPlayControls.GetComponent<TweenScale>());
			
		}
				
		howToPlayControls.transform.localScale = new  Vector3(0,0,0);
		
		TweenScale _ts = howToPlayControls.gameObject.AddComponent<TweenScale>();
		_ts.duration = 0.1f;
		_ts.from = new Vector3(0,0,0);
		_ts.method = UITweener.Method.EaseOut;
		
		howToPlayPickUps.SetActiveRecursively(true);
		
		// if TweenScale is present, then destroy it so not to mess it
		if(howToPlayPickUps.GetComponent<TweenScale>())
		{
			Destroy(howToPlayPickUps.GetComponent<TweenScale>());
			
		}
				
		howToPlayPickUps.transform.localScale = new  Vector3(0,0,0);
		
		TweenScale _ts2 = howToPlayPickUps.gameObject.AddComponent<TweenScale>();
		_ts2.duration = 0.1f;
		_ts2.from = new Vector3(0,0,0);
		_ts2.method = UITweener.Method.EaseOut;
		
		yield return new WaitForSeconds (0.3f);
		brandingButton.SetActiveRecursively(true);
		backButton.SetActiveRecursively(true);
	}
	
}
