using UnityEngine;

/// <summary>
/// A panel that a DragPanel reports its drags to.
/// </summary>
public interface IDragPanel
{
    void OnDrag(Vector2 delta);

    void OnDragEnd(Vector2 delta);
}
