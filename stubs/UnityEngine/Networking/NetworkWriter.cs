// Stand-in for Unity's networking (UNet), not Unity itself: the binary writer a message serializes into.
using System.IO;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly BinaryWriter writer;

		internal NetworkWriter() { writer = new BinaryWriter(stream); }

		// A null string goes as an empty one, as UNet writes it.
		public void Write(string value) { writer.Write(value ?? string.Empty); }
		public void Write(float value) { writer.Write(value); }
		public void Write(bool value) { writer.Write(value); }
		public void Write(Vector2 value) { writer.Write(value.x); writer.Write(value.y); }
		public void WritePackedUInt32(uint value) { writer.Write7BitEncodedInt((int)value); }

		internal byte[] ToArray()
		{
			writer.Flush();
			return stream.ToArray();
		}
	}
}
