/*
 * Edits a Renderer's sorting layer and order from this component, also in edit mode. OnEnable
 * copies the renderer's values into the fields, and OnValidate writes inspector edits back.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererSortingLayer : MonoBehaviour {

    [SortingLayerID]
    public int layerID;
    public int orderInLayer;
    
    void OnEnable(){
        Renderer r = GetComponent<Renderer>();
        if( r == null){
            return;
        }
        layerID = r.sortingLayerID;
        orderInLayer = r.sortingOrder;
    }

    void OnValidate() {
        Renderer r = GetComponent<Renderer>();
        if( r == null){
            return;
        }
        r.sortingLayerID = layerID;
        r.sortingOrder = orderInLayer;
    }
}
