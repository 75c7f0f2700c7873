using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reflection on the car's material (high details only): a camera at the car renders the
/// surroundings into a cubemap every so often while the car drives.
/// </summary>
public class CarCubeMap : MonoBehaviour
{
	private Cubemap pCubemap;
	private Camera pCamera;
	private float pInterval;
	private float pTimeLeft;
	
	void Start()
	{
		Dictionary<string, DicEntry> tMisc = Globals.getInstance().sharedText["Misc"].d;
		pInterval = tMisc["CubeMapInterval"].f;
		pCubemap = new Cubemap(tMisc["CubeMapSize"].i, TextureFormat.RGB24, false);
		GameObject tCamera = new GameObject("CubeMapCamera");
		pCamera = tCamera.AddComponent<Camera>();
		pCamera.enabled = false;
		renderer.material.SetTexture("_Cube", pCubemap);
	}
	
	void LateUpdate()
	{
		pTimeLeft -= Time.deltaTime;
		if(pTimeLeft > 0)
		{
			return;
		}
		pTimeLeft = pInterval;
		pCamera.transform.position = transform.position;
		pCamera.RenderToCubemap(pCubemap);
	}
}
