// Stand-in for the game engine's physics (UnityEngine), plain: rigidbodies stepped with gravity,
// colliders as boxes from their object's bounds, overlaps pushed apart with OnCollisionEnter and
// OnCollisionStay messages, and raycasts against those boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezeRotationX = 16,
		FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
	}

	public class Collider : Behaviour
	{
		/// <summary>
		/// The material is never read in this stub, so bounce and friction play no part in
		/// collisions, unlike Unity, where a collider's physic material sets them.
		/// </summary>
		public PhysicMaterial material;

		/// <summary>
		/// Every collider here is the box of a unit cube scaled and turned by its transform,
		/// whatever its type, unlike Unity, where bounds follow a box collider's own size and
		/// center or a mesh collider's mesh.
		/// </summary>
		public Bounds bounds { get { return Physics.boundsOf(transform); } }
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		internal Vector3 pForce;
		internal Vector3 pTorque;

		public void AddForce(Vector3 aForce) { pForce += aForce; }

		/// <summary>
		/// A torque in the body's own axes.
		/// </summary>
		public void AddRelativeTorque(Vector3 aTorque) { pTorque += transform.rotation * aTorque; }
	}

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static HashSet<KeyValuePair<Collider, Collider>> pTouching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static Bounds boundsOf(Transform aTransform)
		{
			Vector3 tSize = aTransform.lossyScale;
			Quaternion tRotation = aTransform.rotation;
			Vector3 tX = tRotation * new Vector3(tSize.x, 0, 0);
			Vector3 tY = tRotation * new Vector3(0, tSize.y, 0);
			Vector3 tZ = tRotation * new Vector3(0, 0, tSize.z);
			return new Bounds(aTransform.position, new Vector3(
				Math.Abs(tX.x) + Math.Abs(tY.x) + Math.Abs(tZ.x),
				Math.Abs(tX.y) + Math.Abs(tY.y) + Math.Abs(tZ.y),
				Math.Abs(tX.z) + Math.Abs(tY.z) + Math.Abs(tZ.z)));
		}

		private static List<Collider> colliders()
		{
			List<Collider> tColliders = new List<Collider>();
			foreach(GameObject tObject in Host.sceneObjects())
			{
				Collider tCollider = tObject.collider;
				if(tObject.active && tCollider != null && tCollider.enabled)
					tColliders.Add(tCollider);
			}
			return tColliders;
		}

		public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, out RaycastHit aHit, float aDistance)
		{
			aHit = new RaycastHit();
			aHit.distance = float.MaxValue;
			Vector3 tDirection = aDirection.normalized;
			foreach(Collider tCollider in colliders())
			{
				Bounds tBounds = tCollider.bounds;
				float tNear = float.MinValue;
				float tFar = float.MaxValue;
				Vector3 tNormal = Vector3.zero;
				bool tMissed = false;
				for(int tAxis = 0; tAxis < 3 && !tMissed; tAxis++)
				{
					float tOrigin = axis(aOrigin, tAxis);
					float tStep = axis(tDirection, tAxis);
					float tMin = axis(tBounds.min, tAxis);
					float tMax = axis(tBounds.max, tAxis);
					if(Math.Abs(tStep) < 1e-8f)
					{
						tMissed = tOrigin < tMin || tOrigin > tMax;
						continue;
					}
					float t1 = (tMin - tOrigin) / tStep;
					float t2 = (tMax - tOrigin) / tStep;
					float tSign = -1;
					if(t1 > t2)
					{
						float t = t1;
						t1 = t2;
						t2 = t;
						tSign = 1;
					}
					if(t1 > tNear)
					{
						tNear = t1;
						tNormal = unit(tAxis) * tSign;
					}
					tFar = Math.Min(tFar, t2);
					tMissed = tNear > tFar;
				}
				// A ray that starts inside a box does not hit it.
				if(tMissed || tNear < 0 || tNear > aDistance || tNear >= aHit.distance)
					continue;
				aHit.distance = tNear;
				aHit.point = aOrigin + tDirection * tNear;
				aHit.normal = tNormal;
			}
			return aHit.distance <= aDistance;
		}

		private static float axis(Vector3 v, int aAxis) { return aAxis == 0 ? v.x : (aAxis == 1 ? v.y : v.z); }
		private static Vector3 unit(int aAxis) { return aAxis == 0 ? Vector3.right : (aAxis == 1 ? Vector3.up : Vector3.forward); }

		private static Vector3 freeze(Vector3 v, RigidbodyConstraints aConstraints, int aFirstFlag)
		{
			return new Vector3(
				((int)aConstraints & aFirstFlag) != 0 ? 0 : v.x,
				((int)aConstraints & (aFirstFlag * 2)) != 0 ? 0 : v.y,
				((int)aConstraints & (aFirstFlag * 4)) != 0 ? 0 : v.z);
		}

		internal static void step(float aDeltaTime)
		{
			List<Collider> tColliders = colliders();
			foreach(GameObject tObject in Host.sceneObjects())
			{
				Rigidbody tBody = tObject.rigidbody;
				if(!tObject.active || tBody == null)
					continue;
				tBody.velocity += gravity * aDeltaTime;
				tBody.velocity += tBody.pForce * (aDeltaTime / tBody.mass);
				// Torque is divided by mass in this stub, unlike Unity, which divides it by the
				// body's inertia tensor.
				tBody.angularVelocity += tBody.pTorque * (aDeltaTime / tBody.mass);
				tBody.pForce = Vector3.zero;
				tBody.pTorque = Vector3.zero;
				tBody.velocity = freeze(tBody.velocity, tBody.constraints, (int)RigidbodyConstraints.FreezePositionX);
				tBody.angularVelocity = freeze(tBody.angularVelocity, tBody.constraints, (int)RigidbodyConstraints.FreezeRotationX);
				tObject.transform.position += tBody.velocity * aDeltaTime;
				float tAngle = tBody.angularVelocity.magnitude * aDeltaTime * Mathf.Rad2Deg;
				if(tAngle > 0)
					tObject.transform.rotation = Quaternion.AngleAxis(tAngle, tBody.angularVelocity) * tObject.transform.rotation;
			}
			Dictionary<KeyValuePair<Collider, Collider>, Vector3> tTouching = new Dictionary<KeyValuePair<Collider, Collider>, Vector3>();
			for(int i = 0; i < tColliders.Count; i++)
			{
				for(int j = 0; j < tColliders.Count; j++)
				{
					Collider a = tColliders[i];
					Collider b = tColliders[j];
					Rigidbody tBodyA = a.rigidbody;
					Rigidbody tBodyB = b.rigidbody;
					// Each pair once, led by a moving body.
					if(i == j || tBodyA == null || (tBodyB != null && j < i))
						continue;
					// The speed with which they meet, before it is taken away.
					Vector3 tRelative = tBodyA.velocity - (tBodyB != null ? tBodyB.velocity : Vector3.zero);
					if(separate(a, b))
						tTouching[new KeyValuePair<Collider, Collider>(a, b)] = tRelative;
				}
			}
			foreach(KeyValuePair<KeyValuePair<Collider, Collider>, Vector3> tContact in tTouching)
			{
				bool tWasTouching = pTouching.Contains(tContact.Key);
				tell(tContact.Key.Key, tContact.Key.Value, tContact.Value, tWasTouching);
				tell(tContact.Key.Value, tContact.Key.Key, tContact.Value, tWasTouching);
			}
			// Pairs that stop touching are only dropped from the set. No OnCollisionExit is ever
			// sent, unlike Unity, which sends one.
			pTouching = new HashSet<KeyValuePair<Collider, Collider>>(tTouching.Keys);
		}

		private static void tell(Collider aReceiver, Collider aOther, Vector3 aRelative, bool aWasTouching)
		{
			if(aReceiver.pDestroyed || aOther.pDestroyed)
				return;
			Collision tCollision = new Collision();
			tCollision.gameObject = aOther.gameObject;
			tCollision.rigidbody = aOther.rigidbody;
			tCollision.relativeVelocity = aRelative;
			aReceiver.gameObject.SendMessage(aWasTouching ? "OnCollisionStay" : "OnCollisionEnter", tCollision);
		}

		/// <summary>
		/// Pushes the moving body a out of b along the shallowest axis and takes away the speed
		/// with which they meet; a body frozen on that axis stays put. Returns whether they touch.
		/// </summary>
		private static bool separate(Collider a, Collider b)
		{
			Bounds tA = a.bounds;
			Bounds tB = b.bounds;
			float tDepth = float.MaxValue;
			int tAxis = 0;
			for(int i = 0; i < 3; i++)
			{
				float tOverlap = Math.Min(axis(tA.max, i), axis(tB.max, i)) - Math.Max(axis(tA.min, i), axis(tB.min, i));
				if(tOverlap <= 0)
					return false;
				if(tOverlap < tDepth)
				{
					tDepth = tOverlap;
					tAxis = i;
				}
			}
			Vector3 tNormal = unit(tAxis) * (axis(tA.center, tAxis) >= axis(tB.center, tAxis) ? 1 : -1);
			Rigidbody tBodyA = a.rigidbody;
			Rigidbody tBodyB = b.rigidbody;
			int tFreezeFlag = (int)RigidbodyConstraints.FreezePositionX << tAxis;
			bool tMovesA = ((int)tBodyA.constraints & tFreezeFlag) == 0;
			bool tMovesB = tBodyB != null && ((int)tBodyB.constraints & tFreezeFlag) == 0;
			if(!tMovesA && !tMovesB)
				return true;
			float tShareA = tMovesB ? (tMovesA ? 0.5f : 0) : 1;
			a.transform.position += tNormal * (tDepth * tShareA);
			if(tMovesB)
				b.transform.position -= tNormal * (tDepth * (1 - tShareA));
			float tSpeedA = Vector3.Dot(tBodyA.velocity, tNormal);
			float tSpeedB = tBodyB != null ? Vector3.Dot(tBodyB.velocity, tNormal) : 0;
			if(tSpeedA - tSpeedB >= 0)
				return true;
			float tCommon = tSpeedB;
			if(tMovesA && tMovesB)
				tCommon = (tBodyA.mass * tSpeedA + tBodyB.mass * tSpeedB) / (tBodyA.mass + tBodyB.mass);
			else if(!tMovesA)
				tCommon = tSpeedA;
			if(tMovesA)
				tBodyA.velocity += tNormal * (tCommon - tSpeedA);
			if(tMovesB)
				tBodyB.velocity += tNormal * (tCommon - tSpeedB);
			return true;
		}
	}
}
