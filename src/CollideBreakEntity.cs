/*
 * Breaks any breakable, non-creature body whose collider enters this trigger, passing a side and
 * hard_value to its Break.
 */
using UnityEngine;

namespace Solvenex
{
    public class CollideBreakEntity : MonoBehaviour
    {
        public int hard_value = 2;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.attachedRigidbody == null)
                return;

            if (other.attachedRigidbody.GetComponent<BreakableEntity>() == null)
                return;

            // dir is -1 when the body's position is left of this object and 1 otherwise, so a body
            // at the same x gets 1.
            int dir = 1;
            if (other.attachedRigidbody.transform.position.x < this.transform.position.x)
                dir = -1;

            BreakableEntity be = other.attachedRigidbody.GetComponent<BreakableEntity>();
            if(be.m_isCanBreaken && !be.m_isCreature)
            {
                be.Break(dir, hard_value);
            }
        }
    }
}
