/*
 * Gunner unit. Both constructors set type and owner before initUnit, and the second then overrides
 * hitPoint. Its reported range leaves out tempMovementRange, but its available range counts it.
 */
using UnityEngine;

public class Gunner : Unit {
	public Gunner(int playerID) {
		this.unitType = "Gunner";
		this.playerID = playerID;
		initUnit();
	}
	
	public Gunner(int playerID, int hp) {
		this.unitType = "Gunner";
		this.playerID = playerID;
		initUnit();
		hitPoint = hp;
	}
	
	public override int getMovementRange() {
		return movementRange;
	}
	
	public override int getAvailableMovementRange() {
		// For example, range 5, moved 3 and bonus 0 give 2, while moving 6 gives 0.
		int available = movementRange - totalMoved + tempMovementRange;
		if (available <= 0) {
			return 0;
		}
		
		return available;
	}
}
