/*
 * Empty PropertyAttribute that tags int fields such as RendererSortingLayer.layerID.
 */
using UnityEngine;

public class SortingLayerIDAttribute : PropertyAttribute
{
}
