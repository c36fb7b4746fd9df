using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// Empty behaviour attached to the strike effect object.
    /// </summary>
    public class EvilOldOne_Atk : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
