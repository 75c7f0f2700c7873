/*
 * Plays the logo sound on start, then spawns star particles 2 s apart at each entry of positions,
 * with the size at the same index in sizes, cycling ten times.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class LogoPanelScript : MonoBehaviour {
	
	public MenuScript menuScript;
	
 	public Vector3[] positions;
	public float[] sizes;
	

	private Vector3 _pos;
	private float _scale;
	
	// Use this for initialization
	void Start () {

		menuScript.menuAudio.playSound(Resources.Load("Audio/Logo_SFX") as AudioClip, false, 1.0f);
		
		StartCoroutine (StarSequence());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator StarSequence() {
	
		for (int j = 0; j < 10; j++) {

			for (int i = 0; i < positions.Length; i++) {
				
				_pos = positions[i];
				// sizes needs at least as many entries as positions.
				_scale = sizes[i];
			
				GenericFunctionsScript.StarParticle(_pos, _scale);
				yield return new WaitForSeconds(2f);
			}	
		}
	}
	
}
