/*
 * Samples a cubic Bezier curve into size + 1 points at u = t / size using the Bernstein form. For
 * size 4 the points are at u = 0, 0.25, 0.5 and 0.75, and the last slot is set to p3 exactly.
 */
using UnityEngine;

public class TGBezier
{
    public static Vector3[] CalculateCubicBezierPoint(int size, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3[] bezierPoints = new Vector3[size + 1];
        Vector3 B = Vector3.zero;
        for (int t = 0; t < size; t++)
        {
            float u = (float)t / size;
            float oneMinusU = 1f - u;
            float uSquared = u * u;
            float oneMinusUSquared = oneMinusU * oneMinusU;
            float oneMinusUCubed = oneMinusUSquared * oneMinusU;
            float uCubed = uSquared * u;
            B = oneMinusUCubed * p0;
            B += 3f * oneMinusUSquared * u * p1;
            B += 3f * oneMinusU * uSquared * p2;
            B += uCubed * p3;
            bezierPoints[t] = B;
        }
        // The loop stops before u = 1, so the endpoint is assigned directly and the curve ends
        // exactly on p3.
        bezierPoints[bezierPoints.Length - 1] = p3;
        return bezierPoints;
    }
}
