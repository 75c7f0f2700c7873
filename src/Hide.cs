/*
 * HideMe deactivates this object and all of its children.
 */
using UnityEngine;

public class Hide:MonoBehaviour {
	
	void HideMe() {
		gameObject.SetActiveRecursively(false);
	}
}
