// Stand-in for the NGUI tweens the game's scripts use. A tween plays when it is enabled, in real
// time as the UI does (a paused game's menus still move), and when done it turns itself off and
// sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public Method method = Method.Linear;
	public float duration = 1;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float pStartTime;

	void OnEnable()
	{
		pStartTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float tFactor = duration > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - pStartTime) / duration) : 1;
		float tValue = tFactor;
		if(method == Method.EaseIn)
			tValue = tFactor * tFactor;
		else if(method == Method.EaseOut)
			tValue = 1 - (1 - tFactor) * (1 - tFactor);
		else if(method == Method.EaseInOut)
			tValue = tFactor < 0.5f ? 2 * tFactor * tFactor : 1 - 2 * (1 - tFactor) * (1 - tFactor);
		onUpdate(tValue);
		if(tFactor < 1)
			return;
		enabled = false;
		if(eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this);
	}

	protected abstract void onUpdate(float aFactor);
}

/// <summary>
/// Both ends default to scale one, so a widget tweened from zero grows to its normal size.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void onUpdate(float aFactor)
	{
		transform.localScale = from + (to - from) * aFactor;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void onUpdate(float aFactor)
	{
		UIWidget tWidget = GetComponent<UIWidget>();
		if(tWidget != null)
			tWidget.color = Color.Lerp(from, to, aFactor);
	}
}
