/*
 * Tutorial objective met when one named attacker hits one named receiver. Each checkAttack call
 * overwrites done, so a later mismatched attack clears it again.
 */
using UnityEngine;

public class AttackUnit : Objective
{
    private string target;

    private string with;

    public AttackUnit(string target, string with)
    {
        this.target = target;
        this.with = with;

        done = false;
    }

    public bool checkAttack(string attacker, string receiver)
    {
        if (target == receiver && with == attacker) {
            done = true;
        }
        else {
            done = false;
        }

        return done;
    }
}
