// The host's part: builds scene objects and prefabs from table lines, as the engine's editor
// would have saved them. A line is a path, then its settings:
//   off, on               the object starts inactive, or active under an inactive parent
//   prefab                the object (and the lines below its path) is an asset, not in the scene
//   TypeName              adds that component (BoxCollider, UISprite, MenuScript...)
//   label:Key             a UILabel with a UILocalize of that key (no key: the code sets it)
//   text:Some_text        a UILabel with that text ('_' is a space)
//   sprite:Name           a UISprite showing that sprite
//   button:Object.Method  a BoxCollider and a UIButtonMessage sending Method to Object on a click
//   over:Object.Method, out:Object.Method   the same, on hovering and on leaving
//   tag:Name, pos:x,y,z, rot:x,y,z, scale:x,y,z
//   field=value           sets that field or property of the last component added that has it
// A '~' in a name is a space. A child of an inactive object starts inactive.
// The public object fields of the scripts left unset are wired by name: the object named as the
// field (first letter up, or with "Label" left out), looked up in the script's own subtree
// first; or, for a field of a ...Script class, the only object of that tree that has one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class SceneBuilder
{
	private Dictionary<string, GameObject> pPaths = new Dictionary<string, GameObject>();
	private List<GameObject> pObjects = new List<GameObject>();
	private List<KeyValuePair<GameObject, string>> pSettings = new List<KeyValuePair<GameObject, string>>();
	private HashSet<GameObject> pAssets = new HashSet<GameObject>();

	public static void build(IEnumerable<string> aLines)
	{
		SceneBuilder tBuilder = new SceneBuilder();
		foreach(string tLine in aLines)
			tBuilder.add(tLine);
		tBuilder.finish();
	}

	/// <summary>
	/// Builds asset objects from the lines and returns them by path.
	/// </summary>
	public static Dictionary<string, GameObject> buildAssets(IEnumerable<string> aLines)
	{
		SceneBuilder tBuilder = new SceneBuilder();
		foreach(string tLine in aLines)
			tBuilder.add(tLine + " prefab");
		tBuilder.finish();
		return tBuilder.pPaths;
	}

	private void add(string aLine)
	{
		string[] tTokens = aLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if(tTokens.Length == 0)
			return;
		string tPath = tTokens[0];
		int tSlash = tPath.LastIndexOf('/');
		GameObject tParent = tSlash < 0 ? null : pPaths[tPath.Substring(0, tSlash)];
		bool tAsset = Array.IndexOf(tTokens, "prefab") >= 0 || pAssets.Contains(tParent);
		string tName = tPath.Substring(tSlash + 1).Replace('~', ' ');
		GameObject tObject = tAsset ? Host.buildAsset(() => new GameObject(tName)) : new GameObject(tName);
		if(tAsset)
			pAssets.Add(tObject);
		// A prefab's path only names it; it is not put into the scene.
		if(tParent != null && tAsset == pAssets.Contains(tParent))
		{
			tObject.transform.parent = tParent.transform;
			tObject.active = tParent.active;
		}
		pPaths[tPath] = tObject;
		pObjects.Add(tObject);
		for(int i = 1; i < tTokens.Length; i++)
			addSetting(tObject, tTokens[i]);
	}

	private void addSetting(GameObject aObject, string aToken)
	{
		int tColon = aToken.IndexOf(':');
		string tKind = tColon < 0 ? aToken : aToken.Substring(0, tColon);
		string tValue = tColon < 0 ? null : aToken.Substring(tColon + 1);
		if(aToken.IndexOf('=') > 0)
			pSettings.Add(new KeyValuePair<GameObject, string>(aObject, aToken));
		else if(aToken == "off" || aToken == "on")
			aObject.active = aToken == "on";
		else if(aToken == "prefab")
			return;
		else if(tKind == "label")
		{
			aObject.AddComponent<UILabel>();
			aObject.AddComponent<UILocalize>().key = tValue == string.Empty ? null : tValue;
		}
		else if(tKind == "text")
			aObject.AddComponent<UILabel>().text = tValue.Replace('_', ' ');
		else if(tKind == "sprite")
			aObject.AddComponent<UISprite>().spriteName = tValue;
		else if(tKind == "button" || tKind == "over" || tKind == "out")
		{
			if(aObject.GetComponent<BoxCollider>() == null)
				aObject.AddComponent<BoxCollider>();
			UIButtonMessage tMessage = aObject.AddComponent<UIButtonMessage>();
			tMessage.trigger = tKind == "button" ? UIButtonMessage.Trigger.OnClick : (tKind == "over" ? UIButtonMessage.Trigger.OnMouseOver : UIButtonMessage.Trigger.OnMouseOut);
			pSettings.Add(new KeyValuePair<GameObject, string>(aObject, "#" + tValue));
		}
		else if(tKind == "tag")
			aObject.tag = tValue;
		else if(tKind == "pos")
			aObject.transform.localPosition = (Vector3)parse(typeof(Vector3), tValue);
		else if(tKind == "rot")
			aObject.transform.localRotation = Quaternion.Euler((Vector3)parse(typeof(Vector3), tValue));
		else if(tKind == "scale")
			aObject.transform.localScale = (Vector3)parse(typeof(Vector3), tValue);
		else
			aObject.AddComponent(componentType(aToken));
	}

	private static Type componentType(string aName)
	{
		Type tType = typeof(MenuScript).Assembly.GetType(aName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + aName);
		if(tType == null)
			throw new ArgumentException("Unknown component " + aName);
		return tType;
	}

	private void finish()
	{
		foreach(KeyValuePair<GameObject, string> tSetting in pSettings)
		{
			if(tSetting.Value.StartsWith("#"))
			{
				// The last button message added for this target and method.
				string[] tParts = tSetting.Value.Substring(1).Split('.');
				foreach(UIButtonMessage tMessage in tSetting.Key.GetComponents<UIButtonMessage>())
				{
					if(tMessage.functionName == null)
					{
						tMessage.target = find(tParts[0], tSetting.Key);
						tMessage.functionName = tParts[1];
						break;
					}
				}
				continue;
			}
			int tEquals = tSetting.Value.IndexOf('=');
			setMember(tSetting.Key, tSetting.Value.Substring(0, tEquals), tSetting.Value.Substring(tEquals + 1));
		}
		foreach(GameObject tObject in pObjects)
		{
			foreach(MonoBehaviour tScript in tObject.GetComponents<MonoBehaviour>())
				wire(tScript);
		}
	}

	private void setMember(GameObject aObject, string aName, string aValue)
	{
		Component[] tComponents = aObject.GetComponents<Component>();
		Array.Reverse(tComponents);
		foreach(Component tComponent in tComponents)
		{
			FieldInfo tField = tComponent.GetType().GetField(aName, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo tProperty = tComponent.GetType().GetProperty(aName, BindingFlags.Instance | BindingFlags.Public);
			if(tField != null)
			{
				tField.SetValue(tComponent, value(tField.FieldType, aValue, aObject));
				return;
			}
			if(tProperty != null && tProperty.CanWrite)
			{
				tProperty.SetValue(tComponent, value(tProperty.PropertyType, aValue, aObject));
				return;
			}
		}
		throw new ArgumentException(aObject.name + " has no member " + aName);
	}

	private object value(Type aType, string aValue, GameObject aContext)
	{
		if(aType == typeof(GameObject))
			return find(aValue, aContext);
		if(aType == typeof(Transform))
			return find(aValue, aContext).transform;
		if(typeof(Component).IsAssignableFrom(aType))
			return find(aValue, aContext).GetComponent(aType);
		if(aType == typeof(TextAsset))
			return Resources.Load(aValue);
		if(aType == typeof(PhysicMaterial))
		{
			PhysicMaterial tMaterial = new PhysicMaterial();
			tMaterial.name = aValue;
			return tMaterial;
		}
		return parse(aType, aValue);
	}

	private static object parse(Type aType, string aValue)
	{
		if(aType == typeof(string))
			return aValue.Replace('_', ' ');
		if(aType.IsEnum)
			return Enum.Parse(aType, aValue);
		if(aType.IsArray)
		{
			string[] tItems = aValue.Split(';');
			Array tArray = Array.CreateInstance(aType.GetElementType(), tItems.Length);
			for(int i = 0; i < tItems.Length; i++)
				tArray.SetValue(parse(aType.GetElementType(), tItems[i]), i);
			return tArray;
		}
		if(aType != typeof(Vector2) && aType != typeof(Vector3) && aType != typeof(Vector4) && aType != typeof(Color))
			return Convert.ChangeType(aValue, aType, CultureInfo.InvariantCulture);
		float[] f = Array.ConvertAll(aValue.Split(','), p => float.Parse(p, CultureInfo.InvariantCulture));
		if(aType == typeof(Vector2))
			return new Vector2(f[0], f[1]);
		if(aType == typeof(Vector3))
			return new Vector3(f[0], f[1], f[2]);
		if(aType == typeof(Vector4))
			return new Vector4(f[0], f[1], f[2], f[3]);
		return new Color(f[0], f[1], f[2], f[3]);
	}

	/// <summary>
	/// An object by path, or by name: in aContext's subtree first, then anywhere in this build.
	/// </summary>
	private GameObject find(string aName, GameObject aContext)
	{
		GameObject tObject;
		if(pPaths.TryGetValue(aName, out tObject))
			return tObject;
		tObject = findIn(aContext, aName, null);
		if(tObject != null)
			return tObject;
		foreach(GameObject tCandidate in pObjects)
		{
			if(tCandidate.name == aName)
				return tCandidate;
		}
		throw new ArgumentException("No object named " + aName);
	}

	private static GameObject findIn(GameObject aRoot, string aName, Type aComponent)
	{
		if(aRoot.name == aName && (aComponent == null || aRoot.GetComponent(aComponent) != null))
			return aRoot;
		foreach(Transform tChild in aRoot.transform)
		{
			GameObject tFound = findIn(tChild.gameObject, aName, aComponent);
			if(tFound != null)
				return tFound;
		}
		return null;
	}

	private void wire(MonoBehaviour aScript)
	{
		if(aScript.GetType().Assembly != typeof(MenuScript).Assembly)
			return;
		Transform tRoot = aScript.transform;
		while(tRoot.parent != null)
			tRoot = tRoot.parent;
		foreach(FieldInfo tField in aScript.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type tType = tField.FieldType;
			if(!typeof(GameObject).IsAssignableFrom(tType) && !typeof(Component).IsAssignableFrom(tType))
				continue;
			if(tField.GetValue(aScript) as UnityEngine.Object != null)
				continue;
			Type tComponent = tType == typeof(GameObject) ? null : tType;
			string tName = char.ToUpperInvariant(tField.Name[0]) + tField.Name.Substring(1);
			GameObject tObject = null;
			foreach(string tCandidate in new string[] { tName, tName.Replace("Label", string.Empty) })
			{
				tObject = tObject ?? findIn(aScript.gameObject, tCandidate, tComponent) ?? findIn(tRoot.gameObject, tCandidate, tComponent);
				foreach(GameObject tOther in pObjects)
				{
					if(tObject == null && tOther.name == tCandidate && (tComponent == null || tOther.GetComponent(tComponent) != null))
						tObject = tOther;
				}
			}
			if(tObject == null && tComponent != null && tComponent.Name.EndsWith("Script"))
			{
				List<GameObject> tHolders = new List<GameObject>();
				foreach(GameObject tOther in pObjects)
				{
					if(tOther.GetComponent(tComponent) != null && isIn(tOther, tRoot))
						tHolders.Add(tOther);
				}
				if(tHolders.Count == 1)
					tObject = tHolders[0];
			}
			if(tObject != null)
				tField.SetValue(aScript, tComponent == null ? (object)tObject : tObject.GetComponent(tComponent));
		}
	}

	private static bool isIn(GameObject aObject, Transform aRoot)
	{
		for(Transform t = aObject.transform; t != null; t = t.parent)
		{
			if(t == aRoot)
				return true;
		}
		return false;
	}
}
