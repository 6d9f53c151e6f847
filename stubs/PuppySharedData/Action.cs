// Stand-in for PuppySharedData, the data the game shares with its server (a plain replacement): one turn's attack.
using System.Collections.Generic;

namespace PuppySharedData
{
	public class Action
	{
		public IList<string> Animations { get; set; }
		public float DamagePrimary { get; set; }
		public float DamageSecondary { get; set; }
		public float DamageSpecial { get; set; }
	}
}
