/*
 * Frees this body's constraints on touching another rigidbody, then removes this script.
 */
using UnityEngine;

public class ObjectScript : MonoBehaviour
{
	void Start()
	{
	
	}

	void OnCollisionStay(Collision aCollision)
	{
		if(aCollision.gameObject.rigidbody != null)
		{
			rigidbody.constraints = RigidbodyConstraints.None;
			
			Destroy(this);
		}
	}
}
