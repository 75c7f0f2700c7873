/*
 * Runs the medals panel as a timed reveal. OnMedalsPanel starts a coroutine that shows the
 * background and header, has MenuScript animate the header, then reveals ten medals in turn. Each
 * medal takes its progress text and sprite from the medal manager and pops in from zero scale. The
 * back and branding buttons appear last.
 */
using UnityEngine;
using System.Collections;

public class MedalsPanelScript : MonoBehaviour {
	
	public GameObject backButton;
	public GameObject brandingButton;
	public GameObject medalsBackground;
	public GameObject medalsHeader;
	public GameObject medals;
	
	MenuScript menuScript;
	
	void Awake() {	
		// The scene must hold an object named Menu with a MenuScript; its pGlobals supplies the
		// medal manager.
		menuScript = GameObject.Find("Menu").GetComponent<MenuScript>();
	}
	
	public void OnMedalsPanel () {
		StartCoroutine (MedalsSequence());
	}
	
	/// <summary>
	/// Header first, then the ten medals one by one with their progress, an obtained medal showing
	/// its own sprite and the others a locked one; back and branding buttons last.
	/// </summary>
	IEnumerator MedalsSequence() {
		
		medalsBackground.gameObject.active = true;
		medalsHeader.gameObject.active = true;
		
		menuScript.AnimateHeader("MedalsHeader");
		
		yield return new WaitForSeconds (0.5f);
		
		medals.gameObject.active = true;
		
		for (int i = 1; i <= 10; i++) {
			
			GameObject tMedal = GenericFunctionsScript.FindChild(medals, "Medal" + i);
			tMedal.SetActiveRecursively(true);
			
			GenericFunctionsScript.FindChild(tMedal, "Progress").GetComponent<UILabel>().text = menuScript.pGlobals.medalManager.getMedalProgression(i);
			tMedal.GetComponent<UISprite>().spriteName = menuScript.pGlobals.medalManager.isMedalObtained(i) ? "Medal" + i : "MedalLocked";
			
			if(tMedal.GetComponent<TweenScale>())
			{
				// Removes a scale tween left by an earlier opening, so each opening plays a fresh
				// pop.
				Destroy(tMedal.GetComponent<TweenScale>());
			}
			
			// The added tween plays straight away and grows the medal from zero to the default end
			// scale of one in 0.05 seconds.
			TweenScale _ts = tMedal.AddComponent<TweenScale>();
			_ts.duration = 0.05f;
			_ts.from = new Vector3(0,0,0);
			_ts.method = UITweener.Method.EaseOut;
			
			yield return new WaitForSeconds (0.1f);
		}
		
		// Ten medals at 0.1 seconds each take one second, so the buttons appear about 1.7 seconds
		// after the panel opens.
		yield return new WaitForSeconds (0.2f);
		backButton.SetActiveRecursively(true);
		brandingButton.SetActiveRecursively(true);
	}
}
