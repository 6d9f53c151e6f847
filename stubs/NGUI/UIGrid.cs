// Stand-in for the NGUI UI library: a grid keeps its children and lays them out in rows and columns.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	public void AddChild(Transform trans)
	{
		if (trans == null)
			return;
		trans.parent = transform;
		Reposition();
	}

	// The children in order, leaving out inactive ones when hideInactive is set (as NGUI does).
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	// Horizontal: left to right, maxPerLine to a row, rows going down; Vertical: top to bottom, maxPerLine to a column.
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			int column = arrangement == Arrangement.Horizontal ? along : across;
			int row = arrangement == Arrangement.Horizontal ? across : along;
			float z = children[i].localPosition.z;
			children[i].localPosition = new Vector3(cellWidth * column, -cellHeight * row, z);
		}
	}
}
