// Stand-in for the NGUI UI library: a button; clicks come from the host as OnClick messages.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
