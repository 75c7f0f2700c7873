// Stand-in for the game engine's player loop (UnityEngine): the host registers scenes by name,
// loads the first, feeds key and text input, and runs frames at a fixed 1/30 s. Each frame runs
// Start, FixedUpdate and the physics step (while time runs), Update, the coroutines, LateUpdate, the downloads, the
// due Destroy calls and a requested level load, in that order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FRAME_TIME = 1f / 30f;

		/// <summary>
		/// Where the game's log lines and ExternalEval scripts go.
		/// </summary>
		public static Action<string> output = Console.WriteLine;
		/// <summary>
		/// Serves the asset bundle of a WWW url, or null for a failed download.
		/// </summary>
		public static Func<string, AssetBundle> bundleSource;
		public static string resourcesFolder = "Resources";
		public static string dataPath = "Data";

		internal static bool pLoading;
		internal static bool pBuildingAsset;
		internal static List<WWW> pDownloads = new List<WWW>();

		private static List<GameObject> pRoots = new List<GameObject>();
		private static Dictionary<string, Action> pScenes = new Dictionary<string, Action>();
		private static string pPendingLevel;
		private static List<KeyValuePair<Object, double>> pDestroys = new List<KeyValuePair<Object, double>>();
		private static List<Coroutine> pCoroutines = new List<Coroutine>();
		private static Dictionary<Type, Dictionary<string, MethodInfo>> pMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		public static void registerScene(string aName, Action aBuild)
		{
			pScenes[aName] = aBuild;
		}

		/// <summary>
		/// Builds what aBuild makes as an asset: out of the scene, with no messages, ready for
		/// Instantiate and asset bundles.
		/// </summary>
		public static GameObject buildAsset(Func<GameObject> aBuild)
		{
			pBuildingAsset = true;
			try
			{
				return aBuild();
			}
			finally
			{
				pBuildingAsset = false;
			}
		}

		public static void loadScene(string aName)
		{
			pPendingLevel = null;
			foreach(GameObject tRoot in pRoots.ToArray())
			{
				if(!tRoot.pKeepOnLoad)
					destroyNow(tRoot);
			}
			Time.pTimeSinceLevelLoad = 0;
			Action tBuild;
			if(!pScenes.TryGetValue(aName, out tBuild))
			{
				Debug.LogError("Level '" + aName + "' couldn't be loaded because it is not registered.");
				return;
			}
			pLoading = true;
			try
			{
				tBuild();
			}
			finally
			{
				pLoading = false;
			}
			foreach(GameObject tObject in sceneObjects())
			{
				if(tObject.pActive && tObject.inScene)
					activated(tObject);
			}
		}

		public static void pressKey(string aKey)
		{
			Input.pHeld.Add(aKey);
			Input.pDown.Add(aKey);
		}

		public static void releaseKey(string aKey)
		{
			if(Input.pHeld.Remove(aKey))
				Input.pUp.Add(aKey);
		}

		/// <summary>
		/// The characters arrive in Input.inputString during the next frame.
		/// </summary>
		public static void typeText(string aText)
		{
			Input.pInputString += aText;
		}

		public static void frame()
		{
			Time.advance(FRAME_TIME);
			startPending();
			if(Time.deltaTime > 0)
			{
				// FixedUpdate runs exactly once per frame here, with deltaTime as its step, while
				// Unity runs it on its own fixed timestep, so one frame there can have none or
				// several FixedUpdate calls.
				callAll("FixedUpdate");
				Physics.step(Time.deltaTime);
			}
			callAll("Update");
			stepCoroutines();
			callAll("LateUpdate");
			foreach(WWW tDownload in pDownloads.ToArray())
				tDownload.tick();
			Input.endFrame();
			destroyDue();
			if(pPendingLevel != null)
				loadScene(pPendingLevel);
		}

		/// <summary>
		/// Empties the world: every object destroyed, no scenes, time and input back at the start,
		/// settings at their defaults, PlayerPrefs in memory only.
		/// </summary>
		public static void reset()
		{
			foreach(GameObject tRoot in pRoots.ToArray())
				destroyNow(tRoot);
			pScenes.Clear();
			pDestroys.Clear();
			pCoroutines.Clear();
			pDownloads.Clear();
			pPendingLevel = null;
			Time.reset();
			Input.endFrame();
			Input.pHeld.Clear();
			Screen.fullScreen = false;
			QualitySettings.pLevel = 0;
			AudioListener.volume = 1;
			Resources.pCache.Clear();
			PlayerPrefs.useFile(null);
			Physics.pTouching.Clear();
		}

		internal static void requestLevel(string aName)
		{
			pPendingLevel = aName;
		}

		internal static void addRoot(GameObject aObject)
		{
			if(!pRoots.Contains(aObject))
				pRoots.Add(aObject);
		}

		internal static void removeRoot(GameObject aObject)
		{
			pRoots.Remove(aObject);
		}

		/// <summary>
		/// Every scene object, roots in order and each followed by its children.
		/// </summary>
		internal static List<GameObject> sceneObjects()
		{
			List<GameObject> tObjects = new List<GameObject>();
			foreach(GameObject tRoot in pRoots.ToArray())
				collect(tRoot, tObjects);
			return tObjects;
		}

		private static void collect(GameObject aObject, List<GameObject> aObjects)
		{
			if(aObject.pDestroyed)
				return;
			aObjects.Add(aObject);
			foreach(Transform tChild in aObject.transform.pChildren.ToArray())
				collect(tChild.gameObject, aObjects);
		}

		internal static void awakeTree(GameObject aRoot)
		{
			if(pLoading)
				return;
			List<GameObject> tObjects = new List<GameObject>();
			collect(aRoot, tObjects);
			foreach(GameObject tObject in tObjects)
			{
				if(tObject.pActive && tObject.inScene)
					activated(tObject);
			}
		}

		internal static void awaken(Component aComponent)
		{
			if(aComponent.pAwoken)
				return;
			aComponent.pAwoken = true;
			MonoBehaviour tBehaviour = aComponent as MonoBehaviour;
			if(tBehaviour == null)
				return;
			call(tBehaviour, "Awake", null);
			if(tBehaviour.pEnabled && !tBehaviour.pDestroyed && tBehaviour.pGameObject.pActive)
				call(tBehaviour, "OnEnable", null);
		}

		internal static void activated(GameObject aObject)
		{
			foreach(Component tComponent in aObject.pComponents.ToArray())
			{
				if(!tComponent.pAwoken)
					awaken(tComponent);
				else if(tComponent is MonoBehaviour && ((MonoBehaviour)tComponent).pEnabled)
					call((MonoBehaviour)tComponent, "OnEnable", null);
				if(!aObject.pActive)
					return;
			}
		}

		/// <summary>
		/// A deactivated object's coroutines stop.
		/// </summary>
		internal static void deactivated(GameObject aObject)
		{
			// Only coroutines are stopped here. Unity also calls OnDisable on the behaviours of a
			// game object that is deactivated, and this stub calls none.
			foreach(Coroutine tRoutine in pCoroutines)
			{
				if(tRoutine.pOwner.pGameObject == aObject)
					tRoutine.pDone = true;
			}
		}

		private static void startPending()
		{
			bool tStarted = true;
			while(tStarted)
			{
				tStarted = false;
				foreach(MonoBehaviour tBehaviour in behaviours())
				{
					if(!tBehaviour.pStarted && tBehaviour.pAwoken && isRunning(tBehaviour))
					{
						tBehaviour.pStarted = true;
						tStarted = true;
						call(tBehaviour, "Start", null);
					}
				}
			}
		}

		private static bool isRunning(MonoBehaviour aBehaviour)
		{
			return !aBehaviour.pDestroyed && aBehaviour.pEnabled && aBehaviour.pGameObject.pActive && aBehaviour.pGameObject.inScene;
		}

		private static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> tBehaviours = new List<MonoBehaviour>();
			foreach(GameObject tObject in sceneObjects())
			{
				if(!tObject.pActive)
					continue;
				foreach(Component tComponent in tObject.pComponents)
				{
					if(tComponent is MonoBehaviour)
						tBehaviours.Add((MonoBehaviour)tComponent);
				}
			}
			return tBehaviours;
		}

		private static void callAll(string aMethodName)
		{
			foreach(MonoBehaviour tBehaviour in behaviours())
			{
				if(tBehaviour.pStarted && isRunning(tBehaviour))
					call(tBehaviour, aMethodName, null);
			}
		}

		private static MethodInfo findMethod(Type aType, string aName)
		{
			Dictionary<string, MethodInfo> tMethods;
			if(!pMethods.TryGetValue(aType, out tMethods))
			{
				tMethods = new Dictionary<string, MethodInfo>();
				pMethods[aType] = tMethods;
			}
			MethodInfo tMethod;
			if(tMethods.TryGetValue(aName, out tMethod))
				return tMethod;
			for(Type t = aType; t != null && tMethod == null; t = t.BaseType)
			{
				foreach(MethodInfo tCandidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(tCandidate.Name == aName && tCandidate.GetParameters().Length <= 1)
					{
						tMethod = tCandidate;
						break;
					}
				}
			}
			tMethods[aName] = tMethod;
			return tMethod;
		}

		/// <summary>
		/// Calls a message on a behaviour; an exception is logged and the frame goes on, as in the
		/// engine.
		/// </summary>
		internal static void call(MonoBehaviour aBehaviour, string aMethodName, object aValue)
		{
			MethodInfo tMethod = findMethod(aBehaviour.GetType(), aMethodName);
			if(tMethod == null)
				return;
			object[] tArguments = null;
			ParameterInfo[] tParameters = tMethod.GetParameters();
			if(tParameters.Length == 1)
				tArguments = new object[] { tParameters[0].ParameterType.IsInstanceOfType(aValue) ? aValue : null };
			try
			{
				object tResult = tMethod.Invoke(aBehaviour, tArguments);
				if(tResult is IEnumerator)
					startCoroutine(aBehaviour, (IEnumerator)tResult);
			}
			catch(TargetInvocationException e)
			{
				logException(e.InnerException);
			}
		}

		private static void logException(Exception aException)
		{
			string tTrace = aException.StackTrace ?? string.Empty;
			int tEnd = tTrace.IndexOf('\n');
			// Only the first line of the stack trace is kept, while Unity's console shows the
			// whole trace.
			Debug.LogError(aException.GetType().Name + ": " + aException.Message + "\n" + (tEnd >= 0 ? tTrace.Substring(0, tEnd) : tTrace).TrimEnd());
		}

		internal static Coroutine startCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			Coroutine tRoutine = new Coroutine();
			tRoutine.pOwner = aOwner;
			tRoutine.pRoutine = aRoutine;
			stepCoroutine(tRoutine);
			if(!tRoutine.pDone)
				pCoroutines.Add(tRoutine);
			return tRoutine;
		}

		private static void stepCoroutine(Coroutine aRoutine)
		{
			try
			{
				if(!aRoutine.pRoutine.MoveNext())
				{
					aRoutine.pDone = true;
					return;
				}
			}
			catch(Exception e)
			{
				aRoutine.pDone = true;
				logException(e);
				return;
			}
			object tYield = aRoutine.pRoutine.Current;
			aRoutine.pWakeFrame = Time.frameCount + 1;
			aRoutine.pWakeTime = 0;
			// Only a Coroutine or a WaitForSeconds makes the routine wait longer. Any other
			// yielded value, a WWW included, resumes it on the next frame, while Unity waits until
			// a WWW has finished downloading.
			aRoutine.pWaitFor = tYield as Coroutine;
			if(tYield is WaitForSeconds)
				aRoutine.pWakeTime = Time.pTime + ((WaitForSeconds)tYield).pSeconds - 1e-5;
		}

		private static void stepCoroutines()
		{
			foreach(Coroutine tRoutine in pCoroutines.ToArray())
			{
				GameObject tObject = tRoutine.pOwner.pGameObject;
				if(tRoutine.pOwner.pDestroyed || !tObject.pActive || !tObject.inScene)
					tRoutine.pDone = true;
				if(tRoutine.pDone || Time.frameCount < tRoutine.pWakeFrame || Time.pTime < tRoutine.pWakeTime)
					continue;
				if(tRoutine.pWaitFor != null && !tRoutine.pWaitFor.pDone)
					continue;
				stepCoroutine(tRoutine);
			}
			pCoroutines.RemoveAll(r => r.pDone);
		}

		internal static void scheduleDestroy(Object aObject, float aDelay)
		{
			pDestroys.Add(new KeyValuePair<Object, double>(aObject, Time.pTime + aDelay));
		}

		private static void destroyDue()
		{
			List<KeyValuePair<Object, double>> tDue = pDestroys.FindAll(d => d.Value <= Time.pTime + 1e-5);
			pDestroys.RemoveAll(d => d.Value <= Time.pTime + 1e-5);
			foreach(KeyValuePair<Object, double> tEntry in tDue)
				destroyNow(tEntry.Key);
		}

		private static void destroyNow(Object aObject)
		{
			if(aObject.pDestroyed)
				return;
			GameObject tObject = aObject as GameObject;
			Component tComponent = aObject as Component;
			if(tObject != null)
			{
				foreach(Transform tChild in tObject.transform.pChildren.ToArray())
					destroyNow(tChild.gameObject);
				foreach(Component tPart in tObject.pComponents.ToArray())
					destroyNow(tPart);
				if(tObject.transform.pParent != null)
					tObject.transform.pParent.pChildren.Remove(tObject.transform);
				removeRoot(tObject);
			}
			else if(tComponent != null)
			{
				// Only OnDestroy is called. Unity first calls OnDisable on an enabled behaviour of
				// an active object that is being destroyed.
				if(tComponent.pAwoken && tComponent is MonoBehaviour)
					call((MonoBehaviour)tComponent, "OnDestroy", null);
				// Destroying a Transform on its own only marks it destroyed and leaves it in the
				// component list. Unity refuses that call, logs an error and destroys nothing.
				if(!(tComponent is Transform))
					tComponent.pGameObject.pComponents.Remove(tComponent);
			}
			aObject.pDestroyed = true;
		}
	}
}
