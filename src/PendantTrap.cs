/*
 * Pendant trap that sets its child DamageInfo to its damage with hard_value 100. On the server a
 * hero_shadow contact starts "activate" and turns off its trigger collider; AttackEnd reparents it
 * to the stage's temporary layer, enables the shadow collider, disables the damage collider and
 * breaks it.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class PendantTrap : NetworkBehaviour
    {
        public int damage;
        private DDSystem ddSystem;
        private Animator animator;

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            animator = GetComponent<Animator>();
            DamageInfo info = GetComponentInChildren<DamageInfo>();
            info.damage = damage;
            info.hard_value = 100;
        }

        [ServerCallback]
        void OnTriggerEnter2D( Collider2D other )
        {
            //戏服务器上派发事件

            if( !NetworkServer.active )
            {
                return;
            }

            if( other.tag.Equals( "hero_shadow" ) )
            {
                animator.CrossFade( "activate", 0.05f );
                // With the trigger off no further contact can restart the animation; here that
                // collider is the only guard.
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }


        void AttackEnd()
        {
            transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            transform.FindChild( "shadow" ).GetComponent<BoxCollider2D>().enabled = true;
            transform.FindChild( "noumenon/damageObject" ).GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<BreakableEntity>().Break(1, 50);
        }
    }
}
