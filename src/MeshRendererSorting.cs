/*
 * Applies the inspector-set sorting layer name and sorting order to this object's MeshRenderer
 * once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Solvenex
{
    public class MeshRendererSorting : MonoBehaviour
    {

        public string sorting_layer;
        public int sorting_order;
        void Start()
        {
            MeshRenderer meshrender= GetComponent<MeshRenderer>();
            meshrender.sortingLayerName = sorting_layer;
            meshrender.sortingOrder = sorting_order;
        }

    }
}
