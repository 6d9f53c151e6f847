// Stand-in for the NGUI UI library: a sprite widget holds its sprite name, fill and panel.
public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public UIPanel panel;
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
