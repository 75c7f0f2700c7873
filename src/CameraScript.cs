using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race camera on the "Main Camera". It flies around the player car for the intro, which
/// ends by itself after one round, and chases the car from doCarCamera on. After the finish it
/// turns to face the car (reverseCarCamera), pulls up and away for the results, or circles the
/// car for the complete screen. Its distances and speeds are in the Misc table.
/// </summary>
public class CameraScript : MonoBehaviour
{
	public CarScript followedCar;
	public bool reverseCarCamera;
	
	private enum pModes
	{
		INTRO = 1,
		CAR,
		ZOOM_OUT,
		COMPLETE_LOOP
	}
	private int pMode = (int)pModes.INTRO;
	
	private Globals pGlobals;
	private Dictionary<string, DicEntry> pMisc;
	
	/// <summary>
	/// Degrees around the car, for the intro and the complete loop.
	/// </summary>
	private float pAngle;
	private float pZoom;
	
	void Start()
	{
		pGlobals = Globals.getInstance();
		pMisc = pGlobals.sharedText["Misc"].d;
		// The race music and the interface sounds play on this camera.
		pGlobals.data.interfaceAudio = GetComponent<GlobalAudio>();
		snap();
	}
	
	public void doCarCamera()
	{
		pMode = (int)pModes.CAR;
	}
	
	public void doFinalZoomOut()
	{
		pMode = (int)pModes.ZOOM_OUT;
		pZoom = 0;
	}
	
	public void doCameraCompleteLoop()
	{
		pMode = (int)pModes.COMPLETE_LOOP;
	}
	
	/// <summary>
	/// The paused view shows the car framed: the camera jumps to where it was heading.
	/// </summary>
	public void pauseGame()
	{
		snap();
	}
	
	void LateUpdate()
	{
		float tDelta = Time.deltaTime;
		switch(pMode)
		{
			case (int)pModes.INTRO:
				pAngle += pMisc["CameraIntroSpeed"].f * tDelta;
				snap();
				if(pAngle >= 360)
				{
					pGlobals.trackScript.skipIntroCamera(false);
				}
				return;
			
			case (int)pModes.COMPLETE_LOOP:
				pAngle += pMisc["CameraIntroSpeed"].f * tDelta;
				snap();
				return;
			
			case (int)pModes.ZOOM_OUT:
				pZoom += pMisc["CameraZoomOutSpeed"].f * tDelta;
				break;
		}
		transform.position = Vector3.Lerp(transform.position, target(), pMisc["CameraSmooth"].f * tDelta);
		lookAtCar();
	}
	
	private void snap()
	{
		transform.position = target();
		lookAtCar();
	}
	
	private void lookAtCar()
	{
		transform.LookAt(followedCar.transform.position + Vector3.up * pMisc["CameraLookHeight"].f);
	}
	
	/// <summary>
	/// Behind and above the car, or in front of it once reversed; around it for the intro and the
	/// complete loop.
	/// </summary>
	private Vector3 target()
	{
		Vector3 tCar = followedCar.transform.position;
		Vector3 tForward = followedCar.transform.forward;
		Vector3 tBack = -new Vector3(tForward.x, 0, tForward.z).normalized;
		if(pMode == (int)pModes.INTRO || pMode == (int)pModes.COMPLETE_LOOP)
		{
			return tCar + Quaternion.AngleAxis(pAngle, Vector3.up) * (tBack * pMisc["CameraIntroDistance"].f) + Vector3.up * pMisc["CameraIntroHeight"].f;
		}
		float tSide = reverseCarCamera ? -1 : 1;
		return tCar + tBack * (tSide * (pMisc["CameraDistance"].f + pZoom)) + Vector3.up * (pMisc["CameraHeight"].f + pZoom);
	}
}
