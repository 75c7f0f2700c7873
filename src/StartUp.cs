/*
 * Awake picks the starting screen from startUp. "Menu" hides the interface tree and shows the menu
 * with its camera, and "Interface" hides the menu and shows the interface with its camera, anchor
 * and panel. Other values change nothing.
 */
using UnityEngine;

public class StartUp : MonoBehaviour {

	public string startUp;
	
	public GameObject myInterface;
	public GameObject myCamera;
	public GameObject myAnchor;
	public GameObject myInterfacePanel;
	public GameObject myMenu;
	
	void Awake() {
		
		switch (startUp)	{
			
			case "Menu":
				
				myInterface.SetActiveRecursively(false);
				myInterface.GetComponent<InterfaceScript>().enabled = true;
	
				myMenu.gameObject.active = true;
				myMenu.transform.Find("Camera").gameObject.active = true;
				break;
				
			case "Interface":
				
				myMenu.SetActiveRecursively(false);
				myInterface.gameObject.active = true;
				myInterface.GetComponent<InterfaceScript>().enabled = true;	
				myCamera.gameObject.active = true;
				myAnchor.gameObject.active = true;
				myInterfacePanel.gameObject.active = true;
				
				break;
		}
	}
}
