/*
 * Objective met when the named attacker strikes the wall at the stored map position. Each
 * checkWallAttack call resets done to the result of the latest attack alone.
 */
using UnityEngine;

public class AttackWall : Objective
{
    private Vector2 wallMapPos;

    private string with;


    public AttackWall(int x, int z, string with)
    {
        this.with = with;
        wallMapPos = new Vector2(x, z);

        done = false;
    }

    public bool checkWallAttack(Vector2 wallPos, string attacker)
    {
        if (with == attacker && wallMapPos == wallPos) {
            done = true;
        }
        else {
            done = false;
        }

        return done;
    }
}
