// Stand-in for Puppycode, the game maker's utility library (a working replacement): sizes as percentages of the screen.
using UnityEngine;

namespace Puppycode.PuppyScreen
{
	public static class PuppyScreen
	{
		public static float Width(float percent)
		{
			return Screen.width * percent / 100f;
		}

		public static float Height(float percent)
		{
			return Screen.height * percent / 100f;
		}
	}
}
