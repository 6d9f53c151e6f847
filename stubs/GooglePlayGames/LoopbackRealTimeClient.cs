// Stand-in for Google Play Games (sign-in and game services): real-time multiplayer between two game processes
// on this machine over TCP. The room's address is env PLAY_GAMES_ROOM ("host:port" or "host"; default
// 127.0.0.1:47650); nothing else is ever contacted. CreateQuickGame connects to that address; if nobody listens
// there it listens and waits for the other player. The one who listened is participant "p1", the one who
// connected "p2" (both see [p1, p2]). Frames: 4-byte big-endian length, a kind byte, the payload. Every callback
// is queued from the socket threads and runs on the frame loop. A peer that calls LeaveRoom is reported with
// OnParticipantLeft; a connection lost without that, with OnPeersDisconnected. Pausing the app drops its room
// (the service disconnects a player whose app goes to the background): the other side sees the connection lost.
using System;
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

		// The room's address: env PLAY_GAMES_ROOM, "host:port" or "host" (port 47650), default 127.0.0.1:47650.
		public static IPEndPoint RoomAddress
		{
			get
			{
				string text = Environment.GetEnvironmentVariable("PLAY_GAMES_ROOM");
				if (string.IsNullOrEmpty(text))
					text = "127.0.0.1";
				string host = text.Trim();
				int port = DefaultPort;
				int colon = host.LastIndexOf(':');
				if (host.StartsWith("["))
				{
					int close = host.IndexOf(']');
					if (close > 0 && close + 1 < host.Length && host[close + 1] == ':')
						port = int.Parse(host.Substring(close + 2));
					host = host.Substring(1, close > 0 ? close - 1 : host.Length - 1);
				}
				else if (colon > 0 && host.IndexOf(':') == colon)
				{
					port = int.Parse(host.Substring(colon + 1));
					host = host.Substring(0, colon);
				}
				IPAddress address;
				if (!IPAddress.TryParse(host, out address))
				{
					IPAddress[] found = Dns.GetHostAddresses(host);
					address = Array.Find(found, a => a.AddressFamily == AddressFamily.InterNetwork) ?? found[0];
				}
				return new IPEndPoint(address, port);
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
			PlayGamesRunner.Ensure();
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
			PlayGamesRunner.Ensure();
			PlayGamesRunner.Post(() => r.listener.OnLeftRoom());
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
			PlayGamesRunner.Post(() =>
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
			int length = payload.Length + 1;
			frame[0] = (byte)(length >> 24);
			frame[1] = (byte)(length >> 16);
			frame[2] = (byte)(length >> 8);
			frame[3] = (byte)length;
			frame[4] = kind;
			Buffer.BlockCopy(payload, 0, frame, 5, payload.Length);
			lock (r.writeGate)
			{
				r.client.GetStream().Write(frame, 0, frame.Length);
			}
		}

		// One frame's payload, or null at the end of the stream.
		static byte[] ReadFrame(Stream stream, out byte kind)
		{
			kind = 0;
			byte[] header = ReadExactly(stream, 5);
			if (header == null)
				return null;
			int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
			if (length < 1 || length > MaxFrame)
				throw new IOException("bad frame length " + length);
			kind = header[4];
			byte[] payload = ReadExactly(stream, length - 1);
			if (payload == null)
				throw new IOException("connection closed inside a frame");
			return payload;
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					return read == 0 ? null : throw new IOException("connection closed");
				read += n;
			}
			return buffer;
		}
	}
}
