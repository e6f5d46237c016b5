/*
 * A Bomber unit whose movement range includes its temporary bonus.
 */
using UnityEngine;

public class Bomber : Unit {
	public Bomber(int playerID) {
		this.unitType = "Bomber";
		this.playerID = playerID;
		initUnit();
	}
	
	public Bomber(int playerID, int hp) {
		this.unitType = "Bomber";
		this.playerID = playerID;
		initUnit();
		// Set after initUnit, so the given hp is the one kept.
		hitPoint = hp;
	}
	
	public override int getMovementRange() {
		// Like the Hitter, the reported range includes the temporary bonus.
		return movementRange + tempMovementRange;
	}
	
	public override int getAvailableMovementRange() {
		int available = movementRange - totalMoved + tempMovementRange;
		// With range 3, 4 moved and a bonus of 0, this gives -1, which is reported as 0.
		if (available <= 0) {
			return 0;
		}
		
		return available;
	}
}
