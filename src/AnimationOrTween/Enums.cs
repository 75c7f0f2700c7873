/*
 * Enumerations for play direction, enable and disable conditions, and input triggers.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	
	public enum DisableCondition
	{
		/// <summary>
		/// Values mirror Direction's signs: -1 for reverse, 1 for forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	
	public enum Trigger
	{
		OnClick,
		OnHover, 
		OnPress, 
		OnHoverTrue, 
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
	}
}
