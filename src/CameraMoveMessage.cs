using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Player index and camera position, rotation and zoom; Deserialize has to read the fields in the
/// same order Serialize writes them.
/// </summary>
public class CameraMoveMessage : MessageBase
{
    public Vector3 camera_pos;
    public float camera_rotate;
    public float camera_zoom;
    public int player;

    public override void Serialize(NetworkWriter writer)
    {
        // The position goes as its three parts.
        writer.Write(camera_pos.x);
        writer.Write(camera_pos.y);
        writer.Write(camera_pos.z);
        writer.Write(camera_rotate);
        writer.Write(camera_zoom);
        // Packed unsigned write; a negative player index would not come back as itself.
        writer.WritePackedUInt32((uint)player);
    }

    public override void Deserialize(NetworkReader reader)
    {
        camera_pos = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        camera_rotate = reader.ReadSingle();
        camera_zoom = reader.ReadSingle();
        player = (int)reader.ReadPackedUInt32();
    }
}
