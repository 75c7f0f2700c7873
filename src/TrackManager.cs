using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//! With this class TRACK ELEMENTS can be controlled
/*!
  Examples of TRACK ELEMENTS are:
  - way points,
  - pick ups,
  - track objects,
  - cars,
  - camera
*/
public class TrackManager
{
	//!> Way points
	// Way points are identified by its number.
	public GameObject[] waypoints;
	public float[] waypointHalfLength;
	//!> Number of way points actually on the field.
	public int numWaypoints;
	public float[] angleWayPoints;

	// number of subequent way points in which the car has to have the same orientation and is able to drive with competitive acceleration level
	private const int ADVISEDSPEEDOFFSETAHEAD = 0;
	private const int ADVISEDSPEEDLENGTH = 6;

	private Globals pGlobals;
	//!> List of all cars, identified via class CarScript.
	private List<CarScript> pAllCars;
	//!> Player car.
	public CarScript playerCar;
	//!> Main Camera.
	public GameObject camera;
	//!> Sub challenge manager.
	public SubChallengeManager subChallengeManager;
	//!> Car start positions.
	// starting grid, are set statically, number not variable!
	private Transform[] startPositions;
	//!> Number of car start positions actually on field.
	private int pNumStartPositions;
	private List<GameObject> pPickUps;
	private List<GameObject> pDestructibles;
	private List<GameObject> pObjects;
	private List<GameObject> pHiddenPackages;
	//!> Active pick ups
	// are consumed after interaction with player car
	private List<GameObject> pActivePickUps;
	//!> Holds whether the player car was driving the wrong way in the previous update.
	private bool pPrevPlayerCarWrongWay;
	//!> Delay between the player car's explosion and the start of the slow motion.
	private float pDelayCarExpDelay;

	public TrackManager()
	{
	
	}

	public void initialize()
	{
		pGlobals = Globals.getInstance();
		
		waypoints = new GameObject[1000];
		waypointHalfLength = new float[1000];
		angleWayPoints = new float[1000];
		pAllCars = new List<CarScript>();
		startPositions = new Transform[17];
		pPickUps = new List<GameObject>();
		pDestructibles = new List<GameObject>();
		pObjects = new List<GameObject>();
		pHiddenPackages = new List<GameObject>();
		pActivePickUps = new List<GameObject>();

		int waypointIndex = -1;
		CarScript cTmpCarScript = null;
		UnityEngine.Object[] cObjects = GameObject.FindSceneObjectsOfType(typeof(GameObject));
		
		int numAiCars = 0;
		List<GameObject> tRoadGameObjects = new List<GameObject>();
		
		foreach (GameObject cGameObject in cObjects)
		{
			// Branch order matters: a name matching several patterns is handled only by the first
			// one, so "Waypoint" wins over every later test.
			if (cGameObject.name.IndexOf("Waypoint") >= 0)
			{
				cGameObject.active = false;
				// The eight characters after the match are skipped, so a name like "Waypoint12"
				// yields 12; int.Parse throws if the rest is not a plain integer. Slots 0 to 999
				// only.
				waypointIndex = int.Parse(cGameObject.name.Substring(8));
				if (waypointIndex >=0 && waypointIndex <= 999)
				{
					waypoints[waypointIndex] = cGameObject;
					// Half the bounding box diagonal, used by the AI to scale a car's sideways
					// offset across the track.
					waypointHalfLength[waypointIndex] = cGameObject.renderer.bounds.extents.magnitude;
				}
				else
				{
					throw new UnityException("Way point number " + waypointIndex + " is out of bounds!");
				}
				// numWaypoints counts found objects, not the highest index; later loops assume
				// waypoints are numbered 1..numWaypoints with no gaps, so a missing number leaves
				// a null slot that is dereferenced.
				numWaypoints++;
			}
			else if (cGameObject.name.IndexOf("PickUp_") >= 0)
			{
				int hiddenPackageIndex = cGameObject.name.IndexOf("HiddenPackage_");
				if (hiddenPackageIndex >= 0)
				{
					// save temporal a reference to the hidden package
					pHiddenPackages.Add(cGameObject);
				}
				else
				{
					// put pickup on list, to be activated later
					// but ingnore GHostCars, they should be deactivated at all time because contains assets for AI cars
					if(cGameObject.name.Contains("Ghost") == false)
					{
						pPickUps.Add(cGameObject);
					}
				}
			}
			else if (cGameObject.name.IndexOf("Destructible_") >= 0)
			{
				// get rid of "_XX" (number) at the end of the name
				cGameObject.name = cGameObject.name.Substring(0, cGameObject.name.Length - 3);
				// put destructible object on list, to be activated later
				pDestructibles.Add(cGameObject);
			}
			else if (cGameObject.name.IndexOf("Object_") >= 0)
			{
				// get rid of "_XX" (number) at the end of the name
				cGameObject.name = cGameObject.name.Substring(0, cGameObject.name.Length - 3);
				// put object on list, to be activated later
				pObjects.Add(cGameObject);
			}
			else if (cGameObject.name.IndexOf("Street") >= 0)
			{			
				tRoadGameObjects.Add(cGameObject);
				cGameObject.AddComponent<MeshCollider>();
				cGameObject.collider.material = pGlobals.trackPhysicMaterial;
			}
			else if (cGameObject.name.IndexOf("InvisibleWall") >= 0)
			{
				cGameObject.AddComponent<MeshCollider>();
				cGameObject.collider.material = pGlobals.trackPhysicMaterial;
			}
			else if (cGameObject.name.IndexOf("Buildings") >= 0)
			{
				cGameObject.AddComponent<MeshCollider>();
				cGameObject.collider.material = pGlobals.trackPhysicMaterial;
			}
			else if (cGameObject.name.IndexOf("Boeing") >= 0)
			{
				cGameObject.AddComponent<MeshCollider>();
				cGameObject.collider.material = pGlobals.trackPhysicMaterial;
			}
			else if (cGameObject.name.IndexOf("_AI") >= 0)
			{
				cTmpCarScript = (CarScript)cGameObject.AddComponent("CarScript");
				
				numAiCars++;
				cTmpCarScript.setStartPosition(numAiCars);
				pAllCars.Add(cTmpCarScript);
			}
			else if (cGameObject.name.IndexOf("_Player") >= 0)
			{
				playerCar = (CarScript)cGameObject.AddComponent("CarScript");
				playerCar.rearLightsEnabled = true;
				playerCar.playGroundSound = true;
				playerCar.trackBonus = true;
				pAllCars.Add(playerCar);
			}
			else if (cGameObject.name.Equals("Main Camera"))
			{
				camera = cGameObject;
			}
			else if(cGameObject.name.IndexOf("StartPos") >= 0)
			{
				// The same eight-character skip as for waypoints.
				waypointIndex = int.Parse(cGameObject.name.Substring(8));
				if (waypointIndex >=0 && waypointIndex <= 16)
				{
					startPositions[waypointIndex] = cGameObject.transform;
				}
				else
				{
					throw new UnityException("Start position number " + waypointIndex + " is out of bounds!");
				}
				pNumStartPositions++;
			}
		}

		// The player always starts behind all AI cars: with 3 AI cars numbered 1..3, the player
		// gets slot 4.
		playerCar.setStartPosition(numAiCars+1);
		
		// compute way-point's curvature
		int cShiftedIndex;
		Vector3 tUp;
		Vector2 teUp2;
		Vector2 teUp2Prev;
		Vector3 tePositionPrev;
		float teV;
		float teV2;
		// Curvature per waypoint: the average turn angle per metre over ADVISEDSPEEDLENGTH
		// consecutive waypoints, wrapping past numWaypoints back to 1. With 6 waypoints there are
		// 5 steps, hence the divisor of 5; for example 5 steps of 10 degrees over 20 m each give
		// 0.5 per metre.
		for (int cBaseIndex = 1;cBaseIndex <= numWaypoints;++cBaseIndex)
		{
			teV				= 0.0f;
			// Sentinel marking "no previous waypoint yet" so the first sample adds no angle.
			teUp2Prev		= new Vector2(-1000.0f, -1000.0f);
			tePositionPrev	= new Vector3(-1000.0f, -1000.0f, -1000.0f);
			for (int cIndex = 0;cIndex < ADVISEDSPEEDLENGTH;++cIndex)
			{
				// index of way point test properties
				cShiftedIndex = cBaseIndex + cIndex;
				if(cShiftedIndex > numWaypoints)
				{
					cShiftedIndex -= numWaypoints;
				}
				if(cShiftedIndex < 1)
				{
					cShiftedIndex += numWaypoints;
				}
				
				// get the test properties
				tUp				= waypoints[cShiftedIndex].transform.up;
				teUp2			= new Vector2(tUp.x, tUp.z);
				if(teUp2Prev.x > -999)
				{
					// got the curvature step as angle increment difference with respect to the look ahead distance
					teV2 = Vector3.Angle(teUp2, teUp2Prev) / Vector3.Distance(waypoints[cShiftedIndex].transform.position, tePositionPrev);
					
					teV += teV2;
				}
				teUp2Prev	= teUp2;
				tePositionPrev = waypoints[cShiftedIndex].transform.position;
			}
			
			teV /= ADVISEDSPEEDLENGTH - 1;
			angleWayPoints[cBaseIndex] = teV;
		}

		// Instantiate destructible objects
		{
			// Destructibles are only spawned in star-collecting mode (mode 3).
			if(pGlobals.data.raceMode == (int)Data.raceModes.CRASHCOURSE)
			{
				GameObject teObject = null;
				foreach (GameObject cGameObject in pDestructibles)
				{
					teObject = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load(cGameObject.name)) as GameObject;
					teObject.name = cGameObject.name;
					teObject.transform.position = cGameObject.transform.position;
					teObject.transform.rotation = cGameObject.transform.rotation;
					teObject.AddComponent<DestructibleScript>();
				}
			}
		}
		
		
		// Instantiate traffic objects.
		{
			GameObject teObject = null;
			foreach (GameObject cGameObject in pObjects)
			{
				teObject = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load(cGameObject.name)) as GameObject;
				teObject.transform.position = cGameObject.transform.position;
				teObject.transform.rotation = cGameObject.transform.rotation;
				if(teObject.rigidbody != null)
				{
					// Only rigidbodies with some constraint get ObjectScript; fully free bodies
					// are left as plain physics objects.
					if(teObject.rigidbody.constraints != RigidbodyConstraints.None)
					{
						teObject.AddComponent<ObjectScript>();
					}
				}
			}
		}
		
		// Instantiate hidden packages if not already obtained.
		GameObject cHiddenPackage = null;
		bool tSkip = false;
		string tStringName = "";
		foreach (GameObject cGameObject in pHiddenPackages)
		{
			tSkip = false;
			// get the package name that is encoded in the pick up name
			tStringName = cGameObject.name.Substring("PickUp_HiddenPackage_".Length);
			// check if already obtained earlier
			foreach(DicEntry tEntry in pGlobals.globalsText["ObtainedHiddenPackages"].l)
			{
				if(tStringName == tEntry.s)
				{
					// already in list -> skip it
					tSkip = true;
					break;
				}
			}
			
			if(tSkip == false)
			{
				// found no package -> add package
				cHiddenPackage = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUp_HiddenPackage")) as GameObject;
				cHiddenPackage.name = cGameObject.name;
				cHiddenPackage.transform.position = cGameObject.transform.position;
				cHiddenPackage.transform.rotation = cGameObject.transform.rotation;
				
				pActivePickUps.Add(cHiddenPackage);
				
			}
		}

		// Instantiate pickups.
		GameObject cPickUp = null;
		foreach (GameObject cGameObject in pPickUps)
		{
			if(cGameObject.name.Contains("Firework"))
			{
				if(cGameObject.name.Contains("Big"))
				{
					cPickUp = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUp_BigFireworkTrigger")) as GameObject;
				}
				else
				{
					cPickUp = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUp_FireworkTrigger")) as GameObject;
				}
			}
			else
			{
				// Strips the two-digit suffix to get the asset name, as for destructibles.
				cPickUp = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load(cGameObject.name.Substring(0, cGameObject.name.Length - 3))) as GameObject;
			}
			cPickUp.name = cGameObject.name;
			cPickUp.transform.position = cGameObject.transform.position;
			cPickUp.transform.rotation = cGameObject.transform.rotation;
			
			pActivePickUps.Add(cPickUp);
		}
		// Create all pickup shadows.
		GameObject cShadow = null;
		RaycastHit cHitInfo;
		foreach (GameObject cGameObject in pActivePickUps)
		{
			cShadow = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUp_Shadow")) as GameObject;
			// updatePickUps finds the shadow again by this exact name, so both names must stay in
			// step.
			cShadow.name = cGameObject.name + "Shadow";
			// Shadows are placed only if ground lies within 50 units below; otherwise the shadow
			// stays where it was instantiated. The 0.01 lift avoids z-fighting with the surface.
			if (Physics.Raycast(cGameObject.transform.position, Vector3.down, out cHitInfo, 50.0f))
			{
				cShadow.transform.position = cHitInfo.point + new Vector3(0.0f, 0.01f, 0.0f);
				cShadow.transform.LookAt(cHitInfo.point + cHitInfo.normal);
			}
		}

		// Initialize player camera.
		CameraScript cCameraScript = (CameraScript)camera.AddComponent("CameraScript");
		// Layer 8 is hidden from the main camera.
		camera.camera.cullingMask = ~(1 << 8);
		cCameraScript.followedCar = playerCar;
		
		// Instantiate rubberbanding for all other cars to the player car.
		foreach (CarScript cCarScript in pAllCars)
		{
			// Every other car is rubber-banded to the player; finishRace clears this by passing
			// null.
			if (cCarScript == playerCar)
			{
				continue;
			} else {
				cCarScript.rubberbandCar(playerCar);
			}
		}
		
		// Setup sub challenges.
		pGlobals.data.subChallenges = null;
		pGlobals.data.completedSubChallenges = null;
		if(pGlobals.data.challenge != -1) {
			subChallengeManager = new SubChallengeManager();
		}
		
		// Set the bonus values for the obtained hidden packages.
		Dictionary<string, DicEntry> tBonus;
		foreach (DicEntry cObtainedPackage in pGlobals.globalsText["ObtainedHiddenPackages"].l)
		{
			// "KEEP" entries are skipped and never looked up as package names.
			if(cObtainedPackage.s == "KEEP")
			{
				continue;
			} else {
				// Only recognize hidden packages for a car of the same model.
				tBonus = pGlobals.sharedText["HiddenPackages"].d[cObtainedPackage.s].d;
				// Upgrade bonuses apply only when the package's car matches the current player car
				// model.
				if(tBonus["Type"].s == "Upgrade" && tBonus["Car"].s == pGlobals.sharedText["Car"].d[pGlobals.data.playerCar].d["Model"].s) {
					playerCar.addHiddenPackageBonus(tBonus["Bonus"].d);
				}
			}
		}
	}
	
	public void updatePickUpsExplicit()
	{
		updatePickUps(false);
	}

	public void Update()
	{
		updateAI();
		if (!pGlobals.trackScript.isRaceFinished())
		{
			checkRaceFinishedCondition();
			bool cWrongWay = playerCar.checkWrongWay();
			// The interface is told only on a change of state, not every frame.
			if (pPrevPlayerCarWrongWay != cWrongWay)
			{
				pGlobals.trackScript.interfaceScript.wrong_Way(cWrongWay);
			}
			pPrevPlayerCarWrongWay = cWrongWay;
			updatePickUps(true);
		}
		else
		{
			// After the finish, pick-ups still turn to face the camera but can no longer be
			// collected.
			updatePickUps(false);
		}
		
		
		// Counts down the 0.4 s set in notifyCarExploded, then slows time once;
		// notifySlowMoTimeOver restores it to 1.
		if(pDelayCarExpDelay > 0)
		{
			pDelayCarExpDelay -= Time.deltaTime;
			if(pDelayCarExpDelay <= 0)
			{
				Debug.Log("Time.timeScale = slow");
				Time.timeScale = pGlobals.sharedText["Misc"].d["DestructionSlowMotion"].f;
			}
		}
	}

	public Transform getStartPosition(int i)
	{
		return startPositions[i];
	}

	public void pauseGame()
	{
		camera.GetComponent<CameraScript>().pauseGame();
		foreach (CarScript cCarScript in pAllCars)
		{
			cCarScript.pauseGame();
		}
	}

	public void unPauseGame()
	{
		foreach (CarScript cCarScript in pAllCars)
		{
			cCarScript.unpauseGame();
		}
	}

	// Notify sub challenge person about cars exploding.
	// And play explosion sound for all cars.
	public void notifyCarExploded(CarScript aCarScript)
	{
		if(subChallengeManager != null)
		{
			if(aCarScript != playerCar)
			{
				if(Vector3.Distance(aCarScript.gameObject.transform.position, playerCar.gameObject.transform.position) <= 20.0f)
				{
					// Sub challenge: destroy a car ( / cat) within 20 meters of the player's car
					
					subChallengeManager.updateDestroyedCars();
				}
				
			} else {
				// Sub challenge: Don't let your car explode.
				subChallengeManager.playerCarDestroyed();
			}

		}
		
		if(aCarScript == playerCar)
		{
			// Play explosion sound for player's car.
			aCarScript.playSound("CarExplosion_SFX");
			aCarScript.playSound("Fire_SFX");
			// Random.Range with integer bounds excludes the maximum, so this picks 1 or 2; the
			// call below picks 1 to 3.
			aCarScript.playSound("CrashGlass" + UnityEngine.Random.Range(1, 3) + "_SFX");
			
			// Hide interface after a bit.
			pDelayCarExpDelay = 0.4f;
			pGlobals.trackScript.interfaceScript.InterfaceActive(false);
		} else {
			// Play explosion sound for any other car.
			aCarScript.playSound("Explosion_SFX");
			aCarScript.playSound("Crash" + UnityEngine.Random.Range(1, 4) + "_SFX");
			
			// Check the opponents destruction medal if the opponent was destroyed by the player.
			if(Mathf.Abs(aCarScript.timeLastTouched(playerCar) - Time.time) < 1.0f && !pGlobals.trackScript.isRaceFinished())
			{
				pGlobals.medalManager.updateMedal(MedalsManager.Medal.OPPONENTS, 0);
				pGlobals.data.destructionBonus += 500;
				pGlobals.trackScript.interfaceScript.PickUp("Takedown");
			}
		}
	}

	// Notify sub challenge person about completed drift.
	public void notifyDriftEnd(float aMoney)
	{
		if(subChallengeManager != null)
		{
			subChallengeManager.updateDrift(aMoney);
		}
	}

	// Notify sub challenge person about completed jump.
	public void notifyAirTimeEnd(float aMoney)
	{
		if(subChallengeManager != null)
		{
			subChallengeManager.updateJump(aMoney);
		}
	}

	// Notify sub challenge person about a player car pick up.
	public void notifyPickUp(string aPickUpType)
	{
		if(subChallengeManager != null)
		{
			subChallengeManager.updatePickUp(aPickUpType);			
		}
	}

	// Notify sub challenge person about nitro start usage
	public void notifyNitroStart(CarScript aCarScript)
	{
		if(subChallengeManager != null && playerCar == aCarScript)
		{
			subChallengeManager.usedNitro();
		}
	}

	// Notify sub challenge person about destructible destruction.
	public void notifyDestructibleDestroyed(string aDestructibleType)
	{
		if(subChallengeManager != null)
		{
			subChallengeManager.destructibleDestroyed(aDestructibleType);
		}		
	}
	
	// Notify sub challenge person about successfully finished tracks.
	public void notifyTrackEndSuccess()
	{
		if(subChallengeManager != null)
		{
			subChallengeManager.checkNumPlayerCarDestroyed();
			if(pGlobals.data.raceMode == (int)Data.raceModes.TIMETRIAL)
			{
				// check if the race times up
				subChallengeManager.checkTimeFinish(pGlobals.data.timeLeft);
			}
		}
	}

	// Notify the interface about a finished lap.
	public void notifyLap(CarScript aCarScript, int aLap)
	{
		// lap (1) >= laps (1 or 5)
		if(playerCar == aCarScript && pGlobals.data.raceMode != (int)Data.raceModes.CRASHCOURSE && aLap <= pGlobals.data.lapsToDrive && !pGlobals.trackScript.isRaceFinished())
		{
			if(aLap == pGlobals.data.lapsToDrive)
			{
				pGlobals.trackScript.interfaceScript.FinalLap();
			} else {
				pGlobals.trackScript.interfaceScript.Lap();
			}
		}
	}

	public void notifySlowMoTimeOver(CarScript aCarScript)
	{
		if(playerCar == aCarScript)
		{
			// Reset time after player explosion.
			Debug.Log("notifySlowMoTimeOver");
			Time.timeScale = 1.0f;
		}		
	}

	public void notifyRespawn(CarScript aCarScript)
	{
		if(playerCar == aCarScript)
		{
			GenericFunctionsScript.Fade("FromWhite");
			aCarScript.playSound("Respawn_SFX");
			if(!pGlobals.trackScript.isRaceFinished())
			{
				pGlobals.trackScript.interfaceScript.InterfaceActive(true);
			}
		}
	}

	// Destory all track specific stuff when moving to another screen.
	public void destroy()
	{
		foreach (CarScript cCarScript in pAllCars)
		{
			UnityEngine.Object.Destroy(cCarScript.gameObject);
		}
	}

	private void updateAI()
	{
		int tSize = pAllCars.Count;
		CarScript tCarScript;
		
		for (int i = 0; i < tSize; ++i)
		{
			tCarScript = pAllCars[i];
			
			// First update race position.
			updateRacePosition(ref tCarScript);
			
			// AI drives every non-player car, and also the player car once the race is finished.
			if (tCarScript != playerCar || pGlobals.trackScript.isRaceFinished())
			{
				bool cLeft 			= false;
				bool cRight 		= false;
				bool cAccelerate 	= false;
				bool cBreak 		= false;
				bool cHelp 			= false;
				
				// cHelp is set after more than 3 of time below speed in collision, treated as
				// stuck.
				if (tCarScript.CollisionBelowSpeedXTime > 3)
				{
					cHelp = true;
				}
				
				Transform transform 					= tCarScript.getTransform();
				// Steers toward the waypoint two ahead of the current one, wrapping past the end
				// back to the start.
				int teCurrentWayPointIndexPlus1 		= tCarScript.currentWaypoint + 2;
				if(teCurrentWayPointIndexPlus1 > numWaypoints)
				{
					teCurrentWayPointIndexPlus1 -= numWaypoints;
				}
				Transform teCurrentWayPointTransformPlus1 = waypoints[teCurrentWayPointIndexPlus1].transform;

				// x and z are forward and sideways direction for driving on the ground
				Vector3 tTmpVector = transform.forward;
				Vector2 teDirection1 = new Vector2(tTmpVector.x, tTmpVector.z);
				tTmpVector = transform.right;
				Vector2 teSideWaysDirection2 = new Vector2(tTmpVector.x, tTmpVector.z);
				
				tTmpVector = teCurrentWayPointTransformPlus1.up;
				Vector2 teDirection2 = new Vector2(tTmpVector.x, tTmpVector.z);
				
				tTmpVector = teCurrentWayPointTransformPlus1.position - transform.position;
				// wayPointOffset moves the target sideways by a fraction of the waypoint's half
				// length, so cars spread across the track.
				Vector3 tTmpVector2 = teCurrentWayPointTransformPlus1.right * (tCarScript.wayPointOffset * waypointHalfLength[teCurrentWayPointIndexPlus1]);
				Vector2 tePositionVector = new Vector2(tTmpVector.x, tTmpVector.z) + new Vector2(tTmpVector2.x, tTmpVector2.z);
				
				// calculateDistance
				float teDistanceToWayPoint = tePositionVector.magnitude;
				// calculateAngle
				float teAngle2 = Vector2.Angle(teDirection1, teDirection2) * (Vector2.Dot(teSideWaysDirection2, teDirection2) > 0 ? -1 : 1);
				float teAngle3 = Vector2.Angle(teDirection1, tePositionVector) * (Vector2.Dot(teSideWaysDirection2, tePositionVector) > 0 ? -1 : 1);

				// Far from the target the car aims at its position; close up it aligns with the
				// waypoint's direction. At 10 m the weight is 0.3; from about 26.7 m it is capped
				// at 0.8.
				float teWeight = teDistanceToWayPoint * 0.03f;
				if(teWeight > 0.8f)
				{
					teWeight = 0.8f;
				}
				float teAngle4 = Mathf.Lerp(teAngle2, teAngle3, teWeight);
				// A dead zone of 3 degrees each way avoids steering jitter.
				cLeft = teAngle4 < -3;
				cRight = teAngle4 > 3;

				// Speed times curvature ahead, minus turn gain: at 1 or more the car brakes, at -1
				// or less it accelerates, otherwise it coasts.
				float teAcceleration = tCarScript.currentSpeed * angleWayPoints[tCarScript.currentWaypoint] - tCarScript.getTurnGain() * 3;
				if(Mathf.Abs(teAcceleration) >= 1)
				{
					if (teAcceleration >= 1)
						cBreak = true;
					else {
						cAccelerate = true;
						// don't go faster than 50 at the very end
						if(pGlobals.trackScript.isRaceFinished())
						{
							if(tCarScript.currentSpeed > 49)
							{
								cAccelerate = false;
							}
						}
					}
				}
				
				// don't go fast in case an extreme curve is coming up
				if(Mathf.Abs(teAngle4) > 25 && tCarScript.currentSpeed > 20)
				{
					cAccelerate = false;
				}
				
				tCarScript.updateKeys(cAccelerate, cBreak, cRight, cLeft, false, cHelp, false);
			}
		}
	}

	private void updateRacePosition(ref CarScript tCarScript)
	{
		// Starts last and moves up one place per car beaten on laps, then waypoint, then progress;
		// equal cars do not beat each other, so ties share a position.
		int position = pAllCars.Count;
		foreach (CarScript cCarScript in pAllCars)
		{
			if (tCarScript == cCarScript)
			{
				continue;
			}
			if (tCarScript.laps != cCarScript.laps)
			{
				if (tCarScript.laps > cCarScript.laps)
				{
					position--;
				}
				continue;
			}

			if (tCarScript.currentWaypoint != cCarScript.currentWaypoint)
			{
				if (tCarScript.currentWaypoint > cCarScript.currentWaypoint) {
					position--;
				}
				continue;
			}

			if (tCarScript.wayPointProgress > cCarScript.wayPointProgress)
			{
				position--;
			}
		}

		tCarScript.racePosition = position;
	}

	private void checkRaceFinishedCondition()
	{
		switch(pGlobals.data.raceMode)
		{
		case (int)Data.raceModes.RACE: // number of laps
			// lapsMax passes lapsToDrive only after crossing the line on the final lap; winning
			// requires first place.
			if (playerCar.lapsMax > pGlobals.data.lapsToDrive)
			{
				finishRace(playerCar.racePosition == 1);
			}
			break;
		case (int)Data.raceModes.TIMETRIAL: // total time
			// The timer runs down only while the race is unfinished, since Update calls this only
			// then.
			pGlobals.data.timeLeft -= Time.deltaTime;
			if (pGlobals.data.timeLeft <= 0)
			{
				pGlobals.data.timeLeft = 0;
				finishRace(false);
			}
			else if(playerCar.lapsMax > pGlobals.data.lapsToDrive)
			{
				finishRace(true);
			}
			break;
		case (int)Data.raceModes.CRASHCOURSE: // collect stars
			pGlobals.data.timeLeft -= Time.deltaTime;
			if (pGlobals.data.timeLeft <= 0)
			{
				pGlobals.data.timeLeft = 0;
				removeDestructibles();
				finishRace(false);
			}
			else if(pGlobals.data.collectedStars >= pGlobals.data.starsToCollect)
			{
				removeDestructibles();
				finishRace(true);
			}
			break;
		default :
			// Only modes 1 to 3 are valid; any other value throws every frame.
			throw new UnityException("Unknown race mode! See TrackManager::checkRaceFinishedCondition");
		}
	}

	private void finishRace(bool aSuccess)
	{
		if(aSuccess)
		{
			notifyTrackEndSuccess();
		}
		
		// reset time since last collision with another car, set end invincibility mode
		playerCar.CollisionBelowSpeedXTime = 0.0f;
		playerCar.endBonuses();
		playerCar.resetKeys();
		playerCar.endInvincibility = true;
		playerCar.pNitroTimeLeft = 0.01f;//!< Fake time that will trigger a beep.
		// remove the rubber-band effect
		foreach (CarScript cCarScript in pAllCars)
		{
			cCarScript.rubberbandCar(null);
		}
		
		pGlobals.trackScript.raceFinished(aSuccess);
	}

	private void updatePickUps(bool aPickUpable)
	{
		Vector3 cPlayerPosition = playerCar.gameObject.transform.position;
		GameObject cPickUp = null;
		int cActivePickUpsSize = pActivePickUps.Count;
		string cPickUpName = string.Empty;
		// Iterate in reverse order to be able to delete items.
		for (int i = cActivePickUpsSize - 1;i >= 0;--i)
		{
			cPickUp = pActivePickUps[i];
			if ((cPlayerPosition - cPickUp.transform.position).sqrMagnitude <= playerCar.pickUpRangeSqr && !playerCar.isDestroyed() && aPickUpable)
			{
				// The shadow is found through the name set when it was created.
				UnityEngine.Object.Destroy(GameObject.Find(cPickUp.name + "Shadow"));
				UnityEngine.Object.Destroy(cPickUp);
				pActivePickUps.RemoveAt(i);

				// Drops the "PickUp_" prefix; the name is read after Destroy, which is deferred to
				// the end of the frame, so the object is still readable.
				cPickUpName = cPickUp.name.Substring(cPickUp.name.IndexOf("_")+1);

				int hiddenPackageIndex = cPickUpName.IndexOf("HiddenPackage_");
				if (hiddenPackageIndex >= 0)
				{
					// Overlay pick up done, though play cute HiddenPackage screen.
					pGlobals.trackScript.interfaceScript.PickUp("HiddenPackage");

					GameObject tempParticle = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUpHiddenPackage_PS")) as GameObject;
					tempParticle.transform.position = cPickUp.transform.position + new Vector3(0.0f, 0.5f, 0.0f);

					// destroy particle when done
					UnityEngine.Object.Destroy(tempParticle, tempParticle.GetComponent<ParticleSystem>().duration);

					// 14 is the length of "HiddenPackage_".
					string tStringName = cPickUpName.Substring(14);
					pGlobals.medalManager.updateMedal(MedalsManager.Medal.ALL_HIDDEN_PACKAGES, tStringName);
					
					if(pGlobals.sharedText["HiddenPackages"].d.ContainsKey(tStringName) && pGlobals.sharedText["HiddenPackages"].d[tStringName] != null)
					{
						switch(pGlobals.sharedText["HiddenPackages"].d[tStringName].d["Type"].s) {
						case "AddMoney" : 
							pGlobals.globalsText["Money"].i += pGlobals.sharedText["HiddenPackages"].d[tStringName].d["Amount"].i;
							break;
						case "Nothing" :
							break;
						}	
					} else {
						Debug.LogError("There is no corresponding shared data hiddenpackage for: " + tStringName);
					}
					
					// Progress is saved at once when a hidden package is collected.
					UserData.save();
				}
				else
				{
					// Get rid of the "_XX" from package name.
					cPickUpName = cPickUpName.Substring(0, cPickUpName.Length - 3);
					
					if (cPickUpName.Contains("Firework"))
					{
						pGlobals.medalManager.updateMedal(MedalsManager.Medal.FIREWORKS, 0);
						if (cPickUpName.Contains("Big"))
						{
							pGlobals.data.destructionBonus += pGlobals.sharedText["PickUps"].d["BigFireworkTrigger"].d["Money"].i;
							// 19 and 16 skip "BigFireworkTrigger_" and "FireworkTrigger_" to get
							// the show name.
							string tShowName = cPickUpName.Substring(19);
							// Find and spawn the correct firework.
							GameObject.Find(cPickUpName.Replace("Trigger", string.Empty) + "1_1").AddComponent<FireworksScript>().init(tShowName,true);
							cPickUpName = "BigFirework";
						} else {
							pGlobals.data.destructionBonus += pGlobals.sharedText["PickUps"].d["FireworkTrigger"].d["Money"].i;
							string tShowName = cPickUpName.Substring(16);
							// Find and spawn the correct firework.
							GameObject.Find(cPickUpName.Replace("Trigger", string.Empty) + "1_1").AddComponent<FireworksScript>().init(tShowName,false);
							cPickUpName = "Firework";
						}
					} else {
						// Spawn the regular pick up particle.
						GameObject tempParticle = UnityEngine.Object.Instantiate(pGlobals.sharedAssetBundle.Load("PickUp" + cPickUpName + "_PS")) as GameObject;
						tempParticle.transform.position = cPickUp.transform.position + new Vector3(0.0f, 0.5f, 0.0f);
						
						// destroy particle when done
						UnityEngine.Object.Destroy(tempParticle, tempParticle.GetComponent<ParticleSystem>().duration);
					}

					switch(cPickUpName) {
					case "Nitro" :
						playerCar.addNitroCharge();
						break;
					case "Invincible" :
						playerCar.grantImmunity();
						break;
					case "CashSmall" :
						pGlobals.data.cashBonus += pGlobals.sharedText["PickUps"].d["CashSmall"].d["Money"].i;
						break;
					case "CashBig" :
						pGlobals.data.cashBonus += pGlobals.sharedText["PickUps"].d["CashBig"].d["Money"].i;
						break;
					case "Repair":
						playerCar.repairCar();
						break;
					}
					pGlobals.trackScript.interfaceScript.PickUp(cPickUpName);
					
					notifyPickUp(cPickUpName);
				}
			} else {
				// Uncollected pick-ups are turned to face the camera each frame, as billboards.
				cPickUp.transform.rotation = camera.transform.rotation;
				cPickUp.transform.rotation *= Quaternion.Euler(-90.0f, 180.0f, 0.0f);
			}
		}
	}

	// Destroy any destructible objects still left on the free roam map.
	private void removeDestructibles()
	{
		UnityEngine.Object[] cDestructibles = UnityEngine.Object.FindObjectsOfType(typeof(DestructibleScript));
		foreach(UnityEngine.Object destructible in cDestructibles)
		{
			UnityEngine.Object.Destroy((destructible as DestructibleScript).gameObject);
		}
	}

}
