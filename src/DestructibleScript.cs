/*
 * Turns a scene object into something that breaks only once. The text after the last underscore in
 * its name picks its property table from Globals.sharedText. A hard enough contact awards stars,
 * spawns two particle effects and a sound, and may scatter the child meshes before it destroys the
 * object. pDestroyed stops a second pass from scoring again before the deferred Destroy runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructibleScript : MonoBehaviour {
	
	private Dictionary<string, DicEntry> pProps;
	private Globals				pGlobals;
	private bool							pDestroyed = false;
	private string						pType = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		pGlobals = Globals.getInstance();
		
		// For "Prop_Barrel" this gives "Barrel". If the name has no underscore, LastIndexOf
		// returns -1, so +1 gives the whole name.
		pType = gameObject.name.Substring(gameObject.name.LastIndexOf("_")+1);
		pProps = pGlobals.sharedText["Destructible"].d[pType].d;
	}
	
	void OnCollisionStay(Collision collision) 
	{
		// The object breaks when the relative speed is above 15 units per second.
		if(collision.relativeVelocity.magnitude > 15 && !pDestroyed)
		{
			pGlobals.data.collectedStars += pProps["Stars"].i;
			GameObject part = Instantiate(pGlobals.sharedAssetBundle.Load(pProps["PartSys"].s)) as GameObject;
			ParticleSystem partEffect = part.GetComponent<ParticleSystem>();
			// A barrel's effect starts at the object's own position. Every other type's effect is
			// raised by 2 units.
			if(pType == "Barrel")
				part.transform.position = this.transform.position;
			else
				part.transform.position = this.transform.position + new Vector3(0,2,0);
	
			// Parenting the effect to the player car makes it travel with the car until it is
			// destroyed after its duration.
			part.transform.parent = pGlobals.trackScript.trackManager.playerCar.transform;
			partEffect.Play();
			Destroy(partEffect.gameObject, partEffect.duration);
			
			part = Instantiate(pGlobals.sharedAssetBundle.Load("HitDestructible_PS")) as GameObject;
			partEffect = part.GetComponent<ParticleSystem>();
			part.transform.position = this.transform.position + new Vector3(0,2,0);
			part.transform.parent = pGlobals.trackScript.trackManager.playerCar.transform;
			partEffect.Play();
			Destroy(partEffect.gameObject, partEffect.duration);

			
			pGlobals.trackScript.trackManager.camera.GetComponent<GlobalAudio>().playSound(Resources.Load("Audio/" + pProps["Sound"].s) as AudioClip,false, 0.6f);

			Vector3 sourceForce = new Vector3(0,0,0);
			if(collision.rigidbody != null)
				sourceForce = collision.rigidbody.velocity;
			
			// The object scatters into parts only if it has children and HighDetails is on.
			// Otherwise it just disappears.
			if(transform.childCount != 0 && pGlobals.globalsText["HighDetails"].b)
				breakUpInParts(sourceForce);
			
			// Clean up the object
			Destroy(gameObject);
			pGlobals.data.destructionBonus += pProps["Stars"].i;
			pGlobals.trackScript.trackManager.notifyDestructibleDestroyed(pType);
			pDestroyed = true;
		}
	}
	
	void breakUpInParts(Vector3 aVelocity)
	{
		PhysicMaterial pm = gameObject.collider.material;

		
		Destroy(gameObject.GetComponent<BoxCollider>());
		
		Destroy(gameObject.GetComponent<Rigidbody>());
		
		// The loop runs backwards because clearing a child's parent removes it from the child list
		// and shifts the higher indices.
		for(int i = transform.GetChildCount()-1; i >= 0; i--)
		{
			Transform child = transform.GetChild(i);
			
			child.parent = null;
			Rigidbody rb = child.gameObject.AddComponent<Rigidbody>();
			rb.velocity = aVelocity;
			rb.angularVelocity = Random.onUnitSphere*5;
			BoxCollider bc = child.gameObject.AddComponent<BoxCollider>();
			bc.material = pm;
			
			// Each loose part is removed 5 seconds later.
			Destroy(child.gameObject ,5f);
		}
	}
}
