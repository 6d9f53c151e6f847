// Stand-in for PuppySharedData, the data the game shares with its server (a plain replacement): a quick message
// sent in a match (Message is the number of the game's MessageLabel.MessageType).
namespace PuppySharedData
{
	public class MessageAction
	{
		public int Message { get; set; }
		public int MatchId { get; set; }
	}
}
