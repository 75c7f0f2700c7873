// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
// behaviours and transforms. Messages, coroutines and the frame loop live in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string pName = "";
		internal bool pDestroyed;

		public virtual string name
		{
			// The name can still be read and set after the object is destroyed, while Unity throws
			// a MissingReferenceException for that.
			get { return pName; }
			set { pName = value; }
		}

		private static bool isNull(Object aObject)
		{
			return ReferenceEquals(aObject, null) || aObject.pDestroyed;
		}

		/// <summary>
		/// A destroyed object counts as null, as in the engine.
		/// </summary>
		public static implicit operator bool(Object aObject) { return !isNull(aObject); }

		public static bool operator ==(Object a, Object b)
		{
			if(isNull(a) || isNull(b))
				return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object aOther) { return base.Equals(aOther); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Carried out at the end of the frame, or once aDelay seconds of game time have passed.
		/// </summary>
		public static void Destroy(Object aObject, float aDelay)
		{
			if(!isNull(aObject))
				Host.scheduleDestroy(aObject, aDelay);
		}

		public static void Destroy(Object aObject) { Destroy(aObject, 0); }

		public static void DontDestroyOnLoad(Object aObject)
		{
			GameObject tObject = aObject as GameObject;
			if(aObject is Component)
				tObject = ((Component)aObject).gameObject;
			if(tObject != null)
				tObject.pKeepOnLoad = true;
		}

		public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
		{
			GameObject tClone = instantiate(aOriginal, true, aPosition, aRotation);
			return (aOriginal is Component) ? tClone.GetComponent(aOriginal.GetType()) : tClone;
		}

		public static Object Instantiate(Object aOriginal)
		{
			GameObject tClone = instantiate(aOriginal, false, Vector3.zero, Quaternion.identity);
			return (aOriginal is Component) ? tClone.GetComponent(aOriginal.GetType()) : tClone;
		}

		/// <summary>
		/// Active scene objects (or their components) of that type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type aType)
		{
			return findOfType(aType, true);
		}

		/// <summary>
		/// Every scene object of that type, active or not; the array's element type is aType.
		/// </summary>
		public static Object[] FindSceneObjectsOfType(Type aType)
		{
			return findOfType(aType, false);
		}

		private static Object[] findOfType(Type aType, bool aActiveOnly)
		{
			List<Object> tFound = new List<Object>();
			foreach(GameObject tObject in Host.sceneObjects())
			{
				if(aActiveOnly && !tObject.active)
					continue;
				if(aType.IsInstanceOfType(tObject))
					tFound.Add(tObject);
				foreach(Component tComponent in tObject.pComponents)
				{
					if(aType.IsInstanceOfType(tComponent) && !tComponent.pDestroyed)
						tFound.Add(tComponent);
				}
			}
			return tFound.ToArray();
		}

		private static GameObject instantiate(Object aOriginal, bool aPlace, Vector3 aPosition, Quaternion aRotation)
		{
			GameObject tSource = (aOriginal is Component) ? ((Component)aOriginal).gameObject : (GameObject)aOriginal;
			Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
			GameObject tClone = cloneTree(tSource, tMap);
			foreach(KeyValuePair<Object, Object> tPair in tMap)
			{
				if(tPair.Key is Component && !(tPair.Key is Transform))
					copyFields((Component)tPair.Key, (Component)tPair.Value, tMap);
			}
			tClone.name = tSource.name + "(Clone)";
			tClone.transform.localPosition = aPlace ? aPosition : tSource.transform.position;
			tClone.transform.localRotation = aPlace ? aRotation : tSource.transform.rotation;
			Host.addRoot(tClone);
			Host.awakeTree(tClone);
			return tClone;
		}

		private static GameObject cloneTree(GameObject aSource, Dictionary<Object, Object> aMap)
		{
			GameObject tClone = new GameObject(aSource.name, false);
			tClone.tag = aSource.tag;
			tClone.pActive = aSource.pActive;
			aMap[aSource] = tClone;
			aMap[aSource.transform] = tClone.transform;
			tClone.transform.localPosition = aSource.transform.localPosition;
			tClone.transform.localRotation = aSource.transform.localRotation;
			tClone.transform.localScale = aSource.transform.localScale;
			foreach(Component tComponent in aSource.pComponents)
			{
				if(tComponent is Transform || tComponent.pDestroyed)
					continue;
				Component tCopy = (Component)Activator.CreateInstance(tComponent.GetType(), true);
				tClone.attach(tCopy);
				aMap[tComponent] = tCopy;
			}
			foreach(Transform tChild in aSource.transform)
			{
				GameObject tChildClone = cloneTree(tChild.gameObject, aMap);
				tChildClone.transform.pParent = tClone.transform;
				tClone.transform.pChildren.Add(tChildClone.transform);
			}
			return tClone;
		}

		/// <summary>
		/// Engine components copy all their data, scripts their public fields; references into the
		/// copied tree point to the copies.
		/// </summary>
		private static void copyFields(Component aSource, Component aCopy, Dictionary<Object, Object> aMap)
		{
			bool tEngineType = aSource.GetType().Assembly == typeof(Object).Assembly;
			for(Type t = aSource.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo tField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of a script are skipped even when they carry SerializeField,
					// and an array, list or other reference value is shared with the source rather
					// than cloned. Unity's Instantiate copies serialized private fields and gives
					// the copy its own arrays and lists.
					if(!tEngineType && !tField.IsPublic)
						continue;
					object tValue = tField.GetValue(aSource);
					Object tMapped;
					if(tValue is Object && aMap.TryGetValue((Object)tValue, out tMapped))
						tValue = tMapped;
					tField.SetValue(aCopy, tValue);
				}
			}
			if(aSource is Behaviour)
				((Behaviour)aCopy).pEnabled = ((Behaviour)aSource).pEnabled;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> pComponents = new List<Component>();
		internal bool pActive = true;
		internal bool pAsset;
		internal bool pKeepOnLoad;
		private Transform pTransform;

		public string tag = "Untagged";

		/// <summary>
		/// A new object is a root of the scene, or part of an asset while Host.buildAsset runs.
		/// </summary>
		public GameObject(string aName) : this(aName, true)
		{
		}

		internal GameObject(string aName, bool aAddRoot)
		{
			name = aName;
			pAsset = Host.pBuildingAsset;
			pTransform = new Transform();
			attach(pTransform);
			if(aAddRoot && !pAsset)
				Host.addRoot(this);
		}

		internal void attach(Component aComponent)
		{
			aComponent.pGameObject = this;
			pComponents.Add(aComponent);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return pTransform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal bool inScene { get { return !pAsset && !pDestroyed; } }

		/// <summary>
		/// This object's own state; its children keep theirs.
		/// </summary>
		public bool active
		{
			get { return pActive; }
			set
			{
				if(pActive == value)
					return;
				pActive = value;
				if(!inScene || Host.pLoading)
					return;
				if(value)
					Host.activated(this);
				else
					Host.deactivated(this);
			}
		}

		public void SetActiveRecursively(bool aState)
		{
			active = aState;
			foreach(Transform tChild in transform)
				tChild.gameObject.SetActiveRecursively(aState);
		}

		/// <summary>
		/// The first active scene object of that name.
		/// </summary>
		public static GameObject Find(string aName)
		{
			// Only an exact name matches, while Unity's GameObject.Find also takes a path such as
			// a/b through the hierarchy.
			foreach(GameObject tObject in Host.sceneObjects())
			{
				if(tObject.pActive && tObject.name == aName)
					return tObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string aTag)
		{
			// Any tag string is accepted, and one that no object has just finds nothing. Unity
			// throws a UnityException for a tag that is not defined in its tag manager.
			List<GameObject> tFound = new List<GameObject>();
			foreach(GameObject tObject in Host.sceneObjects())
			{
				if(tObject.pActive && tObject.tag == aTag)
					tFound.Add(tObject);
			}
			return tFound.ToArray();
		}

		public static GameObject FindGameObjectWithTag(string aTag)
		{
			GameObject[] tFound = FindGameObjectsWithTag(aTag);
			return tFound.Length > 0 ? tFound[0] : null;
		}

		public Component AddComponent(Type aType)
		{
			Component tComponent = (Component)Activator.CreateInstance(aType, true);
			attach(tComponent);
			if(inScene && pActive && !Host.pLoading)
				Host.awaken(tComponent);
			return tComponent;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// The type is looked up by its name in the loaded assemblies.
		/// </summary>
		public Component AddComponent(string aTypeName)
		{
			foreach(Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type tType = tAssembly.GetType(aTypeName);
				if(tType != null && typeof(Component).IsAssignableFrom(tType))
					return AddComponent(tType);
			}
			Debug.LogError("Can't add component because class '" + aTypeName + "' doesn't exist!");
			return null;
		}

		public Component GetComponent(Type aType)
		{
			foreach(Component tComponent in pComponents)
			{
				if(aType.IsInstanceOfType(tComponent) && !tComponent.pDestroyed)
					return tComponent;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> tFound = new List<T>();
			foreach(Component tComponent in pComponents)
			{
				if(tComponent is T && !tComponent.pDestroyed)
					tFound.Add((T)tComponent);
			}
			return tFound.ToArray();
		}

		/// <summary>
		/// Calls the method of that name, private ones included, on every behaviour of this object;
		/// nothing happens where none has it.
		/// </summary>
		public void SendMessage(string aMethodName, object aValue)
		{
			// No error is logged when no behaviour has the method. Unity's SendMessage logs one by
			// default, since it requires a receiver unless told otherwise.
			foreach(Component tComponent in pComponents.ToArray())
			{
				if(tComponent is MonoBehaviour && !tComponent.pDestroyed)
					Host.call((MonoBehaviour)tComponent, aMethodName, aValue);
			}
		}

		public void SendMessage(string aMethodName) { SendMessage(aMethodName, null); }
	}

	public class Component : Object
	{
		internal GameObject pGameObject;
		internal bool pAwoken;

		public GameObject gameObject { get { return pGameObject; } }
		public Transform transform { get { return pGameObject.transform; } }
		public Rigidbody rigidbody { get { return pGameObject.rigidbody; } }
		public Renderer renderer { get { return pGameObject.renderer; } }
		public Collider collider { get { return pGameObject.collider; } }
		public Camera camera { get { return pGameObject.camera; } }

		public override string name
		{
			get { return pGameObject.name; }
			set { pGameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component { return pGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return pGameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool pEnabled = true;

		public bool enabled
		{
			get { return pEnabled; }
			set
			{
				if(pEnabled == value)
					return;
				pEnabled = value;
				// Turning a behaviour off calls no OnDisable, unlike Unity; only turning it on
				// sends OnEnable.
				if(value && pAwoken && pGameObject.inScene && pGameObject.pActive && this is MonoBehaviour)
					Host.call((MonoBehaviour)this, "OnEnable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool pStarted;

		public Coroutine StartCoroutine(IEnumerator aRoutine)
		{
			return Host.startCoroutine(this, aRoutine);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float pSeconds;

		public WaitForSeconds(float aSeconds)
		{
			pSeconds = aSeconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour pOwner;
		internal IEnumerator pRoutine;
		internal double pWakeTime;
		internal int pWakeFrame;
		internal Coroutine pWaitFor;
		internal bool pDone;
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform pParent;
		internal List<Transform> pChildren = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		public Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		/// <summary>
		/// Setting it keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return pParent; }
			set
			{
				Vector3 tPosition = position;
				Quaternion tRotation = rotation;
				Vector3 tScale = lossyScale;
				if(pParent != null)
					pParent.pChildren.Remove(this);
				else
					Host.removeRoot(gameObject);
				pParent = value;
				if(value != null)
					value.pChildren.Add(this);
				else if(gameObject.inScene)
					Host.addRoot(gameObject);
				position = tPosition;
				rotation = tRotation;
				localScale = divide(tScale, pParent == null ? Vector3.one : pParent.lossyScale, localScale);
			}
		}

		public Vector3 lossyScale
		{
			get { return pParent == null ? localScale : Vector3.Scale(pParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return pParent == null ? localPosition : pParent.rotation * Vector3.Scale(pParent.lossyScale, localPosition) + pParent.position; }
			set
			{
				if(pParent == null)
					localPosition = value;
				else
					localPosition = divide(Quaternion.Inverse(pParent.rotation) * (value - pParent.position), pParent.lossyScale, localPosition);
			}
		}

		public Quaternion rotation
		{
			get { return pParent == null ? localRotation : pParent.rotation * localRotation; }
			set { localRotation = pParent == null ? value : Quaternion.Inverse(pParent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// A zero scale keeps the old value of that axis.
		/// </summary>
		private static Vector3 divide(Vector3 aValue, Vector3 aScale, Vector3 aOld)
		{
			return new Vector3(aScale.x != 0 ? aValue.x / aScale.x : aOld.x, aScale.y != 0 ? aValue.y / aScale.y : aOld.y, aScale.z != 0 ? aValue.z / aScale.z : aOld.z);
		}

		/// <summary>
		/// The direct child of that name, active or not.
		/// </summary>
		public Transform Find(string aName)
		{
			// Only a direct child with exactly this name matches, while Unity's Transform.Find
			// also follows a path such as a/b down several levels.
			foreach(Transform tChild in pChildren)
			{
				if(tChild.name == aName && !tChild.pDestroyed)
					return tChild;
			}
			return null;
		}

		public Transform FindChild(string aName) { return Find(aName); }
		public Transform GetChild(int aIndex) { return pChildren[aIndex]; }
		public int GetChildCount() { return pChildren.Count; }
		public int childCount { get { return pChildren.Count; } }

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(pChildren).GetEnumerator();
		}

		public void LookAt(Vector3 aTarget)
		{
			rotation = Quaternion.LookRotation(aTarget - position, Vector3.up);
		}
	}
}
