/*
 * Reads the keyboard on each updateKeys call and sends the steering, nitro, respawn and flip
 * states to the player car. It then handles cheat keys and the pause toggle. It reaches the car
 * and the track through Globals, so trackScript must be set before the first call.
 */
using UnityEngine;

public class InputManager {
	
	Globals pGlobals;

	public InputManager()
	{
		pGlobals = Globals.getInstance();
	}

	public void updateKeys()
	{				
		// GetKey stays true while the key is held. Each action accepts either a letter or an arrow
		// key.
		bool up = Input.GetKey("w") || Input.GetKey("up");
		bool down = Input.GetKey("s") || Input.GetKey("down");
		bool left = Input.GetKey("a") || Input.GetKey("left");
		bool right = Input.GetKey("d") || Input.GetKey("right");
		bool nitro = Input.GetKey(KeyCode.Space) || Input.GetKey("x") || Input.GetKey("left shift") || Input.GetKey("right shift");;
		bool respawn =  Input.GetKey("r");
		bool flip =  Input.GetKey("z");
		
		// This check guards only the car. trackScript and trackManager are still dereferenced
		// without a null check.
		if(pGlobals.trackScript.trackManager.playerCar != null)
			pGlobals.trackScript.trackManager.playerCar.updateKeys(up, down, left, right, nitro,respawn,flip);
		
		if(pGlobals.cheats && pGlobals.trackScript.trackManager.playerCar != null)
		{
			// The e and q keys use GetKey, so they apply force on every call while held. Keys 1 to
			// 3 use GetKeyDown, so they act once per press.
			if(Input.GetKey("e")) 
			{
				Debug.Log("You've cheated: Lifting car!");
				// A force of 100 times the mass gives an upward acceleration of 100 units per
				// second squared for any car mass, which outweighs gravity.
				pGlobals.trackScript.trackManager.playerCar.rigidbody.AddForce(new Vector3(0,100*pGlobals.trackScript.trackManager.playerCar.rigidbody.mass,0));
			}
			if(Input.GetKey("q")) 
			{
				Debug.Log("You've cheated: Flipping car!");
				// The torque about the car's local z axis is scaled by mass, so the roll rate does
				// not depend on how heavy the car is.
				pGlobals.trackScript.trackManager.playerCar.rigidbody.AddRelativeTorque(new Vector3(0,0,pGlobals.trackScript.trackManager.playerCar.rigidbody.mass*4));
			}
			if(Input.GetKeyDown("1"))
			{
				Debug.Log("You've cheated: Invincibility!");
				pGlobals.trackScript.trackManager.playerCar.grantImmunity();
			}
			if(Input.GetKeyDown("2"))
			{
				Debug.Log("You've cheated: Car repaired!");
				pGlobals.trackScript.trackManager.playerCar.repairCar();
			}
			if(Input.GetKeyDown("3"))
			{
				Debug.Log("You've cheated: Added a nitro charge to inventory!");
				pGlobals.trackScript.trackManager.playerCar.addNitroCharge();
				// The HUD count is refreshed after a charge is added.
				pGlobals.trackScript.interfaceScript.UpdateNitros();
			}
		}
		
		// GetKeyDown makes a held key toggle only once. The branch below is chosen by the current
		// Globals.pause value.
		bool pauseGame = Input.GetKeyDown("p") || Input.GetKeyDown(KeyCode.Escape);
		
		if(pauseGame)
		{
			if(pGlobals.pause)
			{
				pGlobals.trackScript.unPauseGame();
			}
			else
			{
				pGlobals.trackScript.pauseGame();
			}
		}
	}
}
