// Stand-in for the NGUI button message: on the click or hover that matches its trigger it sends
// functionName, with its own game object, to target; no receiver is no error.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if(trigger == Trigger.OnClick)
			send();
	}

	void OnHover(bool aIsOver)
	{
		if(aIsOver ? trigger == Trigger.OnMouseOver : trigger == Trigger.OnMouseOut)
			send();
	}

	private void send()
	{
		if(!enabled || string.IsNullOrEmpty(functionName))
			return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject);
	}
}
