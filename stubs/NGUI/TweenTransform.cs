// Stand-in for the NGUI UI library: moves the transform from the `from` transform's place and scale to the `to` one's.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float factor)
	{
		if (from == null || to == null)
			return;
		transform.position = Vector3.Lerp(from.position, to.position, factor);
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, factor);
	}
}
