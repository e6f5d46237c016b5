/*
 * Objective met when a relic trade takes place between the stored onTarget and with names; both
 * must match, and each checkRelicTrade call replaces done with the latest result.
 */
using UnityEngine;

public class TradeRelic : Objective
{
    private string onTarget;

    private string with;

    public TradeRelic(string onTarget, string with)
    {
        this.onTarget = onTarget;
        this.with = with;

        done = false;
    }

    public bool checkRelicTrade (string onTarget, string with) {
        if(this.onTarget == onTarget && this.with == with) {
            done = true;
        }
        else {
            done = false;
        }

        return done;
    }
}
