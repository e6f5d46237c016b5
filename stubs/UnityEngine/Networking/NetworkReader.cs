// Stand-in for Unity's networking (UNet), not Unity itself: the binary reader over a received message.
using System.IO;

namespace UnityEngine.Networking
{
	public class NetworkReader
	{
		readonly BinaryReader reader;

		internal NetworkReader(byte[] payload) { reader = new BinaryReader(new MemoryStream(payload)); }

		public string ReadString() { return reader.ReadString(); }
		public float ReadSingle() { return reader.ReadSingle(); }
		public bool ReadBoolean() { return reader.ReadBoolean(); }
		public Vector2 ReadVector2() { return new Vector2(reader.ReadSingle(), reader.ReadSingle()); }
		public uint ReadPackedUInt32() { return (uint)reader.Read7BitEncodedInt(); }
	}
}
