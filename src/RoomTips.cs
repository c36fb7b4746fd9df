/*
 * Declares an empty Unity component with no fields or behaviour.
 */
using UnityEngine;

namespace Solvenex
{
    public class RoomTips : MonoBehaviour {
        
    }
}
