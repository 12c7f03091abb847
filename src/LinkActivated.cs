/*
 * Mirrors this object's active state onto linkedGameObjects: Start, OnEnable and OnDisable each
 * set every linked object active when this one is active in the hierarchy.
 */
using UnityEngine;

public class LinkActivated : MonoBehaviour
{
    public GameObject[] linkedGameObjects;

    void Start()
    {
        // An unassigned array is skipped.
        if(linkedGameObjects != null)
        {
            for(int i = 0; i < linkedGameObjects.Length; ++i)
            {
                linkedGameObjects[i].SetActive(gameObject.activeInHierarchy);
            }
        }
    }

    void OnEnable()
    {
        if(linkedGameObjects != null)
        {
            for(int i = 0; i < linkedGameObjects.Length; ++i)
            {
                linkedGameObjects[i].SetActive(gameObject.activeInHierarchy);
            }
        }
    }

    void OnDisable()
    {
        if(linkedGameObjects != null)
        {
            for(int i = 0; i < linkedGameObjects.Length; ++i)
            {
                linkedGameObjects[i].SetActive(gameObject.activeInHierarchy);
            }
        }
    }
}
