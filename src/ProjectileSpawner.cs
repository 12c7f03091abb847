/*
 * Pools instances per prefab. Spawn reactivates the first inactive instance made from the same
 * prefab, or instantiates and records a new one. Recicle only deactivates an instance, so a later
 * Spawn can reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileSpawner : MonoBehaviour
{
    /// <summary>
    /// Keys are prefab instance IDs; the 50 only presizes the list.
    /// </summary>
    List<KeyValuePair<int, GameObject>> m_projectiles = new List<KeyValuePair<int, GameObject>>(50);
    static ProjectileSpawner s_instance;

    /// <summary>
    /// The static instance is whichever spawner was constructed last.
    /// </summary>
    public ProjectileSpawner()
    {
        s_instance = this;
    }

    public static ProjectileSpawner Instance
    {
        get
        {
            return s_instance;
        }
    }

    public GameObject Spawn(GameObject prefab)
    {
        int instanceKey = prefab.GetInstanceID();
        for (int i = 0; i < m_projectiles.Count; i++)
        {
            KeyValuePair<int, GameObject> pair = m_projectiles[i];
            if (pair.Key == instanceKey && !pair.Value.activeInHierarchy)
            {
                pair.Value.SetActive(true);
                return pair.Value;
            }
        }
        KeyValuePair<int, GameObject> result = new KeyValuePair<int, GameObject>(instanceKey, Instantiate(prefab));
        result.Value.SetActive(true);
        m_projectiles.Add(result);
        return result.Value;
    }

    public void Recicle(GameObject go)
    {
        go.SetActive(false);
    }
}
