/*
 * On click, takes the URL from label if set and opens it in the same browser window via page
 * JavaScript.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour 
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
		Application.ExternalEval("window.open('"+ EscapeJs(myURL) + "','_self')"); 
		Debug.Log("Opening URL: "+myURL);
	}

	private static string EscapeJs(string value)
	{
		// Backslashes are escaped first so the ones added for quotes and line breaks are not
		// doubled.
		if (value == null) return "";
		return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	}
}
