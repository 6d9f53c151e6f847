// Stand-in for the NGUI UI library: widgets hold their values (size, colour, depth); nothing is drawn or anchored.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { }
}
