/*
 * Shakes the main camera vertically. Shake saves the start position, repeats DoShake every 0.1 s,
 * and after shakeTime calls StopShaking, which cancels the repeat and restores y.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    Vector3 originalCameraPosition;
    float shakeAmt;

    const string kDoShake = "DoShake";
    const string kStopShake = "StopShaking";

    public float shakeStrength = 1.0f;
    public float shakeTime = 0.1f;

    public void Shake()
    {
        // A pending StopShaking means a shake is running, so the saved position is kept.
        if (IsInvoking(kStopShake))
        {
            return;
        }

        originalCameraPosition = Camera.main.transform.position;

        shakeAmt = shakeStrength;
        InvokeRepeating(kDoShake, 0.0001f, 0.1f);
        Invoke(kStopShake, shakeTime);
    }

    void DoShake()
    {
        if (shakeAmt > 0)
        {
            // Uniform offset in [-shakeAmt, shakeAmt], added to the current position each tick.
            float quakeAmt = Random.value * shakeAmt * 2 - shakeAmt;
            Vector3 pp = Camera.main.transform.position;
            pp.y += quakeAmt; // can also add to x and/or z
            Camera.main.transform.position = pp;
        }
    }

    void StopShaking()
    {
        CancelInvoke(kDoShake);
        Vector3 pp = Camera.main.transform.position;
        pp.y = originalCameraPosition.y;
        Camera.main.transform.position = pp;
    }
}
