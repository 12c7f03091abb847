using UnityEngine;

/// <summary>
/// The bird's flight clip: while the bird is active it flies along its facing at a steady speed.
/// </summary>
public class BirdClipFlight : MonoBehaviour
{
    public float speed = 4f;

    void Update()
    {
        transform.position += transform.right * speed * Time.deltaTime;
    }
}
