/*
 * Objective met when the pressed KeyCode equals the stored one; checkKey overwrites done with each
 * comparison, and the objective never waits till end.
 */
using UnityEngine;

public class KeyboardInput : Objective
{
    private KeyCode key;

    public KeyboardInput(KeyCode key)
    {
        this.key = key;
        waitTillEnd = false;
        done = false;
    }

    public bool checkKey(KeyCode key)
    {
        if(this.key == key) {
            done = true;
        } else {
            done = false;
        }

        return done;
    }

   
}
