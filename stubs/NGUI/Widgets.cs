// Stand-in for the NGUI widgets the game's scripts use: labels, sprites and panels hold what a
// player would see; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

/// <summary>
/// Keeps a widget at a side of the screen; with no screen here it only holds its settings.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Top,
		Center
	}

	public Side side = Side.Center;
	public Vector2 relativeOffset = new Vector2(0, 0);
}
