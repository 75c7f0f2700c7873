using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the asset bundles a race needs from &lt;dataPath&gt;/&lt;folder&gt;/&lt;name&gt;.unity3d and hands
/// each finished download to Globals.data.stringToBundle under its name. A bundle that is still
/// loaded from an earlier race is not fetched again.
/// </summary>
public class BundleLoader
{
	private Globals pGlobals;
	private Dictionary<string, string> pQueue;
	private Dictionary<string, WWW> pDownloads;

	public BundleLoader()
	{
		pGlobals = Globals.getInstance();
		pQueue = new Dictionary<string, string>();
		pDownloads = new Dictionary<string, WWW>();
	}

	public void addDownload(string aFolder, string aName)
	{
		WWW tLoaded;
		// An unloaded bundle counts as null, so it is fetched again.
		if(pGlobals.data.stringToBundle.TryGetValue(aName, out tLoaded) && tLoaded.assetBundle != null)
		{
			return;
		}
		pQueue[aName] = Application.dataPath + "/" + aFolder + "/" + aName + ".unity3d";
	}

	public void startDownloads()
	{
		foreach(KeyValuePair<string, string> tDownload in pQueue)
		{
			pDownloads[tDownload.Key] = new WWW(tDownload.Value);
		}
		pQueue.Clear();
	}

	/// <summary>
	/// True once every download is done; a failed one throws.
	/// </summary>
	public bool update()
	{
		bool tDone = true;
		foreach(KeyValuePair<string, WWW> tDownload in pDownloads)
		{
			if(!tDownload.Value.isDone)
			{
				tDone = false;
				continue;
			}
			if(tDownload.Value.error != null)
			{
				throw new UnityException("Download of bundle " + tDownload.Key + " failed: " + tDownload.Value.error);
			}
			pGlobals.data.stringToBundle[tDownload.Key] = tDownload.Value;
		}
		return tDone;
	}

	/// <summary>
	/// The mean progress of the downloads, 0 to 1.
	/// </summary>
	public float getProgress()
	{
		float tProgress = 0;
		foreach(WWW tDownload in pDownloads.Values)
		{
			tProgress += tDownload.progress;
		}
		return tProgress / pDownloads.Count;
	}
}
