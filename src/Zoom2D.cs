/*
 * Zooms UI targets about their parent's center. Each Update moves a target's pivot to where the
 * parent's center falls within its rect, then scales the target uniformly by _zoom_. Start also
 * resets Time.timeScale to 1 and records each target's rect size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Zoom2D : MonoBehaviour
{
    [SerializeField]
    RectTransform[] targets;
    Vector2[] sizeDeltas;
    [SerializeField]
    float _zoom_ = 1f;
    float _prevZoom_ = 1f;

    void Start()
    {
        Time.timeScale = 1.0f;
        if (targets != null && targets.Length > 0)
        {
            sizeDeltas = new Vector2[targets.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                sizeDeltas[i] = targets[i].rect.size;
            }
        }
    }

    void Update(){
        _prevZoom_ = _zoom_;
        if (targets != null && targets.Length > 0)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                RectTransform target = targets[i];
                RectTransform parent = target.parent as RectTransform;
                Rect rect = target.rect;
                Rect parrentRect = parent.rect;

                Vector2 parrentCenter = parent.localToWorldMatrix.MultiplyPoint(parrentRect.center);
                parrentCenter = target.worldToLocalMatrix.MultiplyPoint(parrentCenter);
                // Converted into the target's local space and normalized by its rect: a rect at
                // (-100,-50) sized 200 by 100, with the parent center at (0,0), gives pivot
                // (0.5,0.5).
                parrentCenter = parrentCenter - rect.position;
                parrentCenter.x /= rect.width;
                parrentCenter.y /= rect.height;
                target.pivot = parrentCenter;
                target.localScale = new Vector3(_zoom_, _zoom_, 1f);
            }
        }
    }

    void ScaleChild(RectTransform t)
    {
        Rect rect = t.rect;
        // Divides out the previous zoom and applies the current one, then recurses into the
        // children, which must be RectTransforms.
        t.localPosition = t.localPosition / _prevZoom_ * _zoom_;
        t.sizeDelta = t.sizeDelta / _prevZoom_ * _zoom_; 
        int count = t.childCount;
        for (int i = 0; i < count; i++)
        {
            ScaleChild(t.GetChild(i) as RectTransform);
        }
    }

}
