using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// Its Start is empty, so this component currently has no behaviour.
    /// </summary>
    public class WastePool : MonoBehaviour 
    {

        // Use this for initialization
        void Start() 
        {
        
        }
    }
}
