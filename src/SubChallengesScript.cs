/*
 * Builds one UI row per sub-challenge name held in the shared global data, then refreshes each
 * row's progress text and marks completed entries with a check, colour changes and a sound. Rows
 * are built only when the global challenge value is not -1. Pressing U reruns the refresh. Both
 * passes find rows by scene-wide name lookup, so each sub-challenge name must match exactly one
 * object in the scene.
 */
using UnityEngine;

public class SubChallengesScript : MonoBehaviour {
	
	public GameObject subChallengePrefab, checkPrefab;
	private Vector3 _pos;
	public Transform parent;
	public InterfaceScript interfaceScript;
	private Globals pGlobals;
	
	// Use this for initialization
	void Start () {
		pGlobals = Globals.getInstance();
		
		if(pGlobals.data.challenge != -1) {
			InitSubChallenges();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp("u")) {
			UpdateSubChallenges();
		}
	}
	
	public void InitSubChallenges()
	{
		int _ctr = 0;
		foreach(string s in pGlobals.data.subChallenges) {
			GameObject newChallenge = Instantiate(subChallengePrefab) as GameObject;
			newChallenge.name = s;
			GameObject childLabel;
			
			Transform newChallengeTransform = newChallenge.GetComponent<Transform>();
			newChallengeTransform.parent = parent;
			newChallengeTransform.localScale = new Vector3(1, 1, 1);
			// _pos is a field reused for every row, and only its y changes, so x and z stay zero;
			// for example, the third row (_ctr 2) sits at y = -80 under parent.
			_pos.y = _ctr * -40;
			newChallengeTransform.localPosition = _pos;
			
			// The row is found again through a scene lookup by the name just assigned, not through
			// newChallenge.
			childLabel =  GenericFunctionsScript.FindChild(GameObject.Find(s), "SubChallengeLabel");
			childLabel.AddComponent<UILocalize>().key = s + "Text";
			
			_ctr++;
		}
		
		UpdateSubChallenges();
	}
	
	public void UpdateSubChallenges() {
		UILabel _progressLabel;
		GameObject _sc;
		foreach(string s in pGlobals.data.subChallenges) {
			_sc = GameObject.Find(s);
			_progressLabel = _sc.transform.Find("SubChallengeProgress").GetComponent<UILabel>();
			// The text comes straight from the track's sub-challenge manager for that name.
			_progressLabel.text = pGlobals.trackScript.trackManager.subChallengeManager.getProgress(s);
		}
		
		
		// This runs for every name in the completed list on each call, so the sound and check
		// tween repeat for all of them whenever the refresh runs.
		foreach(string s in pGlobals.data.completedSubChallenges) {
			Debug.Log("Subchallenge: "+s+" completed!");
			_sc = GameObject.Find(s);
			
			_sc.transform.Find("SubChallengeCheck").GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
			_sc.transform.Find("SubChallengeCheck").GetComponent<TweenScale>().enabled = true;
			// Zero alpha hides the progress text, and the "complete" label is shown in its place.
			_sc.transform.Find("SubChallengeProgress").GetComponent<UILabel>().color = new Color(0,0,0,0);
			_sc.transform.Find("SubChallengeLabel").GetComponent<UILabel>().color = new Color(1,1,1,1);
			_sc.transform.Find("SubChallengeProgressComplete").GetComponent<UILabel>().color = new Color(1,1,1,1);
			interfaceScript.interfaceAudio.playSound(Resources.Load("Audio/CompleteCup_SFX") as AudioClip, false, 1f);
		}
		
	}
	
	
}
