/*
 * Shows one child background chosen at random and fades its sprites with the surrounding UI. The
 * choice is made once and reused, and each frame copies the canvas alpha onto the sprites.
 */
using UnityEngine;

public class BackgroundSelection : MonoBehaviour {

    /// <summary>
    /// -1 means no pick yet. The field is static, so one choice is shared by every instance and
    /// survives re-enabling.
    /// </summary>
    static int lastRandomValue = -1;

    void OnEnable() {
        var anims = GetComponentsInChildren<Animator>(true);
        for (int i = 0; i < anims.Length; i++) {
            anims[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        if (lastRandomValue == -1) {
            // Range's int maximum is exclusive, so with 3 children the pick is 0, 1 or 2.
            lastRandomValue = UnityEngine.Random.Range(0, transform.childCount);
        }
        // Only under a parent named "Main.Title" is the Animator with the same index switched on
        // as well.
        if (transform.parent.name == "Main.Title") {
            anims[lastRandomValue].gameObject.SetActive(true);
        }
        var x = transform.GetChild(lastRandomValue);
        x.gameObject.SetActive(true);
    }

    void LateUpdate() {
        var anims = GetComponentsInChildren<Animator>(true);
        for (int i = 0; i < anims.Length; i++) {
            var rens = anims[i].GetComponentsInChildren<SpriteRenderer>(true);
            if (rens != null) {
                for (int j = 0; j < rens.Length; j++) {
                    var c = rens[j].color;
                    // Only alpha changes: with a group alpha of 0.5 each sprite keeps its RGB and
                    // gets alpha 0.5.
                    c.a = GetComponentInParent<Canvas>().GetComponent<CanvasGroup>().alpha;
                    rens[j].color = c;
                }
            }
        }
    }
}
