/*
 * A singleton, created on first use, that holds shared text tables, race Data, the medal manager,
 * the asset bundle and references to active scene scripts. The private constructor forces every
 * access through getInstance, so scripts that cache the instance share the same fields.
 */
using System.Collections.Generic;
using UnityEngine;


public class Globals
{
	private Globals()
	{
		globalsText = new Dictionary<string, DicEntry>();
		sharedText = new Dictionary<string, DicEntry>();
		
		data = new Data();
		data.stringToBundle = new Dictionary<string,WWW>();
		medalManager = new MedalsManager();
	}
	
	private static Globals pGlobals = null;

	public static Globals getInstance()
	{
		if(pGlobals == null)
		{
			// The first call builds the instance, and later calls return the same object.
			pGlobals = new Globals();
		}
		return pGlobals;
	}
	
	public Dictionary<string, DicEntry> globalsText;
	public Dictionary<string, DicEntry> sharedText;
	public Data data;
	public bool pause;
	public bool debug;
	public bool cheats;
	
	public bool firstRun = true;
	
	public int cheatNewChallengeOffset;
	
	public MenuScript menuScript;
	/// <summary>
	/// Other scripts dereference this through trackManager, so it must be assigned before they run.
	/// </summary>
	public TrackScript trackScript;
	public InputManager inputManager;
	public MedalsManager medalManager;
	
	public AssetBundle sharedAssetBundle;

	public PhysicMaterial trackPhysicMaterial;
}
