// Stand-in for Google Play Games (sign-in and game services): real-time multiplayer between two game processes
// on this machine over TCP. The room's address is env PLAY_GAMES_ROOM (an IP address, with or without a port;
// default 127.0.0.1:47650); nothing else is ever contacted. CreateQuickGame connects to that address; if nobody
// listens there it listens and waits for the other player. The one who listened is participant "p1", the one who
// connected "p2" (both see [p1, p2]). Frames: 4-byte big-endian length, a kind byte, the payload. Every callback
// is queued from the socket threads and runs on the frame loop. A peer that calls LeaveRoom is reported with
// OnParticipantLeft; a connection lost without that, with OnPeersDisconnected. Pausing the app drops its room
// (the service disconnects a player whose app goes to the background): the other side sees the connection lost.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class LoopbackRealTimeClient : IRealTimeMultiplayerClient
	{
		public const int DefaultPort = 47650;
		const int ConnectTimeoutMs = 2000;
		const int HandshakeTimeoutMs = 5000;
		const int MaxFrame = 1 << 20;
		const byte KindData = 0, KindLeave = 1, KindHello = 2;
		const string HelloMagic = "RFROOM1\n";

		class Room
		{
			public readonly object gate = new object();
			public readonly object writeGate = new object();
			public RealTimeMultiplayerListener listener;
			public string selfName;
			public volatile bool left;
			public volatile bool connected;
			public volatile bool peerGone;
			public TcpClient client;
			public TcpListener tcpListener;
			public Participant self;
			public Participant peer;
		}

		Room room;

		// The pause drops the room (after the game's own OnApplicationPause).
		public LoopbackRealTimeClient()
		{
			Engine.Broadcasted += (method, args) =>
			{
				if (method == "OnApplicationPause" && args.Length == 1 && true.Equals(args[0]))
					Drop();
			};
		}

		// The room's address: env PLAY_GAMES_ROOM, an IP address with or without a port (47650), default 127.0.0.1:47650.
		public static IPEndPoint RoomAddress
		{
			get
			{
				string text = Environment.GetEnvironmentVariable("PLAY_GAMES_ROOM");
				IPEndPoint address;
				if (!IPEndPoint.TryParse(string.IsNullOrWhiteSpace(text) ? "127.0.0.1" : text.Trim(), out address))
					throw new FormatException("PLAY_GAMES_ROOM is not an IP address (with or without a port): " + text);
				if (address.Port == 0)
					address.Port = DefaultPort;
				return address;
			}
		}

		// True from CreateQuickGame until LeaveRoom or the other player's departure: waiting for the other player or playing.
		public bool IsInRoom
		{
			get { return room != null && !room.left && !room.peerGone; }
		}

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			if (room != null && !room.left)
				Close(room, true);
			Room r = new Room();
			r.listener = listener;
			r.selfName = PlayerPrefs.GetString("username", "Player");
			room = r;
			IPEndPoint address = RoomAddress;
			Debug.Log("Play Games: looking for an opponent at " + address);
			PostToRoom(r, () => r.listener.OnRoomSetupProgress(20f));
			Thread thread = new Thread(() => Run(r, address));
			thread.IsBackground = true;
			thread.Name = "Play Games room";
			thread.Start();
		}

		public void SendMessageToAll(bool reliable, byte[] data)
		{
			Room r = room;
			if (r == null || r.left || !r.connected || r.peerGone || data == null)
				return;
			try
			{
				WriteFrame(r, KindData, data);
			}
			catch (Exception)
			{
				// The reading side notices the lost connection and reports it.
			}
		}

		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> list = new List<Participant>();
			Room r = room;
			if (r == null || r.left || r.self == null)
				return list;
			list.Add(r.self);
			if (r.connected && !r.peerGone)
				list.Add(r.peer);
			list.Sort();
			return list;
		}

		public Participant GetSelf()
		{
			Room r = room;
			return r != null && !r.left ? r.self : null;
		}

		public bool IsRoomConnected()
		{
			Room r = room;
			return r != null && !r.left && r.connected && !r.peerGone;
		}

		public void LeaveRoom()
		{
			Room r = room;
			if (r == null || r.left)
				return;
			room = null;
			Close(r, true);
			Debug.Log("Play Games: left the room");
			Engine.Post(() => r.listener.OnLeftRoom());
		}

		// The app paused: the room is gone without a word to the peer, and no callback comes to this side.
		internal void Drop()
		{
			Room r = room;
			if (r == null || r.left)
				return;
			room = null;
			Close(r, false);
			Debug.Log("Play Games: the app paused, the room connection is lost");
		}

		static void Close(Room r, bool tellPeer)
		{
			lock (r.gate)
			{
				r.left = true;
				if (tellPeer && r.connected && !r.peerGone)
				{
					try
					{
						WriteFrame(r, KindLeave, new byte[0]);
					}
					catch (Exception)
					{
					}
				}
				if (r.client != null)
					r.client.Close();
				if (r.tcpListener != null)
					r.tcpListener.Stop();
			}
		}

		// Callbacks of a room that has been left are dropped.
		static void PostToRoom(Room r, Action action)
		{
			Engine.Post(() =>
			{
				if (!r.left)
					action();
			});
		}

		static void Run(Room r, IPEndPoint address)
		{
			try
			{
				while (!r.left)
				{
					bool listened;
					TcpClient client = Meet(r, address, out listened);
					if (client == null)
						return;
					if (Handshake(r, client, listened))
					{
						ReadLoop(r, client);
						return;
					}
					client.Close();
					Thread.Sleep(250);
				}
			}
			catch (Exception e)
			{
				string message = e.Message;
				PostToRoom(r, () => Debug.LogWarning("Play Games room failed: " + message));
			}
		}

		// Connects to the room's address, or listens there and accepts the other player; null once the room is left.
		static TcpClient Meet(Room r, IPEndPoint address, out bool listened)
		{
			listened = false;
			while (!r.left)
			{
				TcpClient client = TryConnect(r, address);
				if (client != null)
					return client;
				TcpListener tcpListener = new TcpListener(address);
				try
				{
					tcpListener.Start(1);
				}
				catch (SocketException)
				{
					// Someone else listens there (or just did): try connecting again.
					Thread.Sleep(250);
					continue;
				}
				lock (r.gate)
				{
					if (r.left)
					{
						tcpListener.Stop();
						return null;
					}
					r.tcpListener = tcpListener;
				}
				try
				{
					client = tcpListener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return null;
				}
				finally
				{
					tcpListener.Stop();
				}
				lock (r.gate)
				{
					r.tcpListener = null;
					if (r.left)
					{
						client.Close();
						return null;
					}
					r.client = client;
				}
				listened = true;
				return client;
			}
			return null;
		}

		static TcpClient TryConnect(Room r, IPEndPoint address)
		{
			TcpClient client = new TcpClient(address.AddressFamily);
			try
			{
				if (!client.ConnectAsync(address.Address, address.Port).Wait(ConnectTimeoutMs))
				{
					client.Close();
					return null;
				}
			}
			catch (Exception)
			{
				client.Close();
				return null;
			}
			lock (r.gate)
			{
				if (r.left)
				{
					client.Close();
					return null;
				}
				r.client = client;
			}
			return client;
		}

		// Both sides say hello (with their player's name); the room is connected once the other's hello arrives.
		static bool Handshake(Room r, TcpClient client, bool listened)
		{
			try
			{
				client.NoDelay = true;
				WriteFrame(r, KindHello, Encoding.UTF8.GetBytes(HelloMagic + r.selfName));
				client.ReceiveTimeout = HandshakeTimeoutMs;
				byte kind;
				byte[] payload = ReadFrame(client.GetStream(), out kind);
				client.ReceiveTimeout = 0;
				string hello = payload != null ? Encoding.UTF8.GetString(payload) : null;
				if (kind != KindHello || hello == null || !hello.StartsWith(HelloMagic))
					return false;
				string peerName = hello.Substring(HelloMagic.Length);
				lock (r.gate)
				{
					if (r.left)
						return false;
					r.self = new Participant(listened ? "p1" : "p2", r.selfName);
					r.peer = new Participant(listened ? "p2" : "p1", peerName);
					r.connected = true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			string peerId = r.peer.ParticipantId;
			string text = "Play Games: room connected with " + r.peer + " (self " + r.self.ParticipantId + ")";
			PostToRoom(r, () => Debug.Log(text));
			PostToRoom(r, () => r.listener.OnRoomSetupProgress(100f));
			PostToRoom(r, () => r.listener.OnPeersConnected(new string[] { peerId }));
			PostToRoom(r, () => r.listener.OnRoomConnected(true));
			return true;
		}

		static void ReadLoop(Room r, TcpClient client)
		{
			Stream stream = client.GetStream();
			Participant peer = r.peer;
			bool peerLeft = false;
			try
			{
				while (!r.left)
				{
					byte kind;
					byte[] payload = ReadFrame(stream, out kind);
					if (payload == null)
						break;
					if (kind == KindData)
						PostToRoom(r, () => r.listener.OnRealTimeMessageReceived(true, peer.ParticipantId, payload));
					else if (kind == KindLeave)
					{
						peerLeft = true;
						break;
					}
				}
			}
			catch (Exception)
			{
			}
			if (r.left)
				return;
			r.peerGone = true;
			client.Close();
			if (peerLeft)
			{
				PostToRoom(r, () => Debug.Log("Play Games: " + peer + " left the room"));
				PostToRoom(r, () => r.listener.OnParticipantLeft(peer));
			}
			else
			{
				PostToRoom(r, () => Debug.Log("Play Games: lost the connection to " + peer));
				PostToRoom(r, () => r.listener.OnPeersDisconnected(new string[] { peer.ParticipantId }));
			}
		}

		static void WriteFrame(Room r, byte kind, byte[] payload)
		{
			byte[] frame = new byte[5 + payload.Length];
			BinaryPrimitives.WriteInt32BigEndian(frame, payload.Length + 1);
			frame[4] = kind;
			payload.CopyTo(frame, 5);
			lock (r.writeGate)
			{
				r.client.GetStream().Write(frame, 0, frame.Length);
			}
		}

		// One frame's payload, or null at the end of the stream.
		static byte[] ReadFrame(Stream stream, out byte kind)
		{
			byte[] header = new byte[5];
			int read = stream.ReadAtLeast(header, header.Length, false);
			kind = header[4];
			if (read == 0)
				return null;
			int length = BinaryPrimitives.ReadInt32BigEndian(header);
			if (read < header.Length || length < 1 || length > MaxFrame)
				throw new IOException("bad frame header");
			byte[] payload = new byte[length - 1];
			stream.ReadExactly(payload);
			return payload;
		}
	}
}
