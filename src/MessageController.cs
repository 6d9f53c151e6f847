/*
 * Subscribes to every MessageLabel's onClick. Each clicked message is forwarded with its match id
 * to the AddMessageAction script, through a ScriptManager added in Start, and both results and
 * errors are discarded.
 */
using UnityEngine;
using PuppyBackend;
using PuppyBackend.Util;
using PuppySharedData;


public class MessageController : MonoBehaviour {

	private ScriptManager _scriptManager;

	public MessageLabel[] Messages;
	int MatchId;

	void Start () {
		_scriptManager = gameObject.AddComponent<ScriptManager>();

		foreach (MessageLabel m in Messages)
		{
			m.onClick += OnClick;
		}
	}

	void Destroy()
	{
		foreach(MessageLabel m in Messages)
		{
			m.onClick -= OnClick;
		}
	}

	public void OnClick(PuppySharedData.MessageAction action)
	{

		MatchId = action.MatchId;
		// Sent as a single script argument: an array holding the action and the match id.
		object[] messageAndMatchId= { action, MatchId };

		_scriptManager.RunScript("AddMessageAction", new object[] { messageAndMatchId },
		                        (result) => {},
		                        (error) => {});
	}
}
