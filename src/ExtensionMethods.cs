/*
 * Vector3 component tests and a float rounding helper.
 */
using System;
using UnityEngine;

public static class ExtensionMethods
{
    public static bool HasMagnitude(this Vector3 vector)
    {
        // True when any component's absolute value reaches 0.1.
        return Mathf.Abs(vector.x) - 0.1f >= 0 || Mathf.Abs(vector.y) - 0.1f >= 0 || Mathf.Abs(vector.z) - 0.1f >= 0;
    }

    public static bool HasDirectionalMagnitude(this Vector3 vector)
    {
        // Ignores y.
        return !Mathf.Approximately(vector.x, 0) || !Mathf.Approximately(vector.z, 0);
    }

    public static bool HasUpMagnitude(this Vector3 vector)
    {
        return !Mathf.Approximately(vector.y, 0);
    }
    public static bool Approximately(this Vector3 vector, Vector3 other)
    {
        return Mathf.Approximately(vector.x, other.x) && Mathf.Approximately(vector.y, other.y) && Mathf.Approximately(vector.z, other.z);
    }
    public static float RoundOff(this float i)
    {
        // Rounds to the nearest multiple of 20. Math.Round rounds halves to even, so 30 gives 40
        // but 50 also gives 40.
        return ((float)System.Math.Round(i / 20)) * 20;
    } 
}
