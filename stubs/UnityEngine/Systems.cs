// Stand-in for the game engine's services (UnityEngine): time, input, application, settings,
// logging, resources, PlayerPrefs, audio, rendering parts and downloads. Nothing is heard or drawn:
// a clip is a named placeholder and a renderer only holds its material and bounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double pTime;
		internal static double pTimeSinceLevelLoad;
		internal static double pRealTime;

		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float time { get { return (float)pTime; } }
		public static float timeSinceLevelLoad { get { return (float)pTimeSinceLevelLoad; } }
		public static float realtimeSinceStartup { get { return (float)pRealTime; } }

		internal static void advance(float aFrameTime)
		{
			frameCount++;
			deltaTime = aFrameTime * timeScale;
			pTime += deltaTime;
			pTimeSinceLevelLoad += deltaTime;
			pRealTime += aFrameTime;
		}

		internal static void reset()
		{
			pTime = 0;
			pTimeSinceLevelLoad = 0;
			pRealTime = 0;
			frameCount = 0;
			deltaTime = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}

	public static class Input
	{
		internal static HashSet<string> pHeld = new HashSet<string>();
		internal static HashSet<string> pDown = new HashSet<string>();
		internal static HashSet<string> pUp = new HashSet<string>();
		internal static string pInputString = string.Empty;

		private static string keyName(KeyCode aKey) { return aKey.ToString().ToLowerInvariant(); }

		public static bool GetKey(string aName) { return pHeld.Contains(aName); }
		public static bool GetKey(KeyCode aKey) { return GetKey(keyName(aKey)); }
		public static bool GetKeyDown(string aName) { return pDown.Contains(aName); }
		public static bool GetKeyDown(KeyCode aKey) { return GetKeyDown(keyName(aKey)); }
		public static bool GetKeyUp(string aName) { return pUp.Contains(aName); }
		public static bool GetKeyUp(KeyCode aKey) { return GetKeyUp(keyName(aKey)); }
		public static bool anyKey { get { return pHeld.Count > 0; } }
		public static string inputString { get { return pInputString; } }

		internal static void endFrame()
		{
			pDown.Clear();
			pUp.Clear();
			pInputString = string.Empty;
		}
	}

	public static class Application
	{
		public static string dataPath { get { return Host.dataPath; } }

		/// <summary>
		/// Carried out at the end of the frame.
		/// </summary>
		public static void LoadLevel(string aName) { Host.requestLevel(aName); }

		/// <summary>
		/// Hands the script to the host, the page that would run it.
		/// </summary>
		public static void ExternalEval(string aScript) { Host.output("ExternalEval: " + aScript); }
	}

	public static class Screen
	{
		public static bool fullScreen;
	}

	public static class QualitySettings
	{
		internal static int pLevel;

		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		public static void SetQualityLevel(int aIndex, bool aApplyExpensiveChanges) { pLevel = aIndex; }
	}

	public enum FogMode
	{
		Linear = 1
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static float fogDensity;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Debug
	{
		public static void Log(object aMessage) { Host.output(aMessage == null ? "Null" : aMessage.ToString()); }
		public static void LogWarning(object aMessage) { Host.output("Warning: " + aMessage); }
		public static void LogError(object aMessage) { Host.output("Error: " + aMessage); }
	}

	public class UnityException : Exception
	{
		public UnityException(string aMessage) : base(aMessage)
		{
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> pCache = new Dictionary<string, Object>();

		/// <summary>
		/// The file of that path, extension left out, under the host's resources folder: a file
		/// under Audio/ is an AudioClip, any other a TextAsset; no file gives null.
		/// </summary>
		public static Object Load(string aPath)
		{
			Object tAsset;
			if(pCache.TryGetValue(aPath, out tAsset))
				return tAsset;
			string tFolder = Path.Combine(Host.resourcesFolder, Path.GetDirectoryName(aPath) ?? string.Empty);
			string tName = Path.GetFileName(aPath);
			if(!Directory.Exists(tFolder))
				return null;
			foreach(string tFile in Directory.GetFiles(tFolder))
			{
				if(Path.GetFileNameWithoutExtension(tFile) != tName)
					continue;
				if(aPath.StartsWith("Audio/"))
					tAsset = new AudioClip();
				else
					tAsset = new TextAsset(File.ReadAllText(tFile));
				tAsset.name = tName;
				pCache[aPath] = tAsset;
				return tAsset;
			}
			return null;
		}
	}

	/// <summary>
	/// Kept in memory, and in the file the host names so that it lasts from run to run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> pValues = new Dictionary<string, object>();
		private static string pFile;

		public static void useFile(string aFile)
		{
			pFile = aFile;
			pValues.Clear();
			if(aFile == null || !File.Exists(aFile))
				return;
			foreach(string tLine in File.ReadAllLines(aFile))
			{
				string[] tParts = tLine.Split('\t');
				if(tParts.Length != 3)
					continue;
				string tValue = tParts[2].Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\");
				if(tParts[1] == "int")
					pValues[tParts[0]] = int.Parse(tValue, CultureInfo.InvariantCulture);
				else if(tParts[1] == "float")
					pValues[tParts[0]] = float.Parse(tValue, CultureInfo.InvariantCulture);
				else
					pValues[tParts[0]] = tValue;
			}
		}

		private static void save()
		{
			if(pFile == null)
				return;
			List<string> tLines = new List<string>();
			foreach(KeyValuePair<string, object> tPair in pValues)
			{
				string tType = tPair.Value is int ? "int" : (tPair.Value is float ? "float" : "string");
				string tValue = Convert.ToString(tPair.Value, CultureInfo.InvariantCulture);
				tLines.Add(tPair.Key + "\t" + tType + "\t" + tValue.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"));
			}
			File.WriteAllLines(pFile, tLines);
		}

		private static void set(string aKey, object aValue)
		{
			pValues[aKey] = aValue;
			save();
		}

		private static T get<T>(string aKey, T aDefault)
		{
			object tValue;
			return pValues.TryGetValue(aKey, out tValue) && tValue is T ? (T)tValue : aDefault;
		}

		public static void SetInt(string aKey, int aValue) { set(aKey, aValue); }
		public static void SetFloat(string aKey, float aValue) { set(aKey, aValue); }
		public static void SetString(string aKey, string aValue) { set(aKey, aValue); }
		public static int GetInt(string aKey) { return get(aKey, 0); }
		public static float GetFloat(string aKey) { return get(aKey, 0f); }
		public static string GetString(string aKey, string aDefault) { return get(aKey, aDefault); }
		public static string GetString(string aKey) { return get(aKey, string.Empty); }
		public static bool HasKey(string aKey) { return pValues.ContainsKey(aKey); }

		public static void DeleteAll()
		{
			pValues.Clear();
			save();
		}
	}

	public class TextAsset : Object
	{
		private string pText;

		public TextAsset(string aText)
		{
			pText = aText;
		}

		public string text { get { return pText; } }
	}

	/// <summary>
	/// A named placeholder: nothing is heard.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get { return 0; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play() { }
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		internal Dictionary<string, Texture> pTextures = new Dictionary<string, Texture>();

		public void SetTexture(string aName, Texture aTexture) { pTextures[aName] = aTexture; }
	}

	public class Renderer : Behaviour
	{
		private Material pMaterial;

		public Material material
		{
			get
			{
				if(pMaterial == null)
					pMaterial = new Material();
				return pMaterial;
			}
		}

		/// <summary>
		/// The box of the object's scale around its position, turned with it.
		/// </summary>
		public Bounds bounds { get { return Physics.boundsOf(transform); } }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	/// <summary>
	/// A render target: nothing is drawn into it.
	/// </summary>
	public class Cubemap : Texture
	{
		public Cubemap(int aSize, TextureFormat aFormat, bool aMipmap)
		{
		}
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		/// <summary>
		/// The renderer's part: nothing is drawn here.
		/// </summary>
		public bool RenderToCubemap(Cubemap aCubemap) { return true; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;

		public void Play() { }
	}

	public class AssetBundle : Object
	{
		private Object pMainAsset;
		private Dictionary<string, Object> pAssets = new Dictionary<string, Object>();

		/// <summary>
		/// The host makes a bundle of assets that it built with Host.buildAsset.
		/// </summary>
		public AssetBundle(Object aMainAsset, params Object[] aAssets)
		{
			pMainAsset = aMainAsset;
			foreach(Object tAsset in aAssets)
				pAssets[tAsset.name] = tAsset;
		}

		public Object mainAsset { get { return pMainAsset; } }

		public Object Load(string aName)
		{
			Object tAsset;
			return pAssets.TryGetValue(aName, out tAsset) ? tAsset : null;
		}

		/// <summary>
		/// The bundle counts as destroyed afterwards.
		/// </summary>
		public void Unload(bool aUnloadAllLoadedObjects)
		{
			pAssets.Clear();
			pMainAsset = null;
			pDestroyed = true;
		}
	}

	/// <summary>
	/// A download from the host: it takes a few frames, and its content is what the host serves
	/// for its url.
	/// </summary>
	public class WWW
	{
		private const int DOWNLOAD_FRAMES = 10;

		private string pUrl;
		private int pFrames;
		private AssetBundle pBundle;
		private string pError;

		public WWW(string aUrl)
		{
			pUrl = aUrl;
			Host.pDownloads.Add(this);
		}

		public float progress { get { return (float)pFrames / DOWNLOAD_FRAMES; } }
		public bool isDone { get { return pFrames >= DOWNLOAD_FRAMES; } }
		public string error { get { return pError; } }
		public AssetBundle assetBundle { get { return pBundle; } }

		internal void tick()
		{
			pFrames++;
			if(!isDone)
				return;
			Host.pDownloads.Remove(this);
			pBundle = Host.bundleSource == null ? null : Host.bundleSource(pUrl);
			if(pBundle == null)
				pError = "404 Not Found: " + pUrl;
		}
	}
}
