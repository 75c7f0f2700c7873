using UnityEngine;

public class DontDestroyMe : MonoBehaviour {

	/// <summary>
	/// Keeps this object across scene loads; reloading a scene that holds it adds another copy.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad(gameObject);	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
