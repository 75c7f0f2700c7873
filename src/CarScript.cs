using System.Collections.Generic;
using UnityEngine;

//! A car of the race, driven by the player's keys or by TrackManager's AI.
/*!
  It drives with its rigidbody on the track, follows its waypoints and laps, uses nitro, takes
  damage and explodes, respawns, rubber-bands to another car and, for the player, earns stunt
  bonuses. Its tunables are in the shared table: CarSetting per car, Misc for the rest.
*/
public class CarScript : MonoBehaviour
{
	//!> Player car only: brake lights, engine sound and stunt bonuses.
	public bool rearLightsEnabled;
	public bool playGroundSound;
	public bool trackBonus;
	//!> Squared distance at which TrackManager hands the car a pick-up.
	public float pickUpRangeSqr;
	//!> Seconds of touching something other than the road below a low speed.
	public float CollisionBelowSpeedXTime;
	//!> Last waypoint passed, 1..numWaypoints; 0 on the grid before the line.
	public int currentWaypoint;
	//!> How far the car is toward the next waypoint, 0 to 1.
	public float wayPointProgress;
	//!> Share of the waypoint's half width to the car's side; 0 for the player.
	public float wayPointOffset;
	//!> Speed along the car's forward direction, negative when reversing.
	public float currentSpeed;
	//!> The lap being driven, from 1; lapsMax is the highest one reached.
	public int laps = 1;
	public int lapsMax = 1;
	public int racePosition;
	//!> No damage from the finish on.
	public bool endInvincibility;
	public float pNitroTimeLeft;
	public int nitroCharges;

	private const int DRIFT = 0;
	private const int SPEED = 1;
	private const int AIR = 2;

	private Globals pGlobals;
	private TrackManager pTrackManager;
	private Dictionary<string, DicEntry> pMisc;
	private GlobalAudio pAudio;
	private int pStartPosition;
	//!> Car settings in percent, hidden package bonuses included.
	private float pMaxSpeed;
	private float pHandling;
	private float pWeight;
	private bool pUp;
	private bool pDown;
	private bool pLeft;
	private bool pRight;
	private bool pNitro;
	private bool pRespawn;
	private bool pFlip;
	private bool pNitroBefore;
	private bool pRespawnBefore;
	private bool pGrounded;
	private bool pTouchingObstacle;
	//!> 0 to 1; at 1 the car explodes.
	private float pDamage;
	private bool pExploded;
	private float pExplodedTimeLeft;
	private float pImmunityTimeLeft;
	private CarScript pRubberbandCar;
	private Dictionary<CarScript, float> pLastTouched = new Dictionary<CarScript, float>();
	private bool[] pBonusRunning = new bool[3];
	private float[] pBonusMoney = new float[3];
	private float[] pBonusOffTime = new float[3];

	void Awake()
	{
		pGlobals = Globals.getInstance();
		pMisc = pGlobals.sharedText["Misc"].d;
		// "Taxi_AI2" and "Taxi_Player" are both the car "Taxi".
		string tCar = gameObject.name.Substring(0, gameObject.name.LastIndexOf("_"));
		Dictionary<string, DicEntry> tSetting = pGlobals.sharedText["CarSetting"].d[tCar].d;
		pMaxSpeed = tSetting["MaxSpeed"].f;
		pHandling = tSetting["Handling"].f;
		pWeight = tSetting["Weight"].f;
		pickUpRangeSqr = pMisc["PickUpRange"].f * pMisc["PickUpRange"].f;
		pAudio = gameObject.AddComponent<GlobalAudio>();
	}

	void Start()
	{
		pTrackManager = pGlobals.trackScript.trackManager;
		rigidbody.mass = pMisc["CarMassMin"].f + pMisc["CarMass"].f * pWeight / 100;
		if(gameObject.name.IndexOf("_AI") >= 0)
		{
			wayPointOffset = Random.Range(-pMisc["AIOffset"].f, pMisc["AIOffset"].f);
		}
		if(playGroundSound)
		{
			pAudio.playSound(Resources.Load("Audio/Engine_SFX") as AudioClip, true, 1f);
		}
		placeAtStart();
	}

	//! Picks the place on the starting grid; the car takes it when it starts.
	public void setStartPosition(int aPosition)
	{
		pStartPosition = aPosition;
		if(pTrackManager != null)
		{
			placeAtStart();
		}
	}

	private void placeAtStart()
	{
		Transform tStart = pTrackManager.getStartPosition(pStartPosition);
		transform.position = tStart.position;
		transform.rotation = tStart.rotation;
	}

	//! Adds the Bonus of an Upgrade hidden package: MaxSpeed, Handling and Weight.
	public void addHiddenPackageBonus(Dictionary<string, DicEntry> aBonus)
	{
		pMaxSpeed += aBonus["MaxSpeed"].f;
		pHandling += aBonus["Handling"].f;
		pWeight += aBonus["Weight"].f;
	}

	//! This frame's controls.
	public void updateKeys(bool aUp, bool aDown, bool aLeft, bool aRight, bool aNitro, bool aRespawn, bool aFlip)
	{
		pUp = aUp;
		pDown = aDown;
		pLeft = aLeft;
		pRight = aRight;
		pNitro = aNitro;
		pRespawn = aRespawn;
		pFlip = aFlip;
	}

	public void resetKeys()
	{
		updateKeys(false, false, false, false, false, false, false);
	}

	public Transform getTransform()
	{
		return transform;
	}

	//! Top speed in metres a second, upgrades included.
	public float getMaxSpeed()
	{
		return pMisc["CarTopSpeed"].f * pMaxSpeed / 100;
	}

	//! 0 to 1 of the top speed, for the speedometer.
	public float getSpeedPerc()
	{
		return Mathf.Clamp01(Mathf.Abs(currentSpeed) / getMaxSpeed());
	}

	//! How much speed the car keeps through a curve, from its handling.
	public float getTurnGain()
	{
		return pMisc["TurnGain"].f * pHandling / 100;
	}

	public bool isDestroyed()
	{
		return pExploded;
	}

	public bool nitroActive()
	{
		return pNitroTimeLeft > 0;
	}

	//! At most as many charges as the HUD has icons.
	public void addNitroCharge()
	{
		if(nitroCharges < pMisc["MaxNitroCharges"].i)
		{
			nitroCharges++;
		}
	}

	public void grantImmunity()
	{
		pImmunityTimeLeft = pMisc["ImmunityTime"].f;
	}

	public void repairCar()
	{
		pDamage = 0;
	}

	//! Time.time of this car's last hit with aCar; long ago when they never touched.
	public float timeLastTouched(CarScript aCar)
	{
		float tTime;
		return pLastTouched.TryGetValue(aCar, out tTime) ? tTime : -1000f;
	}

	//! Faster when behind aCar, slower when ahead of it; null turns it off.
	public void rubberbandCar(CarScript aCar)
	{
		pRubberbandCar = aCar;
	}

	public void playSound(string aName)
	{
		pAudio.playSound(Resources.Load("Audio/" + aName) as AudioClip, false, 1f);
	}

	public void pauseGame()
	{
		pAudio.setVolumeAllSounds(0);
	}

	public void unpauseGame()
	{
		pAudio.setVolumeAllSounds(1);
	}

	//! True while the car drives against the direction of the waypoints.
	public bool checkWrongWay()
	{
		Transform tNext = pTrackManager.waypoints[currentWaypoint % pTrackManager.numWaypoints + 1].transform;
		Vector3 tVelocity = flat(rigidbody.velocity);
		return tVelocity.magnitude > pMisc["WrongWaySpeed"].f && Vector3.Dot(tVelocity.normalized, flat(tNext.up).normalized) < -0.5f;
	}

	//! Ends the stunt bonuses that are running.
	public void endBonuses()
	{
		for(int i = DRIFT; i <= AIR; i++)
		{
			if(pBonusRunning[i])
			{
				endBonus(i);
			}
		}
	}

	void FixedUpdate()
	{
		float tDelta = Time.deltaTime;
		RaycastHit tHit;
		pGrounded = Physics.Raycast(transform.position, Vector3.down, out tHit, transform.lossyScale.y * 0.5f + pMisc["AirHeight"].f);
		CollisionBelowSpeedXTime = (pTouchingObstacle && Mathf.Abs(currentSpeed) < pMisc["StuckSpeed"].f) ? CollisionBelowSpeedXTime + tDelta : 0;
		pTouchingObstacle = false;
		pImmunityTimeLeft -= tDelta;
		if(pNitroTimeLeft > 0)
		{
			pNitroTimeLeft -= tDelta;
			if(pNitroTimeLeft <= 0)
			{
				pNitroTimeLeft = 0;
				playSound("NitroEnd_SFX");
			}
		}

		if(pExploded)
		{
			// Counted in real time, so the player's slow motion does not draw it out.
			pExplodedTimeLeft -= tDelta / Time.timeScale;
			if(pExplodedTimeLeft <= 0)
			{
				pExploded = false;
				repairCar();
				respawn();
				pTrackManager.notifySlowMoTimeOver(this);
			}
		}
		else
		{
			if(pRespawn && !pRespawnBefore)
			{
				respawn();
			}
			if(pFlip && transform.up.y < 0.5f)
			{
				transform.rotation = Quaternion.LookRotation(flat(transform.forward), Vector3.up);
				transform.position += Vector3.up;
				rigidbody.angularVelocity = Vector3.zero;
			}
			if(pNitro && !pNitroBefore && nitroCharges > 0 && !nitroActive())
			{
				startNitro();
			}
			if(pGrounded && transform.up.y > 0.5f)
			{
				drive(tDelta);
			}
			else if(pGrounded)
			{
				rigidbody.angularVelocity = Vector3.zero;
			}
		}
		pRespawnBefore = pRespawn;
		pNitroBefore = pNitro;
		currentSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);

		updateWaypoints();
		if(trackBonus && !pExploded && !pGlobals.trackScript.isRaceFinished())
		{
			updateStunts();
		}
		Transform tLights = transform.Find("RearLights");
		if(tLights != null)
		{
			tLights.gameObject.active = rearLightsEnabled && pDown;
		}
	}

	private static Vector3 flat(Vector3 aVector)
	{
		return new Vector3(aVector.x, 0, aVector.z);
	}

	//! Up accelerates, down brakes and then reverses, left and right steer; the road's grip takes
	//! away the sideways speed, so a car turned fast slides.
	private void drive(float aDelta)
	{
		Vector3 tForward = flat(transform.forward).normalized;
		Vector3 tRight = new Vector3(tForward.z, 0, -tForward.x);
		Vector3 tVelocity = rigidbody.velocity;
		float tSpeed = Vector3.Dot(tVelocity, tForward);
		float tSide = Vector3.Dot(tVelocity, tRight);
		float tMax = getMaxSpeed() * rubberband();
		float tAcceleration = pMisc["CarAcceleration"].f;
		if(nitroActive())
		{
			tMax *= pMisc["NitroSpeedFactor"].f;
			tAcceleration = pMisc["NitroAcceleration"].f;
		}

		if((pUp || nitroActive()) && tSpeed < tMax)
		{
			tSpeed = Mathf.Min(tSpeed + tAcceleration * aDelta, tMax);
		}
		else if(pDown)
		{
			tSpeed = tSpeed > 0.5f ? tSpeed - pMisc["CarBraking"].f * aDelta : Mathf.Max(tSpeed - tAcceleration * aDelta, -pMisc["CarReverseSpeed"].f);
		}
		else
		{
			// Rolling out, and back down to the top speed after a nitro.
			float tSlowDown = (tSpeed > tMax ? pMisc["CarBraking"].f : pMisc["CarRollResistance"].f) * aDelta;
			tSpeed = Mathf.Abs(tSpeed) <= tSlowDown ? 0 : tSpeed - Mathf.Sign(tSpeed) * tSlowDown;
		}

		float tSteer = (pRight ? 1 : 0) - (pLeft ? 1 : 0);
		float tYaw = tSteer * pMisc["CarTurnSpeed"].f * pHandling / 100 * Mathf.Clamp01(Mathf.Abs(tSpeed) / pMisc["FullTurnSpeed"].f) * Mathf.Sign(tSpeed) * aDelta;
		transform.rotation = Quaternion.AngleAxis(tYaw, Vector3.up) * transform.rotation;
		tSide *= Mathf.Max(0, 1 - pMisc["CarGrip"].f * aDelta);
		rigidbody.velocity = tForward * tSpeed + tRight * tSide + Vector3.up * tVelocity.y;
		rigidbody.angularVelocity = transform.forward * Vector3.Dot(rigidbody.angularVelocity, transform.forward);
	}

	//! 1 without a rubber band; above 1 behind the other car, below 1 ahead of it.
	private float rubberband()
	{
		if(pRubberbandCar == null)
		{
			return 1;
		}
		float tBehind = racePlace(pRubberbandCar) - racePlace(this);
		float tMax = pMisc["RubberbandMax"].f;
		return 1 + Mathf.Clamp(tBehind * pMisc["RubberbandPerWaypoint"].f, -tMax, tMax);
	}

	private float racePlace(CarScript aCar)
	{
		return (aCar.laps - 1) * pTrackManager.numWaypoints + aCar.currentWaypoint + aCar.wayPointProgress;
	}

	private void startNitro()
	{
		nitroCharges--;
		pNitroTimeLeft = pMisc["NitroTime"].f;
		playSound("Nitro_SFX");
		pTrackManager.notifyNitroStart(this);
		if(this == pTrackManager.playerCar)
		{
			pGlobals.trackScript.interfaceScript.Nitro();
		}
	}

	//! Back on the last waypoint passed (on the grid before the line), facing along the track.
	private void respawn()
	{
		if(currentWaypoint == 0)
		{
			placeAtStart();
		}
		else
		{
			Transform tWaypoint = pTrackManager.waypoints[currentWaypoint].transform;
			transform.position = tWaypoint.position + tWaypoint.right * (wayPointOffset * pTrackManager.waypointHalfLength[currentWaypoint]) + Vector3.up * pMisc["RespawnHeight"].f;
			transform.rotation = Quaternion.LookRotation(flat(tWaypoint.up), Vector3.up);
		}
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		CollisionBelowSpeedXTime = 0;
		pTrackManager.notifyRespawn(this);
	}

	//! Passing the next waypoint moves the car on; backing over the last one passed moves it back.
	//! Passing the last waypoint and then waypoint 1 starts the next lap.
	private void updateWaypoints()
	{
		int tCount = pTrackManager.numWaypoints;
		int tNext = currentWaypoint % tCount + 1;
		Transform tNextPoint = pTrackManager.waypoints[tNext].transform;
		float tRange = pMisc["WaypointRange"].f;
		if(Vector3.Dot(transform.position - tNextPoint.position, tNextPoint.up) > 0 && Vector3.Distance(transform.position, tNextPoint.position) < tRange)
		{
			if(tNext == 1 && currentWaypoint == tCount)
			{
				laps++;
				if(laps > lapsMax)
				{
					lapsMax = laps;
					pTrackManager.notifyLap(this, laps);
				}
			}
			currentWaypoint = tNext;
		}
		else if(currentWaypoint >= 1)
		{
			Transform tPoint = pTrackManager.waypoints[currentWaypoint].transform;
			if(Vector3.Dot(transform.position - tPoint.position, tPoint.up) < 0 && Vector3.Distance(transform.position, tPoint.position) < tRange)
			{
				if(currentWaypoint == 1)
				{
					laps--;
				}
				currentWaypoint = currentWaypoint == 1 ? tCount : currentWaypoint - 1;
			}
		}
		Transform tFrom = pTrackManager.waypoints[currentWaypoint >= 1 ? currentWaypoint : tCount].transform;
		tNextPoint = pTrackManager.waypoints[currentWaypoint % tCount + 1].transform;
		wayPointProgress = Mathf.Clamp01(1 - Vector3.Distance(transform.position, tNextPoint.position) / Vector3.Distance(tFrom.position, tNextPoint.position));
	}

	//! A drift (sliding at an angle above a speed), a run near top speed and time in the air each
	//! earn money while they last.
	private void updateStunts()
	{
		Vector3 tVelocity = flat(rigidbody.velocity);
		bool tDrift = pGrounded && currentSpeed > 0 && tVelocity.magnitude > pMisc["DriftSpeed"].f && Vector3.Angle(tVelocity, flat(transform.forward)) > pMisc["DriftAngle"].f;
		updateBonus(DRIFT, tDrift, pMisc["DriftMoneyRate"].f);
		updateBonus(SPEED, pGrounded && currentSpeed > getMaxSpeed() * pMisc["SpeedBonusShare"].f, pMisc["SpeedMoneyRate"].f);
		updateBonus(AIR, !pGrounded, pMisc["AirMoneyRate"].f);
	}

	private void updateBonus(int aBonus, bool aActive, float aRate)
	{
		InterfaceScript tInterface = pGlobals.trackScript.interfaceScript;
		if(aActive)
		{
			pBonusOffTime[aBonus] = 0;
			if(!pBonusRunning[aBonus])
			{
				pBonusRunning[aBonus] = true;
				pBonusMoney[aBonus] = 0;
				switch(aBonus)
				{
					case DRIFT:
						tInterface.bonus_Drift_Begin();
						break;
					case SPEED:
						tInterface.bonus_Speed_Begin();
						break;
					case AIR:
						tInterface.bonus_Air_Begin();
						break;
				}
			}
			pBonusMoney[aBonus] += aRate * Time.deltaTime;
			switch(aBonus)
			{
				case DRIFT:
					tInterface.bonus_Drift_Update((int)pBonusMoney[aBonus]);
					break;
				case SPEED:
					tInterface.bonus_Speed_Update((int)pBonusMoney[aBonus]);
					break;
				case AIR:
					tInterface.bonus_Air_Update((int)pBonusMoney[aBonus]);
					break;
			}
		}
		else if(pBonusRunning[aBonus])
		{
			// A stunt ends once its condition has been gone for a moment.
			pBonusOffTime[aBonus] += Time.deltaTime;
			if(pBonusOffTime[aBonus] >= pMisc["StuntEndTime"].f)
			{
				endBonus(aBonus);
			}
		}
	}

	private void endBonus(int aBonus)
	{
		InterfaceScript tInterface = pGlobals.trackScript.interfaceScript;
		int tMoney = (int)pBonusMoney[aBonus];
		pBonusRunning[aBonus] = false;
		pGlobals.data.stuntBonus += tMoney;
		switch(aBonus)
		{
			case DRIFT:
				tInterface.bonus_Drift_End(tMoney);
				pTrackManager.notifyDriftEnd(tMoney);
				break;
			case SPEED:
				tInterface.bonus_Speed_End(tMoney);
				break;
			case AIR:
				tInterface.bonus_Air_End(tMoney);
				pTrackManager.notifyAirTimeEnd(tMoney);
				break;
		}
	}

	//! Hits against cars and objects above a speed add damage, scaled by the speed and by the
	//! other's weight against this car's.
	void OnCollisionEnter(Collision aCollision)
	{
		if(aCollision.gameObject.name.IndexOf("Street") >= 0)
		{
			return;
		}
		CarScript tOther = aCollision.gameObject.GetComponent<CarScript>();
		if(tOther != null)
		{
			pLastTouched[tOther] = Time.time;
		}
		float tSpeed = aCollision.relativeVelocity.magnitude;
		if(tSpeed < pMisc["DamageSpeed"].f || pExploded || endInvincibility || pImmunityTimeLeft > 0)
		{
			return;
		}
		playSound("Crash" + Random.Range(1, 4) + "_SFX");
		float tWeight = aCollision.rigidbody != null ? aCollision.rigidbody.mass / rigidbody.mass : 1;
		pDamage += (tSpeed - pMisc["DamageSpeed"].f) * pMisc["DamagePerSpeed"].f * tWeight;
		if(pDamage >= 1)
		{
			explode();
		}
	}

	void OnCollisionStay(Collision aCollision)
	{
		if(aCollision.gameObject.name.IndexOf("Street") < 0)
		{
			pTouchingObstacle = true;
		}
	}

	private void explode()
	{
		pDamage = 1;
		pExploded = true;
		pExplodedTimeLeft = pMisc["ExplodedTime"].f;
		resetKeys();
		if(trackBonus)
		{
			endBonuses();
		}
		pTrackManager.notifyCarExploded(this);
	}
}
