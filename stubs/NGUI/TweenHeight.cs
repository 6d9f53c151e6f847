// Stand-in for the NGUI UI library: changes height from `from` to `to`; the value is held, and set on a widget of the same object.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;
	public int value = 100;

	protected override void OnUpdate(float factor)
	{
		value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.height = value;
	}
}
