using UnityEngine;

/// <summary>
/// While enabled, keeps the object at the offset from the main camera it had when enabled.
/// </summary>
public class AttachToCamera : MonoBehaviour
{
    Vector3 offset;

    void OnEnable()
    {
        offset = transform.position - Camera.main.transform.position;
    }

    void LateUpdate()
    {
        transform.position = Camera.main.transform.position + offset;
    }
}
