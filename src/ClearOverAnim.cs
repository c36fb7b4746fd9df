using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// The ending banner under Menu_Canvas, shown by ClearOverMenu when the game is cleared.
    /// </summary>
    public class ClearOverAnim : MonoBehaviour
    {
    }
}
