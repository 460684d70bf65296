/*
 * Smooths the path a hint line shows. SetHint takes the corner points the LineRenderer holds and
 * rewrites them as a Catmull-Rom curve that passes through every one of them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    // Points drawn for each span between two corner points.
    public int pointsPerSegment = 5;

    public void SetHint()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        int count = line.positionCount;
        // Two points make a straight line; there is nothing to smooth.
        if (count < 3 || pointsPerSegment < 1)
        {
            return;
        }
        List<Vector3> corners = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {
            corners.Add(line.GetPosition(i));
        }

        List<Vector3> curve = new List<Vector3>();
        for (int i = 0; i < count - 1; i++)
        {
            // The end points are repeated so the curve starts and ends on them.
            Vector3 p0 = corners[i > 0 ? i - 1 : 0];
            Vector3 p1 = corners[i];
            Vector3 p2 = corners[i + 1];
            Vector3 p3 = corners[i + 2 < count ? i + 2 : count - 1];
            for (int j = 0; j < pointsPerSegment; j++)
            {
                curve.Add(CatmullRom(p0, p1, p2, p3, (float)j / pointsPerSegment));
            }
        }
        curve.Add(corners[count - 1]);

        line.positionCount = curve.Count;
        for (int i = 0; i < curve.Count; i++)
        {
            line.SetPosition(i, curve[i]);
        }
    }

    // Uniform Catmull-Rom as a weighted sum of the four points: t = 0 gives p1 and t = 1 gives p2.
    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * (-t3 + 2f * t2 - t) * p0
            + 0.5f * (3f * t3 - 5f * t2 + 2f) * p1
            + 0.5f * (-3f * t3 + 4f * t2 + t) * p2
            + 0.5f * (t3 - t2) * p3;
    }
}
