using UnityEngine;

/// <summary>
/// The character clips' animation events: Aim while aiming, and Fire on release.
/// </summary>
public class CharacterClipEvents : MonoBehaviour
{
    public Weapon2D weapon;

    bool wasAiming;

    void LateUpdate()
    {
        bool aiming = GetComponent<Character2D>().IsAim;
        if (aiming)
            weapon.Aim();
        else if (wasAiming)
            weapon.Fire();
        wasAiming = aiming;
    }
}
