/*
 * On click, clones cashPrefab at this object's pose, parents it under parent, and sets the clone's
 * label scale to 32 by 32.
 */
using UnityEngine;

public class FloatingTextDriver : MonoBehaviour {

	public Transform parent;

	public GameObject cashPrefab;

	private Transform _t;

	private UILabel _lbl;

	public void OnClick() { 
		GameObject go = Instantiate(cashPrefab, transform.position, transform.rotation) as GameObject;

		_t = go.GetComponent<Transform>();

		_t.parent = parent;

		_lbl = go.GetComponent<UILabel>();

		_lbl.transform.localScale = new Vector3(32, 32, 1);
	}
}
