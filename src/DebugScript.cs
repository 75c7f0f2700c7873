using UnityEngine;

public class DebugScript : MonoBehaviour {

	private GameObject	pBody;

	// Use this for initialization
	void Start () 
	{
		// activate physics.
		pBody = this.gameObject; 
		// Added at Start because FixedUpdate reads rigidbody every physics step.
		pBody.AddComponent(typeof(Rigidbody));
		pBody.AddComponent(typeof(BoxCollider));
	}
	
	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate()
	{
		// Do raycast to see how close to the ground our position is.
		RaycastHit info = new RaycastHit();
		// The ray is 1 unit long, so the push grows as the cube sinks. For example, distance 0.4
		// and mass 2 give 0.6*9.81*2*5 = 58.86.
		if(Physics.Raycast(pBody.transform.position, new Vector3(0,-1,0), out info, 1.0f))
		{
			// calculate force needed to think the floor is lifting us, in other words to simulate sea level for this cube.
			float force = (1 - info.distance) * 9.81f * pBody.rigidbody.mass * 5;
			Debug.Log("Hit");
			
			// apply the force.
			pBody.rigidbody.AddForce(new Vector3(0,force,0));
		}
	}
}
