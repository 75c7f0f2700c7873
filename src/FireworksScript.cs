/*
 * Plays a fireworks show in steps 0.25 seconds apart. Each step finds scene markers named from the
 * group, the step number and the index 1 to 5. It spawns a particle prefab at each marker's
 * position and rotation, then plays a trigger sound. The first step with no marker 1 removes the
 * component.
 */
using UnityEngine;


public class FireworksScript : MonoBehaviour {
	
	bool pBigFireworks = false;
	
	int pFireWorksSequence = 0;
	string pGroupName = "A";	
	Globals pGlobals;
		
	// Use this for initialization
	void Awake () 
	{
		pGlobals = Globals.getInstance();
	}
	
	private float pTriggeredFireworksTime = -1f;
	void Update()
	{				
		// The timer starts at -1, so the first Update runs step 1 at once.
		if(pTriggeredFireworksTime > 0)
		{
			pTriggeredFireworksTime -= Time.deltaTime;
		}
		else
		{			
			pFireWorksSequence++;
						
			GameObject trigger = null;
			GameObject particleObject = null;
			
			// i is declared outside the loop so its final value shows how many markers were found.
			// i == 1 means the step had none.
			int i = 1;
			for(;i <= 5; i++)
			{
				if(pBigFireworks)
					particleObject = GameObject.Find("BigFirework_"+pGroupName+pFireWorksSequence+"_"+i);
				else
					particleObject = GameObject.Find("Firework_"+pGroupName+pFireWorksSequence+"_"+i);
				
				// The loop stops at the first gap. With markers _1, _2 and _4, only two fireworks
				// spawn.
				if(particleObject == null)
					break;
				if(pBigFireworks)
					trigger = Instantiate(pGlobals.sharedAssetBundle.Load("BigFirework_PS")) as GameObject;
				else
					trigger = Instantiate(pGlobals.sharedAssetBundle.Load("Firework_PS")) as GameObject;
				
				trigger.transform.position = particleObject.transform.position;
				trigger.transform.rotation = particleObject.transform.rotation;							
	
				Destroy(trigger, trigger.GetComponent<ParticleSystem>().duration);
			}

			if(i == 1)
				Destroy(this);
			else
			{
				pGlobals.trackScript.trackManager.playerCar.playSound("TriggerBarrel_SFX");
				pTriggeredFireworksTime = 0.25f;
			}
		}
		
	}
	
	/// <summary>
	/// Call this before the first Update, because that Update already builds marker names from
	/// these values.
	/// </summary>
	public void init(string aGroupName, bool aBigFireworks)
	{
		pGroupName = aGroupName;
		pBigFireworks = aBigFireworks;
	}
}
