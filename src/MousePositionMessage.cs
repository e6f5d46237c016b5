/*
 * Network message carrying a player number and a mouse position as two floats.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MousePositionMessage : MessageBase
{
    public int player;
    public float mouse_x;
    public float mouse_y;

    /// <summary>
    /// Deserialize must read the fields in this same order and with the same types.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)player);
        writer.Write(mouse_x);
        writer.Write(mouse_y);
    }

    public override void Deserialize(NetworkReader reader)
    {
        player = (int)reader.ReadPackedUInt32();
        mouse_x = reader.ReadSingle();
        mouse_y = reader.ReadSingle();
    }
}
