/*
 * Describes scripted actions as plain data objects: a click on a named unit with a key and either
 * a map position or a named destination, a move of a named unit to a map position, and an attack
 * between two named units. Actions start not done. finishAI marks one done and clears its wait
 * flag, and the caller reads isDone and needToWaitTillEnd to pace the actions.
 */
using UnityEngine;

public abstract class AI {
    protected bool done;
    protected bool waitTillEnd;

    protected AI() { }

    public bool isDone() {
        return done;
    }

    public bool needToWaitTillEnd() {
        return waitTillEnd;
    }

    public void finishAI() {
        waitTillEnd = false;
        done = true;
    }
}

public class ClickUnitAI : AI {
    private string target;
    private KeyCode key;
    private Vector2 dest;
    private string destTargetName;

    /// <summary>
    /// Only one destination form is set by each constructor; the other keeps its default, a zero
    /// vector or null, so a reader must know which one built the action.
    /// </summary>
    public ClickUnitAI(string target, KeyCode key, bool waitTillEnd, Vector2 dest) {
        this.target = target;
        this.waitTillEnd = waitTillEnd;
        this.key = key;
        this.done = false;
        this.dest = dest;
    }

    public ClickUnitAI(string target, KeyCode key, bool waitTillEnd, string destTargetName) {
        this.target = target;
        this.waitTillEnd = waitTillEnd;
        this.key = key;
        this.done = false;
        this.destTargetName = destTargetName;
    }

    public string getTarget() {
        return target;
    }

    public KeyCode getKeyCode() {
        return key;
    }

    public Vector2 getDestination() {
        return dest;
    }

    public string getDestTargetName() {
        return destTargetName;
    }
}

public class MoveUnitAI : AI {
    private string unitName;
    private Vector2 mapPos;

    public MoveUnitAI(string unitName, Vector2 mapPos, bool waitTillEnd) {
        this.unitName = unitName;
        this.mapPos = mapPos;
        this.waitTillEnd = waitTillEnd;
        this.done = false;
    }

    public string getUnitName() {
        return unitName;
    }

    public Vector2 getMapPos() {
        return mapPos;
    }
}

public class AttackUnitAI : AI {
    private string target;
    private string with;

    /// <summary>
    /// done and waitTillEnd are left at their field default of false.
    /// </summary>
    public AttackUnitAI(string target, string with) {
        this.target = target;
        this.with = with;
    }

    public string getAttacker() {
        return with;
    }

    public string getReceiver() {
        return target;
    }

}
