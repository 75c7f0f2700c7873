using UnityEngine;

// TODO issue 5: MedalsPanelScript
public class MedalsPanelScript : MonoBehaviour
{
	public void OnMedalsPanel() { }
}
