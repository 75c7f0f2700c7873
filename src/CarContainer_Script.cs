/*
 * Shows a car picture on this object's UISprite; it starts on a fixed sprite, and UpdateCar swaps
 * it by name.
 */
using UnityEngine;


public class CarContainer_Script : MonoBehaviour {
	
	public UISprite target;	
	private string newCar;
	
	void Awake(){		
		target = this.GetComponent<UISprite>();		
		if (target == null){			
			Debug.Log("Component not found!");			
			return;		
		}		
		target.spriteName = "CarOne1";
	}
	
	public void UpdateCar(string spriteName){
		target.spriteName = spriteName;	
	}

}
