// Stand-in for the NGUI UI library: a sprite flip-book; only held by the scenes, nothing is animated.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
}
