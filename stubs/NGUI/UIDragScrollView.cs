// Stand-in for the NGUI UI library: marks an item as draggable inside a scroll view; no behaviour.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
