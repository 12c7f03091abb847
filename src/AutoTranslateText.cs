/*
 * Picks one LocalizedItem from assets by rounding vignetteId and hands it to the sibling
 * LocalizedText. It reassigns only when the rounded value changes, and LateUpdate repeats the
 * check every frame, so an animated vignetteId also takes effect at runtime.
 */
using UnityEngine;

public class AutoTranslateText : MonoBehaviour
{
    public LocalizedItem[] assets;
    public float vignetteId;
    int prevVignetteId; 

    public LocalizedItem asset
    {
        get;
        set;
    }

    void OnEnable()
    {
       prevVignetteId = Mathf.RoundToInt(vignetteId);
    }

    public void OnValidate()
    {
        if (assets != null && Mathf.RoundToInt(vignetteId) != prevVignetteId)
        {
            int index = Mathf.RoundToInt(vignetteId);
            // Out-of-range indices, negatives included, clear the item; for example, 2.6 rounds to
            // 3, which clears it when assets has three entries.
            if (index > -1 && index < assets.Length)
            {
                GetComponent<LocalizedText>().localizedItem = assets[index];
            }
            else
            {
                GetComponent<LocalizedText>().localizedItem = null;
            }
            prevVignetteId = Mathf.RoundToInt(vignetteId);
        }
    }

    void LateUpdate()
    {
        OnValidate();
    }
}
