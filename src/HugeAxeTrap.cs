/*
 * One-shot falling axe: on the server the first hero_shadow contact starts its "activate"
 * animation and shuts its trigger. AttackEnd then moves it into the stage's temporary objects
 * layer, turns the shadow collider on and the damage collider off, and breaks it if it is
 * breakable.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class HugeAxeTrap : NetworkBehaviour
    {
        public int damage;
        private DDSystem ddSystem;
        private Animator animator;
        private bool isFall = false;

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            animator = transform.GetComponent<Animator>();
            DamageInfo info = transform.GetComponentInChildren<DamageInfo>();
            info.damage = damage;
        }

        [ServerCallback]
        void OnTriggerEnter2D( Collider2D other )
        {
            //戏服务器上派发事件
            if( !NetworkServer.active )
            {
                return;
            }

            // isFall makes the trap fire only once, even if another contact arrives before the
            // collider is turned off.
            if( !isFall && other.tag.Equals( "hero_shadow" ) )
            {
                isFall = true;
                animator.CrossFade( "activate", 0.05f );
                GetComponent<BoxCollider2D>().enabled = false;

            }
        }


        void AttackEnd()
        {
            transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            transform.FindChild( "shadow" ).GetComponent<BoxCollider2D>().enabled = true;
            transform.FindChild( "noumenon/damageObject" ).GetComponent<BoxCollider2D>().enabled = false;
            BreakableEntity e = GetComponent<BreakableEntity>();
            if (null != e)
            {
                e.Break(1, 50);
            }
        }
    }
}
