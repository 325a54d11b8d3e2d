// Stand-in for Google Play games real-time multiplayer (host plugin, headless): two processes on this machine play over loopback TCP, one UTF-8 message per line.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class GPGMultiplayerManager {
	public static event Action<string> onPeerConnectedEvent;
	public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
	public static event Action<string> onPeerDisconnectedEvent;

	internal static bool canReceive { get { return onRealTimeMessageReceivedEvent != null; } }
	internal static void connected(string id) { if (onPeerConnectedEvent != null) onPeerConnectedEvent(id); }
	internal static void received(string id, byte[] message) { if (onRealTimeMessageReceivedEvent != null) onRealTimeMessageReceivedEvent(id, message); }
	internal static void disconnected(string id) { if (onPeerDisconnectedEvent != null) onPeerDisconnectedEvent(id); }
}

public static class GPGMultiplayer {
	const string Peer = "peer";
	enum State { Idle, Waiting, Connected, Closed }
	enum Kind { Connected, Message, Disconnected }

	static readonly object gate = new object();
	static readonly Queue<KeyValuePair<Kind, byte[]>> inbox = new Queue<KeyValuePair<Kind, byte[]>>();
	static State state;
	static int generation;
	static TcpClient client;
	static TcpListener listener;

	public static bool isConnected { get { lock (gate) return state == State.Connected; } }

	public static void startMatch() {
		EngineHost.FrameStarted -= Pump;
		EngineHost.FrameStarted += Pump;
		int gen;
		lock (gate) {
			if (state != State.Idle) return;
			state = State.Waiting;
			gen = ++generation;
		}
		int port;
		if (!int.TryParse(EngineHost.Setting("MATCH_PORT"), out port) || port < 1 || port > 65535) port = 7777;
		Debug.Log("GPGMultiplayer: looking for a peer on 127.0.0.1:" + port);
		new Thread(() => Run(gen, port)) { IsBackground = true, Name = "GPGMultiplayer" }.Start();
	}

	public static void sendMessageToAll(byte[] message) {
		TcpClient c;
		lock (gate) c = state == State.Connected ? client : null;
		if (c == null || message == null) return;
		// A newline byte ends each message and the reader splits on it, so a message containing
		// byte 10 arrives as two; Play Games real-time messaging delivers each byte array whole.
		byte[] line = new byte[message.Length + 1];
		Buffer.BlockCopy(message, 0, line, 0, message.Length);
		line[message.Length] = (byte)'\n';
		try { c.GetStream().Write(line, 0, line.Length); }
		catch (Exception) { }
	}

	public static void leaveRoom() {
		if (Close()) Debug.Log("GPGMultiplayer: left the room");
	}

	public static void resetForTest() { Close(); }

	static bool Close() {
		lock (gate) {
			bool was = state != State.Idle;
			generation++;
			state = State.Idle;
			inbox.Clear();
			if (client != null) { try { client.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { } client.Dispose(); }
			if (listener != null) listener.Stop();
			client = null;
			listener = null;
			return was;
		}
	}

	// Main thread, each frame: joins, leaves and messages in order, messages only while a handler listens.
	static void Pump() {
		while (true) {
			KeyValuePair<Kind, byte[]> item;
			lock (gate) {
				if (inbox.Count == 0) return;
				item = inbox.Peek();
				if (item.Key == Kind.Message && !GPGMultiplayerManager.canReceive) return;
				inbox.Dequeue();
				if (item.Key == Kind.Disconnected) state = State.Idle;
			}
			if (item.Key == Kind.Message) GPGMultiplayerManager.received(Peer, item.Value);
			else if (item.Key == Kind.Connected) { Debug.Log("GPGMultiplayer: peer joined"); GPGMultiplayerManager.connected(Peer); }
			else { Debug.Log("GPGMultiplayer: peer left"); GPGMultiplayerManager.disconnected(Peer); }
		}
	}

	static bool Current(int gen) { lock (gate) return gen == generation; }

	static void Run(int gen, int port) {
		TcpClient c = null;
		try {
			while (c == null) {
				if (!Current(gen)) return;
				c = Connect(port) ?? Accept(gen, port);
				if (c == null) Thread.Sleep(100);
			}
			lock (gate) {
				if (gen != generation) { c.Dispose(); return; }
				client = c;
				state = State.Connected;
				inbox.Enqueue(new KeyValuePair<Kind, byte[]>(Kind.Connected, null));
			}
			Read(gen, c);
		}
		catch (Exception e) { Console.Error.WriteLine("GPGMultiplayer: " + e.Message); }
	}

	static TcpClient Connect(int port) {
		TcpClient c = new TcpClient();
		try {
			c.Connect(IPAddress.Loopback, port);
			if (!c.Client.LocalEndPoint.Equals(c.Client.RemoteEndPoint)) { c.NoDelay = true; return c; }
		}
		catch (SocketException) { }
		c.Dispose();
		return null;
	}

	// Listens when nobody does; null when the port got taken meanwhile (connect again) or the room was left.
	static TcpClient Accept(int gen, int port) {
		TcpListener l = new TcpListener(IPAddress.Loopback, port);
		try { l.Start(1); }
		catch (SocketException) { l.Stop(); return null; }
		lock (gate) {
			if (gen != generation) { l.Stop(); return null; }
			listener = l;
		}
		try { TcpClient c = l.AcceptTcpClient(); c.NoDelay = true; return c; }
		catch (Exception) { return null; }
		finally { l.Stop(); lock (gate) if (listener == l) listener = null; }
	}

	static void Read(int gen, TcpClient c) {
		List<byte> line = new List<byte>();
		byte[] buf = new byte[4096];
		try {
			NetworkStream s = c.GetStream();
			int n;
			while ((n = s.Read(buf, 0, buf.Length)) > 0)
				for (int i = 0; i < n; i++) {
					if (buf[i] != (byte)'\n') { line.Add(buf[i]); continue; }
					lock (gate) {
						if (gen != generation) return;
						inbox.Enqueue(new KeyValuePair<Kind, byte[]>(Kind.Message, line.ToArray()));
					}
					line.Clear();
				}
		}
		catch (Exception) { }
		lock (gate) {
			if (gen != generation) return;
			c.Dispose();
			client = null;
			state = State.Closed;
			inbox.Enqueue(new KeyValuePair<Kind, byte[]>(Kind.Disconnected, null));
		}
	}
}
