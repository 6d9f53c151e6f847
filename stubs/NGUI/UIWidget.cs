// Stand-in for the NGUI UI library: widgets hold their values (size, colour, depth, anchor); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	public GameObject anchorTarget;

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		anchorTarget = go;
	}
}
