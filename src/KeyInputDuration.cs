/*
 * Objective met once the given key has been held for a total of duration. Matching presses add
 * their elapsed time across calls, so 0.4 then 0.7 clears a duration of 1.0; non-matching keys
 * leave the total and done unchanged.
 */
using UnityEngine;

public class KeyInputDuration : Objective
{
    private string keyLower;

    private float duration;

    private float totalPressedTime;

    public KeyInputDuration(string key, float duration)
    {
        done = false;
        keyLower = key.ToLower();
        this.duration = duration;
        totalPressedTime = 0.0f;
    }

    public string getKey()
    {
        return keyLower;
    }

    public bool checkKeyPress(string key, float elapsedTime)
    {
        if (key.ToLower() == keyLower) {
            totalPressedTime += elapsedTime;
            if (totalPressedTime >= duration) {
                done = true;
            }
        }

        return done;
    }

   
}
