// The host's part: the placeholder asset bundles that WWW downloads from
// <dataPath>/<folder>/<name>.unity3d: Shared, Tracks/Track<n> and Cars/<Model>. Blank objects with
// the names and components the scripts load; no art.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Each method below turns text lines, in the same form the scenes use, into objects through
/// SceneBuilder.buildAssets and wraps them in an AssetBundle. serve is the only way in and picks
/// the bundle by the URL's folder and file name.
/// </summary>
public static class Bundles
{
	/// <summary>
	/// Radius of both half circles and the x of the two straights, which lie at x = 40 and x = -40.
	/// </summary>
	private const float HALF_WIDTH = 40;
	/// <summary>
	/// Half the length of each straight; with HALF_WIDTH the loop is 4 * 75 + 2 * π * 40 ≈ 551.33
	/// metres long.
	/// </summary>
	private const float HALF_STRAIGHT = 75;
	/// <summary>
	/// The waypoints are spread evenly over the loop, about 27.57 metres apart.
	/// </summary>
	private const int WAYPOINTS = 20;

	public static AssetBundle serve(string aUrl)
	{
		// For ".../Tracks/Track3.unity3d" the name is "Track3" and the folder, the last directory
		// of the path, is "Tracks".
		string tName = Path.GetFileNameWithoutExtension(aUrl);
		string tFolder = Path.GetFileName(Path.GetDirectoryName(aUrl));
		if(tFolder == "Shared" && tName == "Shared")
			return shared();
		if(tFolder == "Tracks" && tName.StartsWith("Track"))
			return track(tName);
		// Any name in the Cars folder gives a car bundle of that model; a URL that matches no case
		// gives null.
		if(tFolder == "Cars")
			return car(tName);
		return null;
	}

	/// <summary>
	/// aMore comes first in the asset array, then the built objects; aMain may be null, as shared
	/// and car pass it.
	/// </summary>
	private static AssetBundle bundle(GameObject aMain, IEnumerable<string> aLines, params UnityEngine.Object[] aMore)
	{
		List<UnityEngine.Object> tAssets = new List<UnityEngine.Object>(aMore);
		foreach(KeyValuePair<string, GameObject> tAsset in SceneBuilder.buildAssets(aLines))
		{
			// Only top-level objects, whose path has no '/', become assets; children such as
			// Destructible_Barrel/Piece0 are left out of the array.
			if(tAsset.Key.IndexOf('/') < 0)
				tAssets.Add(tAsset.Value);
		}
		return new AssetBundle(aMain, tAssets.ToArray());
	}

	private static AssetBundle shared()
	{
		List<string> t = new List<string>
		{
			"Firework_PS ParticleSystem duration=2",
			"BigFirework_PS ParticleSystem duration=3",
			"HitDestructible_PS ParticleSystem",
			"Barrel_PS ParticleSystem",
			"Crate_PS ParticleSystem",
			"PickUp_Shadow Renderer",
			"Destructible_Barrel Renderer Rigidbody BoxCollider material=Metal scale:1,1.2,1",
			"Destructible_Crate Renderer Rigidbody BoxCollider material=Wood scale:1.2,1.2,1.2",
			"Object_Cone Renderer Rigidbody BoxCollider constraints=FreezeAll scale:0.5,0.8,0.5",
		};
		foreach(string tPickUp in new string[] { "Nitro", "Invincible", "CashSmall", "CashBig", "Repair", "HiddenPackage" })
			t.Add("PickUp" + tPickUp + "_PS ParticleSystem");
		// This renderer list also holds the two firework triggers, which get no _PS effect above.
		foreach(string tPickUp in new string[] { "Nitro", "Invincible", "CashSmall", "CashBig", "Repair", "FireworkTrigger", "BigFireworkTrigger", "HiddenPackage" })
			t.Add("PickUp_" + tPickUp + " Renderer");
		// Five countdown objects, Countdown0 to Countdown4.
		for(int i = 0; i <= 4; i++)
			t.Add("Countdown" + i + "_Xref Renderer");
		foreach(string tHeight in new string[] { "-0.3", "0", "0.3" })
		{
			// Three pieces per destructible, at heights -0.3, 0 and 0.3 and named by that height,
			// e.g. "Piece-0.3"; each piece's line follows its parent's line.
			t.Add("Destructible_Barrel/Piece" + tHeight + " Renderer scale:0.5,0.3,0.5 pos:0," + tHeight + ",0");
			t.Add("Destructible_Crate/Piece" + tHeight + " Renderer scale:0.5,0.3,0.5 pos:0," + tHeight + ",0");
		}
		return bundle(null, t);
	}

	private static AssetBundle car(string aModel)
	{
		List<UnityEngine.Object> tTextures = new List<UnityEngine.Object>();
		// Four skins: for "Taxi" the textures are TaxiSkin1_Texture to TaxiSkin4_Texture, passed
		// to bundle as extra assets ahead of the prefab.
		for(int i = 1; i <= 4; i++)
		{
			Texture tTexture = new Texture();
			tTexture.name = aModel + "Skin" + i + "_Texture";
			tTextures.Add(tTexture);
		}
		return bundle(null, new string[] { aModel + "_Prefab Renderer Rigidbody BoxCollider scale:2,1.4,4.2", aModel + "_Prefab/RearLights Renderer pos:0,0,-0.5 scale:0.9,0.1,0.01" }, tTextures.ToArray());
	}

	/// <summary>
	/// A point of the loop at aDistance along it, with its driving direction: a stadium of two
	/// straights joined by half circles, driven counter-clockwise seen from above, with its start
	/// line in the middle of the right straight.
	/// </summary>
	private static Vector3 loop(float aDistance, out Vector3 aDirection)
	{
		float tCurve = Mathf.PI * HALF_WIDTH;
		float tLength = 4 * HALF_STRAIGHT + 2 * tCurve;
		// C#'s % keeps the sign of a negative distance, so the second % brings s into [0, length);
		// the added 75 puts distance 0 in the middle of the straight. Distance -6 gives s = 69,
		// and 570 gives s ≈ 93.67, about 18.67 past the start line.
		float s = ((aDistance + HALF_STRAIGHT) % tLength + tLength) % tLength;
		// Right straight at x = 40, with z running from -75 to 75.
		if(s < 2 * HALF_STRAIGHT)
		{
			aDirection = Vector3.forward;
			return new Vector3(HALF_WIDTH, 0, s - HALF_STRAIGHT);
		}
		s -= 2 * HALF_STRAIGHT;
		if(s < tCurve)
		{
			// Angle in radians along the far half circle: at 0 the point is (40, 0, 75) heading
			// +z, and at π it is (-40, 0, 75) heading -z.
			float a = s / HALF_WIDTH;
			aDirection = new Vector3(-Mathf.Sin(a), 0, Mathf.Cos(a));
			return new Vector3(HALF_WIDTH * Mathf.Cos(a), 0, HALF_STRAIGHT + HALF_WIDTH * Mathf.Sin(a));
		}
		s -= tCurve;
		if(s < 2 * HALF_STRAIGHT)
		{
			// Left straight at x = -40, driven from z = 75 down to -75.
			aDirection = -Vector3.forward;
			return new Vector3(-HALF_WIDTH, 0, HALF_STRAIGHT - s);
		}
		s -= 2 * HALF_STRAIGHT;
		// Near half circle from angle π to 2π: from (-40, 0, -75) heading -z round to (40, 0, -75)
		// heading +z, where the right straight begins again.
		float b = Mathf.PI + s / HALF_WIDTH;
		aDirection = new Vector3(-Mathf.Sin(b), 0, Mathf.Cos(b));
		return new Vector3(HALF_WIDTH * Mathf.Cos(b), 0, -HALF_STRAIGHT + HALF_WIDTH * Mathf.Sin(b));
	}

	/// <summary>
	/// An object placed on the loop at aDistance, aSide metres to the right, aHeight up, facing
	/// along it; with aUpAlong its up points along the loop instead, as a waypoint's does.
	/// </summary>
	private static string at(string aPath, float aDistance, float aSide, float aHeight, bool aUpAlong)
	{
		Vector3 tDirection;
		Vector3 tPoint = loop(aDistance, out tDirection);
		// Right of the driving direction in the horizontal plane: heading +z gives +x, and heading
		// -z gives -x.
		Vector3 tRight = new Vector3(tDirection.z, 0, -tDirection.x);
		tPoint = tPoint + tRight * aSide + Vector3.up * aHeight;
		// Yaw in degrees about y: 0 when heading +z, 90 when heading +x.
		float tYaw = (float)(Math.Atan2(tDirection.x, tDirection.z) * 180 / Math.PI);
		// The invariant culture keeps a decimal point whatever the locale. StartPos1 at distance
		// -6, side -3 and height 1 becomes "…/StartPos1 pos:37,1,-6 rot:0,0,0".
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} pos:{1:0.##},{2:0.##},{3:0.##} rot:{4},{5:0.##},0", aPath, tPoint.x, tPoint.y, tPoint.z, aUpAlong ? 90 : 0, tYaw);
	}

	private static AssetBundle track(string aName)
	{
		// For "Track3", n is "3", which goes into the hidden packages' names, and T is
		// "BaseTrack3/Track3".
		string n = aName.Substring("Track".Length);
		string T = "Base" + aName + "/" + aName;
		float tLength = 4 * HALF_STRAIGHT + 2 * Mathf.PI * HALF_WIDTH;
		List<string> t = new List<string>
		{
			"Base" + aName,
			T,
			T + "/Street Renderer pos:0,-0.5,0 scale:200,1,300",
			at(T + "/CountdownLights_Dummy", 0, 10, 5, false),
			at(T + "/PickUp_Nitro_01", 40, 0, 1, false),
			at(T + "/PickUp_Nitro_02", 300, 0, 1, false),
			at(T + "/PickUp_CashSmall_01", 70, 0, 1, false),
			at(T + "/PickUp_CashSmall_02", 200, 0, 1, false),
			at(T + "/PickUp_CashSmall_03", 450, 0, 1, false),
			at(T + "/PickUp_CashBig_01", 130, 0, 1, false),
			at(T + "/PickUp_Repair_01", 250, 0, 1, false),
			at(T + "/PickUp_Invincible_01", 350, 0, 1, false),
			at(T + "/PickUp_FireworkTrigger_A_01", 100, 0, 1, false),
			at(T + "/PickUp_BigFireworkTrigger_B_01", 400, 0, 1, false),
			at(T + "/Firework_A1_1", 100, 15, 5, false),
			at(T + "/Firework_A1_2", 110, 15, 5, false),
			at(T + "/Firework_A2_1", 120, 15, 5, false),
			at(T + "/BigFirework_B1_1", 400, 15, 8, false),
			at(T + "/BigFirework_B1_2", 410, 15, 8, false),
			at(T + "/BigFirework_B2_1", 420, 15, 8, false),
		};
		// Waypoint1 sits at distance 0, on the start line; each waypoint gets a pitch of 90 from
		// at, followed by its renderer words.
		for(int i = 1; i <= WAYPOINTS; i++)
			t.Add(at(T + "/Waypoint" + i, (i - 1) * tLength / WAYPOINTS, 0, 0, true) + " Renderer scale:16,0.1,0.1");
		// Two columns of four: integer division puts cars 1-2 at distance -6, 3-4 at -14, 5-6 at
		// -22 and 7-8 at -30, with odd cars 3 m left and even cars 3 m right.
		for(int i = 1; i <= 8; i++)
			t.Add(at(T + "/StartPos" + i, -6 - 8 * ((i - 1) / 2), (i % 2 == 1) ? -3 : 3, 1, false));
		for(int i = 1; i <= 3; i++)
		{
			// Hidden packages lie at 160, 320 and 480, 2 m right; cones lie at 210, 360 and 510, 6
			// m right.
			t.Add(at(T + "/PickUp_HiddenPackage_T" + n + "P" + i, 160 * i, 2, 1, false));
			t.Add(at(T + "/Object_Cone_0" + i, 60 + 150 * i, 6, 0.4f, false));
		}
		for(int i = 1; i <= 5; i++)
		{
			t.Add(at(T + "/Destructible_Barrel_0" + i, 20 + 100 * i, 0, 0.6f, false));
			// Barrels lie at 120 to 520 and crates at 170 to 570; the last crate wraps through
			// loop's modulo to about 18.7 m past the start line.
			t.Add(at(T + "/Destructible_Crate_0" + i, 70 + 100 * i, 0, 0.6f, false));
		}
		Dictionary<string, GameObject> tTrack = SceneBuilder.buildAssets(t);
		// Only the base object is passed, with no further asset array.
		return new AssetBundle(tTrack["Base" + aName]);
	}
}
