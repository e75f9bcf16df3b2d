/*
 * Computes world-space bounds extents for a Transform and everything under it, and draws a box
 * between two corners as debug lines. Each GetBoundsMin/Max method supplies a lambda that folds
 * one renderer's bound on one axis into a running value. The private GetBounds walks every
 * descendant that has a Renderer and feeds each one through that lambda, starting from a sentinel
 * value.
 */
using UnityEngine;

public class BoundsChecker
{
    public static float GetBoundsMaxX(Transform view)
    {
        // Starting from float.MinValue lets any renderer's max.x replace it; if nothing under view
        // has a Renderer, float.MinValue itself is returned.
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Max(init, renderer.bounds.max.x); });
        return GetBounds(float.MinValue, view, condition);
    }

    public static float GetBoundsMinX(Transform view)
    {
        // Mirror of the max case: float.MaxValue is the starting point for Mathf.Min, and it is
        // what comes back when nothing renders.
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Min(init, renderer.bounds.min.x); });
        return GetBounds(float.MaxValue, view, condition);
    }

    public static float GetBoundsMaxY(Transform view)
    {
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Max(init, renderer.bounds.max.y); });
        return GetBounds(float.MinValue, view, condition);
    }

    public static float GetBoundsMinY(Transform view)
    {
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Min(init, renderer.bounds.min.y); });
        return GetBounds(float.MaxValue, view, condition);
    }

    public static float GetBoundsMaxZ(Transform view)
    {
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Max(init, renderer.bounds.max.z); });
        return GetBounds(float.MinValue, view, condition);
    }

    public static float GetBoundsMinZ(Transform view)
    {
        var condition = new BoundsCondition((init, renderer) => { return Mathf.Min(init, renderer.bounds.min.z); });
        return GetBounds(float.MaxValue, view, condition);
    }

    public static Bounds GetBounds(Transform view)
    {
        // Only active objects are searched, unlike the private overload. The result is the first
        // Renderer's bounds in hierarchy order, not a union, and an empty Bounds at the origin
        // when there is none.
        var renderer = view.GetComponentsInChildren<Transform>();
        foreach (var r in renderer)
        {
            var mr = r.GetComponent<Renderer>();
            if (mr)
            {
                return mr.bounds;
            }
        }
        return new Bounds();
    }

    private static float GetBounds(float init, Transform view, BoundsCondition condition)
    {
        // Passing true includes inactive children, so disabled renderers still widen the result.
        // For renderers with max.x of 1.5 and 3, init goes float.MinValue → 1.5 → 3.
        var renderer = view.GetComponentsInChildren<Transform>(true);
        foreach (var r in renderer)
        {
            var mr = r.GetComponent<Renderer>();
            if (mr)
            {
                init = condition.Invoke(init, mr);
            }
        }

        return init;
    }

    /// <summary>
    /// Draws the twelve edges of the axis-aligned box spanned by min and max, coloured by the axis
    /// each edge runs along: red for X, green for Y, blue for Z.
    /// </summary>
    public static void DrawLineAxis(Vector3 min, Vector3 max)
    {
        Debug.DrawLine(min, new Vector3(max.x, min.y, min.z), Color.red);
        Debug.DrawLine(min, new Vector3(min.x, max.y, min.z), Color.green);
        Debug.DrawLine(min, new Vector3(min.x, min.y, max.z), Color.blue);

        Debug.DrawLine(max, new Vector3(min.x, max.y, max.z), Color.red);
        Debug.DrawLine(max, new Vector3(max.x, min.y, max.z), Color.green);
        Debug.DrawLine(max, new Vector3(max.x, max.y, min.z), Color.blue);

        Debug.DrawLine(new Vector3(min.x, max.y, min.z), new Vector3(min.x, max.y, max.z), Color.blue);
        Debug.DrawLine(new Vector3(max.x, min.y, min.z), new Vector3(max.x, min.y, max.z), Color.blue);

        Debug.DrawLine(new Vector3(min.x, max.y, min.z), new Vector3(max.x, max.y, min.z), Color.red);
        Debug.DrawLine(new Vector3(min.x, min.y, max.z), new Vector3(max.x, min.y, max.z), Color.red);

        Debug.DrawLine(new Vector3(max.x, min.y, min.z), new Vector3(max.x, max.y, min.z), Color.green);
        Debug.DrawLine(new Vector3(min.x, min.y, max.z), new Vector3(min.x, max.y, max.z), Color.green);
    }
}
