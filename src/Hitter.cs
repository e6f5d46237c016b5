/*
 * Hitter unit. Unlike Gunner, its reported movement range includes tempMovementRange.
 */
using UnityEngine;

public class Hitter : Unit {
	public Hitter(int playerID) {
		this.unitType = "Hitter";
		this.playerID = playerID;
		initUnit();
	}
	
	public Hitter(int playerID, int hp) {
		this.unitType = "Hitter";
		this.playerID = playerID;
		initUnit();
		hitPoint = hp;
	}
	
	public override int getMovementRange() {
		return movementRange + tempMovementRange;
	}
	
	public override int getAvailableMovementRange() {
		// For example, range 4, moved 3 and bonus 1 give 2. Any total of zero or less returns 0.
		int available = movementRange - totalMoved + tempMovementRange;
		if (available <= 0) {
			return 0;
		}
		
		return available;
	}
}
