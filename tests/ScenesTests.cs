/*
 * Starts each of nine scenes with identical match settings, types two commands, and checks the
 * joined text output.
 */
using Xunit;

public class ScenesTests
{
	[Theory]
	[InlineData("Intro")]
	[InlineData("Menu")]
	[InlineData("CharacterSelector")]
	[InlineData("SearchingMatch")]
	[InlineData("Game")]
	[InlineData("Bonus")]
	[InlineData("EndOfMatch")]
	[InlineData("Anims")]
	[InlineData("Profile")]
	public void EachSceneLoadsThroughItsBuilderAndShows(string scene)
	{
		string output = Play.Start(scene, "Mode=Offline", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Vinnie", "TurnOrder=First", "Match_Result=Win") + Play.Type("wait 1", "show");
		// Both outputs are joined, so "Error" in either fails the scene, and "Main Camera" may
		// come from either.
		Assert.DoesNotContain("Error", output);
		Assert.Contains("Main Camera", output);
	}
}
