/*
 * Advances each active child particle system by unscaled frame time every Update, so effects keep
 * playing when Time.timeScale is 0.
 */
using UnityEngine;

public class UnscaledTimeParticleSystem : MonoBehaviour
{

    void Update(){
        var systems = GetComponentsInChildren<ParticleSystem>(false);
        if (systems != null)
        {
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i].Simulate(Time.unscaledDeltaTime, false, false);
            }
        }
    }
}
