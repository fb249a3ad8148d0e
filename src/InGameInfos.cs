/*
 * Serializable stage values: a money reward and time values, plus a ratio of current time to total
 * time.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct InGameInfos 
{
    public int RewardMoney;

    public float OneStarTimeValue;
    public float nowTimeValue;
    public float TotalTimeValue;

    public float Percentage() {
        // This is float division, so a TotalTimeValue of zero gives infinity or NaN rather than an
        // exception.
        return nowTimeValue / TotalTimeValue;
    }
}
