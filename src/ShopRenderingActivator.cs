/*
 * Activates root while this component is enabled and deactivates it when disabled.
 */
using UnityEngine;

public class ShopRenderingActivator : MonoBehaviour {

    public GameObject root;

    void OnEnable(){
        root.SetActive(true);
    }

    void OnDisable(){
        root.SetActive(false);
    }
}
