// Stand-in for the NGUI UI library: a widget showing a Unity Sprite; it holds the sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	// The stand-in's sprites carry no pixel size, so the widget keeps the size it has.
	public void MakePixelPerfect()
	{
	}
}
