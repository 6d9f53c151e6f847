/*
 * Raises onClick with a MessageAction carrying the selected MessageType as an int and the MatchId;
 * nothing happens when no handler is attached.
 */
using UnityEngine;

public class MessageLabel : MonoBehaviour
{
	public MessageLabelEvent onClick;
	public GameObject PlayerParent;
	public Character player;
	public int MatchId;

	/// <summary>
	/// Values 0 to 5 travel as the integer Message field.
	/// </summary>
	public enum MessageType
	{
		thanks = 0,
		sorry = 1,
		wellPlayed = 2,
		fail = 3,
		greetings = 4,
		threat = 5
	}

	public MessageType Message;

	public void OnClick()
	{
		if(onClick != null){onClick(new PuppySharedData.MessageAction { Message = (int)Message, MatchId = MatchId });}
	}

	public delegate void MessageLabelEvent(PuppySharedData.MessageAction action);
}
