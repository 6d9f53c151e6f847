// Stand-in for the NGUI UI library: a sprite widget holds its sprite name, fill and panel.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public UIPanel panel;
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
