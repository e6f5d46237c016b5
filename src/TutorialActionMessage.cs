/*
 * Carries one tutorial action over the network: a type code, the clicked tile position, the unit
 * type to spawn and a hero flag. Deserialize must read the fields in the same order and encoding
 * that Serialize writes them.
 */
using UnityEngine.Networking;
using UnityEngine;

public class TutorialActionMessage : MessageBase
{
    public int type;
    public Vector2 clickedTilePos;
    public string spawningUnitType;
    public bool isHero;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)type);
        writer.Write(clickedTilePos);
        writer.Write(spawningUnitType);
        writer.Write(isHero);
    }

    public override void Deserialize(NetworkReader reader)
    {
        type = (int)reader.ReadPackedUInt32();
        clickedTilePos = reader.ReadVector2();
        spawningUnitType = reader.ReadString();
        isHero = reader.ReadBoolean();
    }
}
