// Stand-in for the NGUI UI library: fades alpha from `from` to `to`; the value is held, and set on a widget of the same object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value = 1f;

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, value);
	}
}
