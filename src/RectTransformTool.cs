using UnityEngine;

public static class RectTransformTool
{
    /// <summary>
    /// The child's position in the canvas's own space, as an anchored position on that canvas.
    /// </summary>
    public static Vector2 ChildToCanvasCoord(Transform child, Canvas canvas)
    {
        return canvas.transform.InverseTransformPoint(child.position);
    }
}
