// Stand-in for the NGUI UI library: a grid keeps its children and lays them out in a row or a column.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void AddChild(Transform trans)
	{
		if (trans == null)
			return;
		trans.parent = transform;
		Reposition();
	}

	// The children in order, leaving out inactive ones (as NGUI's hideInactive does).
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	// Horizontal: one row, left to right; Vertical: one column, top to bottom.
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		bool horizontal = arrangement == Arrangement.Horizontal;
		for (int i = 0; i < children.Count; i++)
		{
			int column = horizontal ? i : 0, row = horizontal ? 0 : i;
			float z = children[i].localPosition.z;
			children[i].localPosition = new Vector3(cellWidth * column, -cellHeight * row, z);
		}
	}
}
