/*
 * Keeps a row of child tiles covering the camera by moving the outermost tile to the opposite end.
 * Every Update counts the children lying wholly left or wholly right of the camera's x. When
 * either side holds fewer than half the children, the furthest tile on the other side is placed
 * flush against the far edge of the short side. Every child needs a SpriteRenderer.
 */
using UnityEngine;

public class TilesRotator2D : MonoBehaviour
{
    /// <summary>
    /// Child with the smallest world x, or null when there are no children.
    /// </summary>
    SpriteRenderer FurthestLeft
    {
        get
        {
            int count = transform.childCount;
            if (count > 0)
            {
                Transform found = transform.GetChild(0);
                for (int i = 1; i < count; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (found.transform.position.x > child.transform.position.x)
                    {
                        found = child;
                    }
                }
                return found.GetComponent<SpriteRenderer>();
            }
            return null;
        }
    }

    SpriteRenderer FurthestRight
    {
        get
        {
            int count = transform.childCount;
            if (count > 0)
            {
                Transform found = transform.GetChild(0);
                for (int i = 1; i < count; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (found.transform.position.x < child.transform.position.x)
                    {
                        found = child;
                    }
                }
                return found.GetComponent<SpriteRenderer>();
            }
            return null;
        }
    }

    int LeftCount
    {
        get
        {
            int count = 0;
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = transform.GetChild(i);
                SpriteRenderer r = child.GetComponent<SpriteRenderer>();
                Bounds b = r.bounds;
                // A tile counts only when its right edge lies left of the camera's x.
                if (b.center.x + b.extents.x < Camera.main.transform.position.x)
                {
                    count++;
                }
            }
            return count;
        }
    }

    int RightCount
    {
        get
        {
            int count = 0;
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = transform.GetChild(i);
                SpriteRenderer r = child.GetComponent<SpriteRenderer>();
                Bounds b = r.bounds;
                if (b.center.x - b.extents.x > Camera.main.transform.position.x)
                {
                    count++;
                }
            }
            return count;
        }
    }

    void Update()
    {
        // Integer half, so 5 children give 2.
        int visibility = transform.childCount / 2;
        if (LeftCount < visibility)
        {
            SpriteRenderer right = FurthestRight;
            SpriteRenderer left = FurthestLeft;
            Bounds leftBounds = left.bounds;
            Bounds rightBounds = right.bounds;
            Vector3 position = right.transform.position;
            // Places the moved tile's x one half-width beyond the left tile's left edge. A left
            // tile centered at -10 with extent 5 and a moved tile of extent 5 gives -20, so the
            // two touch when the pivot is centered.
            position.x = leftBounds.center.x - leftBounds.extents.x - rightBounds.extents.x;
            right.transform.position = position;
        }
        // Mirrors the step above; FurthestRight and FurthestLeft are looked up again because the
        // first step may have moved a tile.
        if (RightCount< visibility)
        {
            SpriteRenderer right = FurthestRight;
            SpriteRenderer left = FurthestLeft;
            Bounds leftBounds = left.bounds;
            Bounds rightBounds = right.bounds;
            Vector3 position = left.transform.position;
            position.x = rightBounds.center.x + rightBounds.extents.x + leftBounds.extents.x;
            left.transform.position = position;
        }
    }
}
