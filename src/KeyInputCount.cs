/*
 * Objective met once the given key has been pressed count times. Keys are compared in lowercase,
 * and since other keys are ignored rather than resetting the total, done stays true once reached.
 */
using UnityEngine;

public class KeyInputCount : Objective
{
    private string keyLower;

    private int countRequired;

    private int totalPressed;

    public KeyInputCount(string key, int count)
    {
        done = false;
        keyLower = key.ToLower();
        countRequired = count;
        totalPressed = 0;
    }

    public string getKey()
    {
        return keyLower;
    }

    public bool checkKeyPress(string key)
    {
        if (key.ToLower() == keyLower) {
            totalPressed += 1;
            if (totalPressed >= countRequired) {
                done = true;
            }
        }

        return done;
    }

   
}
