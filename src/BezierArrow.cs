/*
 * Draws a dotted path from one transform to another in the XY plane and ends it with an arrowhead.
 * The distance between the two points picks the shape: a straight run, one bend (a quadratic
 * Bézier) or an S-shape (a cubic Bézier). DrawBezierLine calls ClearArrow first, builds the
 * control points and hands them to DrawCurve. DrawCurve samples the curve, spawns and rotates one
 * dot per sample as a child of this object, and records the samples in pathPositions. GetPath
 * hands out that same list, so its contents change on the next draw or clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierArrow : MonoBehaviour
{
    private GameObject dotPrefab;
    private GameObject arrowPrefab;
    private GameObject currentArrow;

    /// <summary>
    /// World units between dots; DrawCurve divides the straight start-to-end distance by this to
    /// get the dot count.
    /// </summary>
    private float dotSpacing = 1f;
    private float curveIntensity = 8f;
    /// <summary>
    /// Below minDistForOneCurve the path is straight, from there up to minDistForTwoCurves it has
    /// one bend, and beyond that it is an S-curve.
    /// </summary>
    private float minDistForOneCurve = 5f;
    private float minDistForTwoCurves = 12f;

    private List<GameObject> dots = new List<GameObject>();
    public List<Vector3> pathPositions = new List<Vector3>();

    void Awake()
    {
        dotPrefab = Resources.Load<GameObject>("Global/SquarePrefab");
        arrowPrefab = Resources.Load<GameObject>("Global/TrianglePrefab");

    }

    public void DrawBezierLine(Transform pointA, Transform pointB)
    {
        ClearArrow();

        Vector3 a = pointA.position;
        Vector3 b = pointB.position;

        // Flattening z before measuring keeps depth differences out of both the distance and the
        // curve.
        a.z = b.z = 0f;

        float distance = Vector3.Distance(a, b);

        List<Vector3> controlPoints = new List<Vector3>();

        if (distance < minDistForOneCurve)
        {
            // A quadratic curve whose control point is the midpoint reduces to the straight line a
            // + t(b - a), so the dots come out evenly spaced along it.
            controlPoints.Add(Vector3.Lerp(a, b, 0.5f));
            DrawCurve(a, b, controlPoints, "Linear");
        }
        else if (distance < minDistForTwoCurves)
        {
            Vector3 mid = Vector3.Lerp(a, b, 0.5f);
            // The bend grows with distance: at distance 10 the offset is 8 * 10/10 = 8 units
            // sideways from the midpoint, to the left of the a-to-b direction.
            Vector3 perp = GetPerpendicular(a, b) * curveIntensity * (distance / 10f);
            controlPoints.Add(mid + perp);
            DrawCurve(a, b, controlPoints, "OneCurve");
        }
        else
        {
            Vector3 mid = Vector3.Lerp(a, b, 0.5f);
            Vector3 perp = GetPerpendicular(a, b) * curveIntensity * (distance / 12f);

            // The controls sit at the quarter and three-quarter points, pushed to opposite sides
            // by 0.7 of the offset, which gives an S-shape; at distance 12 the offset is 8 * 12/12
            // = 8, so each control is 5.6 units off the line.
            Vector3 control1 = Vector3.Lerp(a, mid, 0.5f) + perp * 0.7f;
            Vector3 control2 = Vector3.Lerp(mid, b, 0.5f) - perp * 0.7f;

            controlPoints.Add(control1);
            controlPoints.Add(control2);

            DrawCurve(a, b, controlPoints, "TwoCurves");
        }
    }
    private void DrawCurve(Vector3 start, Vector3 end, List<Vector3> controlPoints, string type)
    {
        // The dot count comes from the straight distance, not the curve length, with a floor of 5.
        // The loop is inclusive, so there are dotCount + 1 dots: distance 3 gives 5 intervals and
        // 6 dots at t = 0, 0.2, ..., 1.
        int dotCount = Mathf.FloorToInt(Vector3.Distance(start, end) / dotSpacing);
        dotCount = Mathf.Max(dotCount, 5);

        pathPositions.Clear();

        List<Vector3> positions = new List<Vector3>();

        for (int i = 0; i <= dotCount; i++)
        {
            float t = (float)i / dotCount;
            Vector3 pos;

            if (controlPoints.Count == 1)
            {
                Vector3 control = controlPoints[0];
                pos = Mathf.Pow(1 - t, 2) * start +
                      2 * (1 - t) * t * control +
                      Mathf.Pow(t, 2) * end;
            }
            else if (controlPoints.Count == 2)
            {
                Vector3 control1 = controlPoints[0];
                Vector3 control2 = controlPoints[1];
                pos = Mathf.Pow(1 - t, 3) * start +
                      3 * Mathf.Pow(1 - t, 2) * t * control1 +
                      3 * (1 - t) * Mathf.Pow(t, 2) * control2 +
                      Mathf.Pow(t, 3) * end;
            }
            else
            {
                // Any other control point count falls back to straight interpolation.
                pos = Vector3.Lerp(start, end, t);
            }

            // Every dot is placed at z = -5 whatever the z of the inputs.
            pos.z = -5f;
            positions.Add(pos);
            pathPositions.Add(pos);

            var dot = Instantiate(dotPrefab, transform);
            dot.transform.position = pos;
            dots.Add(dot);
        }

        // dots and positions are index-aligned here because ClearArrow emptied dots before
        // DrawCurve ran.
        for (int i = 0; i < dots.Count; i++)
        {
            Vector3 currentPos = positions[i];
            Vector3 direction = Vector3.zero;

            if (i == 0)
            {
                if (dots.Count > 1)
                {
                    direction = (positions[i + 1] - currentPos).normalized;
                }
            }
            else if (i == dots.Count - 1)
            {
                if (dots.Count > 1)
                {
                    direction = (currentPos - positions[i - 1]).normalized;
                }
            }
            else
            {
                // Inner dots face the average of their incoming and outgoing segment directions,
                // so they follow the curve's tangent; the two end dots use their single neighbour.
                Vector3 dirToPrev = (currentPos - positions[i - 1]).normalized;
                Vector3 dirToNext = (positions[i + 1] - currentPos).normalized;
                direction = (dirToPrev + dirToNext).normalized;
            }

            if (direction != Vector3.zero)
            {
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                dots[i].transform.rotation = Quaternion.Euler(0, 0, angle);
            }
        }

        end.z = -5f;
        currentArrow = Instantiate(arrowPrefab, transform);
        currentArrow.transform.position = end;

        if (dots.Count >= 2)
        {
            Vector3 lastPos = positions[positions.Count - 1];
            Vector3 prevPos = positions[positions.Count - 2];
            Vector3 arrowDirection = (lastPos - prevPos).normalized;
            // Atan2 gives 0 for +X, so the -90 degree offset makes zero rotation correspond to a
            // path heading along +Y.
            float arrowAngle = Mathf.Atan2(arrowDirection.y, arrowDirection.x) * Mathf.Rad2Deg - 90f;
            currentArrow.transform.rotation = Quaternion.Euler(0, 0, arrowAngle);
        }
        else
        {
            Vector3 direction = (end - start).normalized;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
            currentArrow.transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
    private Vector3 GetPerpendicular(Vector3 a, Vector3 b)
    {
        Vector3 direction = (b - a).normalized;
        // Rotates the unit direction 90 degrees counterclockwise, so (1, 0) becomes (0, 1); when a
        // equals b the direction is zero and so is the offset.
        return new Vector3(-direction.y, direction.x, 0);
    }
    public void ClearArrow()
    {
        // Destroy takes effect at the end of the frame, but dots is emptied at once, so the next
        // draw starts from an empty list.
        foreach (var dot in dots)
            Destroy(dot);

        dots.Clear();

        if (currentArrow != null)
        {
            Destroy(currentArrow);
            currentArrow = null;
        }

        pathPositions.Clear();
    }
    public List<Vector3> GetPath()
    {
        // Returns the live list rather than a copy.
        return pathPositions;
    }


}
