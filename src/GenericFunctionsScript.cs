using System.Collections.Generic;
using UnityEngine;

// TODO issue 5: GenericFunctionsScript
public class GenericFunctionsScript : MonoBehaviour
{
	public static void Fade(string aName) { }
	public static GameObject FindChild(GameObject aParent, string aName) { return null; }
	public static void Medal(int aMedal) { }
	public static void StarParticle(Vector3 aPosition, float aScale) { }
	public static void ToggleFullScreen() { }
	public static Dictionary<string, float> getUpgradeForCar(string aCar) { return null; }
	public static string convertTimeToStringMSSCC(float aSeconds) { return string.Empty; }
}
