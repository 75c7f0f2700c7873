/*
 * Like OpenURL, but the URL taken from label or myURL opens in a new browser window.
 */
using UnityEngine;

public class OpenURLNew : MonoBehaviour 
{
	public string myURL;
	public UILabel label;
	
	// Use this for initialization
	void Start () 
	{
		if(label != null)
		{
			myURL = label.text;
		}
	}
	
	void OnClick()
	{	
		if(label != null)
		{
			myURL = label.text;
		}
		Application.ExternalEval("window.open('"+ EscapeJs(myURL) + "','_blank')"); 
		Debug.Log("Opening URL in new indow: "+myURL);
	}

	private static string EscapeJs(string value)
	{
		// Escaping keeps the URL inside the single-quoted script string, and null becomes empty.
		if (value == null) return "";
		return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	}
}
