// Stand-in for the NGUI widgets the game's screens use: plain components holding their values, nothing drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Font trueTypeFont;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UISprite : MonoBehaviour
{
	public int width;
	public string spriteName = "";
}

public class UI2DSprite : MonoBehaviour
{
	public Sprite sprite2D;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UICamera : MonoBehaviour
{
	// The widget under the pointer; the host sets it.
	public static GameObject hoveredObject;
}
