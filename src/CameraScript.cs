using UnityEngine;

// TODO issue 7: CameraScript
public class CameraScript : MonoBehaviour
{
	public CarScript followedCar;
	public bool reverseCarCamera;
	public void doCarCamera() { }
	public void doCameraCompleteLoop() { }
	public void doFinalZoomOut() { }
	public void pauseGame() { }
}
