/*
 * Carries a unit-spawn request over UNet. Serialize writes the six fields and Deserialize reads
 * them back in exactly the same order, so any field added, removed or reordered in one method must
 * be changed the same way in the other.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SpawnUnitMessage : MessageBase {
	public string unitName;
    public string unitType;
    public int heroPassive;
    public string heroName;
    public Vector2 tilePos;
    public string spawningUnitText;

    public override void Serialize(NetworkWriter writer) {
        writer.Write(unitName);
        writer.Write(unitType);
        // heroPassive is sent as a packed unsigned value and cast back to int on read, so small
        // non-negative values take the fewest bytes.
        writer.WritePackedUInt32((uint) heroPassive);
        writer.Write(heroName);
        writer.Write(tilePos);
        writer.Write(spawningUnitText);
    }

    public override void Deserialize(NetworkReader reader){
        unitName = reader.ReadString();
        unitType = reader.ReadString();
        heroPassive = (int) reader.ReadPackedUInt32();
        heroName = reader.ReadString();
        tilePos = reader.ReadVector2();
        spawningUnitText = reader.ReadString();
    }
}
