// Stand-in for Unity's networking (UNet), not Unity itself: messages, their ids and handlers.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public abstract class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) { }
		public virtual void Deserialize(NetworkReader reader) { }
	}

	public class NetworkMessage
	{
		public NetworkReader reader;
		internal NetworkConnection conn;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg msg = new TMsg();
			msg.Deserialize(reader);
			return msg;
		}

		// Hands a received message to the handler registered for its id, as UNet does; an id with no handler is an error.
		internal static void Invoke(Dictionary<short, NetworkMessageDelegate> handlers, NetworkConnection conn, short msgType, byte[] payload)
		{
			if (!handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
			{
				if (msgType != MsgType.Connect && msgType != MsgType.Disconnect)
					Debug.LogError("Unknown message ID " + msgType + " connId:" + conn.connectionId);
				return;
			}
			handler(new NetworkMessage { reader = new NetworkReader(payload), conn = conn });
		}
	}

	public class MsgType
	{
		public const short Connect = 32;
		public const short Disconnect = 33;
	}

	// In Unity, NetworkSystem is a namespace; the game writes NetworkSystem.StringMessage with only
	// `using UnityEngine.Networking;`, so here it is a static class holding the two messages.
	public static class NetworkSystem
	{
		public class StringMessage : MessageBase
		{
			public string value;

			public StringMessage() { }
			public StringMessage(string v) { value = v; }

			public override void Serialize(NetworkWriter writer) { writer.Write(value); }
			public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
		}

		public class IntegerMessage : MessageBase
		{
			public int value;

			public IntegerMessage() { }
			public IntegerMessage(int v) { value = v; }

			public override void Serialize(NetworkWriter writer) { writer.WritePackedUInt32((uint)value); }
			public override void Deserialize(NetworkReader reader) { value = (int)reader.ReadPackedUInt32(); }
		}
	}
}
