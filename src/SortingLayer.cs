/*
 * Applies one sorting layer name and one order to all renderers on this GameObject. It does so at
 * Awake and whenever the inspector values change, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
    [SortingLayerAttribute]
    [SerializeField]
    string layerName = "Default";

    [SerializeField]
    int orderInLayer;

    Renderer _renderer;

    void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    /// <summary>
    /// Pushes inspector edits straight to the renderers.
    /// </summary>
    void OnValidate()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    public string LayerName
    {
        get
        {
            return layerName;
        }
        set
        {
            layerName = value;
            // Every Renderer on the object is updated, not only the required one.
            foreach (var mesh in GetComponents<Renderer>()) {
                mesh.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        get
        {
            return orderInLayer;
        }
        set
        {
            orderInLayer = value;
            foreach (var mesh in GetComponents<Renderer>()) {
                mesh.sortingOrder = orderInLayer;
            }
        }
    }
}

/// <summary>
/// Marker attribute with no members; it only tags layerName.
/// </summary>
class SortingLayerAttribute : PropertyAttribute
{
}
