// Stand-in for the NGUI plug-in: widgets, buttons and anchors hold their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Disabled
	}

	public Color defaultColor = Color.white;
	public State state;
}

public class UIButton : UIButtonColor
{
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class UIPanel : MonoBehaviour
{
	// Rebuilds the panel's draw calls in NGUI; with no renderer there is nothing to rebuild.
	public void Refresh()
	{
	}
}
