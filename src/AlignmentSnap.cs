/*
 * Places the object once, at Awake, on a corner, an edge midpoint or the centre of the main
 * camera's view, then shifts it by _offset in world units while keeping its own z.
 */
using UnityEngine;

public class AlignmentSnap : MonoBehaviour
{
    public enum HorizontalAlign
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlign
    {
        Top,
        Center,
        Bottom
    }

    public HorizontalAlign _horizontalAlign;
    public VerticalAlign _verticalAlign;
    public Vector2 _offset;

    void Awake()
    {
        // Viewport coordinates run from 0 to 1, with y = 1 at the top. For example, Right and Top
        // give (1, 1), the top-right corner.
        Vector3 screenPosition = Vector3.zero;
        switch (_horizontalAlign)
        {
            case HorizontalAlign.Left:
                screenPosition.x = 0;
                break;
            case HorizontalAlign.Center:
                screenPosition.x = 0.5f;
                break;
            case HorizontalAlign.Right:
                screenPosition.x = 1;
                break;
        }

        switch (_verticalAlign)
        {
            case VerticalAlign.Top:
                screenPosition.y = 1;
                break;
            case VerticalAlign.Center:
                screenPosition.y = 0.5f;
                break;
            case VerticalAlign.Bottom:
                screenPosition.y = 0.0f;
                break;
        }

        Vector3 worldPosition = Camera.main.ViewportToWorldPoint(screenPosition);
        // Restores the object's depth, so that only x and y follow the viewport point.
        worldPosition.z = transform.position.z;
        transform.position = worldPosition + (Vector3)_offset;
    }
}
