/*
 * Spear trap with fixed damage and hard_value 0 that, on the server only, repeats its "activate"
 * animation forever at a set interval.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    public class SpearTrap : NetworkBehaviour
    {
	    private Animator animator;
	    public int damage = 30;
        public float m_interval_time = 3.0f;
        // Use this for initialization
	    void Start () {
            animator = GetComponent<Animator>();
	        DamageInfo info = GetComponentInChildren<DamageInfo>();
	        info.damage = damage;
	        info.hard_value = 0;

            if ( isServer )
            {
                StartCoroutine( DoAttack() );
            }
	    }

	    IEnumerator DoAttack()
        {
            // The wait comes first, so strikes happen at 3, 6 and 9 seconds after Start with the
            // default interval.
            while( true ) 
            {
                yield return new WaitForSeconds( m_interval_time ) ;
                //做攻击
                animator.CrossFade( "activate", 0.03f );

            }
	    }
    }
}
