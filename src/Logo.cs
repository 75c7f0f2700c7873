/*
 * Start applies the inspector's range as the highlight panel's clip range.
 */
using UnityEngine;

public class Logo : MonoBehaviour {

	public UIPanel logoHighlightPanel;
	public Vector4 range;

	void Start () {
		logoHighlightPanel.clipRange = range;
	}

	void Update () {

	}
}
