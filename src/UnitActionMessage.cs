/*
 * Network message carrying a unit position and a tile position; Deserialize reads the two Vector2
 * values in the order Serialize writes them.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UnitActionMessage : MessageBase {
	public Vector2 unitPos;
	public Vector2 tilePos;

	public UnitActionMessage(){
	
	}

	public override void Serialize(NetworkWriter writer){
		writer.Write (unitPos);
		writer.Write (tilePos);
	}
	
	public override void Deserialize(NetworkReader reader){
		unitPos = reader.ReadVector2 ();
		tilePos = reader.ReadVector2 ();
	}
}
