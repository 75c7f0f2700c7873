using System.Collections.Generic;
using UnityEngine;

// TODO issue 6: CarScript
public class CarScript : MonoBehaviour
{
	public bool rearLightsEnabled;
	public bool playGroundSound;
	public bool trackBonus;
	public float pickUpRangeSqr;
	public float CollisionBelowSpeedXTime;
	public int currentWaypoint;
	public float wayPointOffset;
	public float currentSpeed;
	public int laps;
	public int lapsMax;
	public float wayPointProgress;
	public int racePosition;
	public bool endInvincibility;
	public float pNitroTimeLeft;
	public int nitroCharges;
	public void setStartPosition(int aPosition) { }
	public void addHiddenPackageBonus(Dictionary<string, DicEntry> aBonus) { }
	public bool checkWrongWay() { return false; }
	public bool isDestroyed() { return false; }
	public void addNitroCharge() { }
	public void grantImmunity() { }
	public void repairCar() { }
	public void playSound(string aName) { }
	public void pauseGame() { }
	public void unpauseGame() { }
	public float timeLastTouched(CarScript aCar) { return 0; }
	public Transform getTransform() { return transform; }
	public float getTurnGain() { return 0; }
	public void updateKeys(bool aUp, bool aDown, bool aLeft, bool aRight, bool aNitro, bool aRespawn, bool aFlip) { }
	public void endBonuses() { }
	public void resetKeys() { }
	public void rubberbandCar(CarScript aCar) { }
	public bool nitroActive() { return false; }
	public float getMaxSpeed() { return 0; }
	public float getSpeedPerc() { return 0; }
}
