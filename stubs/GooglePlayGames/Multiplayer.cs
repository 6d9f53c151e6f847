// Stand-in for Google Play Games (sign-in and game services): real-time multiplayer's types (participants, the
// listener a game implements, the client it calls).
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// Unlike the plugin's Participant, this one carries no status, player or room-connection flag,
	/// only an id and a name.
	/// </summary>
	public class Participant : IComparable<Participant>
	{
		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}

		public string ParticipantId { get; private set; }
		public string DisplayName { get; private set; }

		public int CompareTo(Participant other)
		{
			return string.CompareOrdinal(ParticipantId, other.ParticipantId);
		}

		public override string ToString()
		{
			return ParticipantId + " (" + DisplayName + ")";
		}
	}

	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnParticipantLeft(Participant participant);
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public interface IRealTimeMultiplayerClient
	{
		void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
		void SendMessageToAll(bool reliable, byte[] data);
		List<Participant> GetConnectedParticipants();
		Participant GetSelf();
		bool IsRoomConnected();
		void LeaveRoom();
	}
}
