/*
 * Time-based objective: each checkTime call adds the frame's Time.deltaTime to a running total,
 * and done turns true once that total reaches duration.
 */
using UnityEngine;

public class Delay : Objective
{
    private float duration;

    private float elapsedTime;


    public Delay(float duration)
    {
        this.duration = duration;

        done = false;
        elapsedTime = 0.0f;
    }

    public bool checkTime()
    {
        elapsedTime += Time.deltaTime;

        if (elapsedTime >= duration) {
            done = true;
        }
        else {
            done = false;
        }


        return done;
    }
}
