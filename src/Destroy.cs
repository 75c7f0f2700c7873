/*
 * Lets a UI message destroy this object, now or after five seconds.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

	public void DestroyMe(){
	Destroy(gameObject);
	}
	
	public void DestroyMeDelayed(){
		Destroy(gameObject, 5);
	}

}
