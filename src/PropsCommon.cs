using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// Holds one equipment attribute value for an item object.
    /// </summary>
    public class PropsCommon : MonoBehaviour
    {
        public Equipment.EquipAttribute attr;
    }
}
