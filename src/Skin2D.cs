/*
 * Asset holding replacement sprites. Apply swaps each renderer's sprite for the skin sprite whose
 * rect matches it, and leaves renderers with no sprite or no match unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class Skin2D : ScriptableObject {

    [SerializeField]
    Sprite[] _skinSprites;

    public void Apply(SpriteRenderer[] _renderers)
    {
        if (_renderers != null && _skinSprites != null)
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                bool found = false;
                int j = 0;
                if (_renderers[i].sprite != null)
                {
                    for (; j < _skinSprites.Length && !found; j++)
                    {
                        if (_skinSprites[j] != null)
                        {
                            found = _skinSprites[j].rect == _renderers[i].sprite.rect;
                        }
                    }
                    // The loop increments j once more after a match, so this steps back; a match
                    // at index 2 leaves j at 3, and this returns it to 2.
                    j--;
                }
                if (found)
                {
                    _renderers[i].sprite = _skinSprites[j];
                }
            }
        }
    }

}
