// Stand-in for the NGUI UI library: a panel groups widgets; it holds nothing of its own.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
