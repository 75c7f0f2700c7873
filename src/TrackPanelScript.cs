/*
 * Resets and re-animates the track selection panel. On the first frame, Update runs UpdateTracks
 * once, and later OnTrackPanel calls run it again. UpdateTracks locks every child of trackButtons:
 * it sets zero scale, disables the collider, routes clicks to "Locked" and writes numbered labels.
 * It then unlocks the entries listed under "UnlockedTracks", hides the hourly button, clears
 * objects tagged PanelDynamic and starts a coroutine. The coroutine scales the buttons in one at a
 * time, enables the colliders of unlocked tracks, brings in the hourly button, attaches progress
 * widgets and finally shows the back and branding buttons. TrackPanelOut hides the header and
 * buttons and shrinks the panel to zero.
 */
using UnityEngine;
using System.Collections;

public class TrackPanelScript : MonoBehaviour {
	
	private MenuScript menuScript;
	
	public GameObject trackPanel;
	
	public GameObject backButton;
	public GameObject brandingButton;
	public GameObject hourlyButton;
	public GameObject trackBackground;
	public GameObject trackButtons;
	public GameObject trackHeader;
	public GameObject trackProgressPrefab;
	
	/// <summary>
	/// The flag stays true until the first Update, so an OnTrackPanel call before then does nothing
	/// instead of running a second time.
	/// </summary>
	bool pRunUpdateTracks = true;
	
	void Awake () {
		menuScript = GameObject.Find("Menu").GetComponent<MenuScript>();
		pRunUpdateTracks = true;
		
	}
	
	public void OnTrackPanel() {
		if(!pRunUpdateTracks) UpdateTracks();
	}
	
	public void Update() {
		if(pRunUpdateTracks) {
			UpdateTracks();		
			pRunUpdateTracks = false;
		}
	}
	
	private void UpdateTracks() {
		Localization l = GameObject.Find("Localization").GetComponent<Localization>();
		trackButtons.SetActiveRecursively(true);
		int _tctr = 0;
		foreach(Transform child in trackButtons.transform)
		{
			// Old tweens are removed so the coroutine can attach fresh ones that grow each button
			// from zero scale.
			if(child.GetComponent<TweenScale>()) Destroy(child.GetComponent<TweenScale>());
			Debug.Log ("TweenScale for "+child.name+" deleted.");
			child.localScale = new Vector3(0, 0, 0);
			Debug.Log ("Localscale for "+child.name+" set to 0.");
			BoxCollider bc = child.GetComponent<BoxCollider>();
			bc.enabled = false;
			UIButtonMessage btmsg = child.GetComponent<UIButtonMessage>();
			// Every button starts locked, and only entries in "UnlockedTracks" get their own
			// handler name back below.
			btmsg.functionName = "Locked";
			child.transform.Find("Locked").gameObject.active = true;
			child.transform.Find("TrackThumbLocked").gameObject.active = true;
			UISlicedSprite usp = child.transform.Find("TrackThumbLocked").GetComponent<UISlicedSprite>();
			usp.color = new Color(0.5f, 0.5f, 0.5f, 1);
			
			_tctr++;
			UILabel lbl = child.transform.Find("Label").GetComponent<UILabel>();
			// Labels follow child order: the first child reads the "TrackText" string followed by
			// " 1", and so on.
			lbl.text = l.Get("TrackText")+" "+_tctr.ToString();
			UILabel lblS = child.transform.Find("LabelStroke").GetComponent<UILabel>();
			lblS.text = l.Get("TrackText")+" "+_tctr.ToString();
		}
		
		foreach(DicEntry p in menuScript.pGlobals.globalsText["UnlockedTracks"].l)
		{	
			// This relies on the naming "<entry>Button". Colliders stay disabled here and are
			// enabled in the coroutine only after the scale-in.
			GameObject thisTrack = GameObject.Find(p.s+"Button");
			UIButtonMessage btmsg = thisTrack.GetComponent<UIButtonMessage>();
			btmsg.functionName = p.s + "Button";
			thisTrack.transform.Find("Locked").gameObject.active = false;
			thisTrack.transform.Find("TrackThumbLocked").gameObject.active = false;
		}
		
		hourlyButton.transform.localScale = new Vector3(0, 0, 0);
		hourlyButton.GetComponent<BoxCollider>().enabled = false; // lock hourly button
		if(hourlyButton.GetComponent<TweenScale>()) Destroy(hourlyButton.GetComponent<TweenScale>()); // delete any tweenscales
		
		// Tagged dynamic objects are destroyed before the sequence below adds new content.
		GameObject[] dynamicObjects = GameObject.FindGameObjectsWithTag("PanelDynamic");
		foreach(GameObject child in dynamicObjects) {
			Destroy (child);
		}
		
		menuScript.pGlobals.data.skipToTrackSelect = false;
		
		StartCoroutine(TrackButtonsSequence());
		
	}
	
	private IEnumerator TrackButtonsSequence() {
		trackBackground.gameObject.active = true;
		trackHeader.gameObject.active = true;
		menuScript.AnimateHeader("TrackHeader");
		
		yield return new WaitForSeconds(0.5f);
		
		// animate in the track buttons
		foreach(Transform child in trackButtons.transform)
		{
			// Each tween lasts 0.05 s, and tweens start 0.1 s apart, so n buttons take about 0.1·n
			// seconds to appear.
			TweenScale _ts = child.gameObject.AddComponent<TweenScale>();
			_ts.duration = 0.05f;
			_ts.from = new Vector3(0, 0, 0);
			_ts.method = UITweener.Method.EaseOut;
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.1f);
		
		// check which tracks are unlocked
		foreach(DicEntry _track in menuScript.pGlobals.globalsText["UnlockedTracks"].l)
		{	
			// Enabling the colliders after every button has grown keeps unlocked tracks from being
			// clicked mid-animation.
			GameObject _go = GameObject.Find(_track.s+"Button");
			BoxCollider _bc = _go.GetComponent<BoxCollider>();
			_bc.enabled = true;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// hourly button
		hourlyButton.gameObject.active = true;
		hourlyButton.GetComponent<HourlyButtonScript>().OnHourlyButton();
		
		// This looks up the button by the name "HourlyButton" rather than through the hourlyButton
		// field.
		TweenScale _tsH = GameObject.Find("HourlyButton").AddComponent<TweenScale>();
		_tsH.duration = 0.05f;
		_tsH.from = new Vector3(0, 0, 0);
		_tsH.method = UITweener.Method.EaseOut;
		
		yield return new WaitForSeconds(0.01f);
		
		// Any colour tween is removed, and the background is then forced to white.
		if(hourlyButton.transform.Find("HourlyButtonBackground").gameObject.GetComponent<TweenColor>())
			Destroy(hourlyButton.transform.Find("HourlyButtonBackground").gameObject.GetComponent<TweenColor>());
		
		UISprite hourlyButtonSprite = hourlyButton.transform.Find("HourlyButtonBackground").gameObject.GetComponent<UISprite>();
		hourlyButtonSprite.color = Color.white;
		
		yield return new WaitForSeconds(0.2f);
		
		hourlyButton.GetComponent<BoxCollider>().enabled = true;
		
		UpdateTrackProgress();

		yield return new WaitForSeconds(0.2f);
		
		// back button
		backButton.SetActiveRecursively(true);
		brandingButton.SetActiveRecursively(true);
			
	}
	
	private void UpdateTrackProgress() {
		// add progress track widget to the track buttons
		for(int i = 1; i < 7; i++) {
			
			GameObject newProgressTrack = Instantiate(trackProgressPrefab) as GameObject;
			Transform newProgressTransform = newProgressTrack.GetComponent<Transform>();
			
			GameObject _button = GameObject.Find("Track"+i.ToString()+"Button");
			
			newProgressTransform.parent = _button.transform;
			
			newProgressTransform.localPosition = new Vector3(1, 1, -1);
			newProgressTransform.localScale = new Vector3(1, 1, 1);
			newProgressTrack.GetComponent<TrackProgress>().track = "Track"+i.ToString();
		}
		
	}
	
	public void TrackPanelOut() {
		trackHeader.gameObject.active = false;
		backButton.SetActiveRecursively(false);
		brandingButton.SetActiveRecursively(false);
		
		// The existing tween is removed first so that only the new shrink tween drives the panel's
		// scale.
		if(trackPanel.gameObject.GetComponent<TweenScale>()) Destroy(trackPanel.gameObject.GetComponent<TweenScale>());
		TweenScale _ts = trackPanel.gameObject.AddComponent<TweenScale>();
		_ts.duration = 0.3f;
		_ts.to = new Vector3(0, 0, 0);
		_ts.method = UITweener.Method.EaseIn;
		
		
	}
	
}
