/*
 * A networked barrel that, on the server, lights itself once any hero comes within
 * dist_to_hero_light, then breaks when the lighting animation calls lightToBomb. Start copies
 * bombDamge and a hard value of 50 into the child DamageInfo.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    public class BombBarrelLight : NetworkBehaviour
    {

        public int bombDamge = 30;
        public float dist_to_hero_light;
        private DDSystem ddSystem;
        private Animator animator;
        /// <summary>
        /// Set once and never cleared, so the hero proximity scan stops after the first hero
        /// triggers it.
        /// </summary>
        private bool isLight = false;
        // Use this for initialization
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            animator = GetComponent<Animator>();
            var damageInfo = GetComponentInChildren<DamageInfo>();
            damageInfo.damage = bombDamge;
            damageInfo.hard_value = 50;
        }

        // Update is called once per frame
        [ServerCallback]
        void Update()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            if (!isLight)
            {
                foreach (Hero ht in ddSystem.heros)
                {
                    if(MyMath.Distance(ht.transform.position,transform.position) < dist_to_hero_light)
                    {
                        isLight = true;
                        animator.CrossFade("light", 0.1f);
                        break;
                    }
                }
                
            }
        }

        // 点燃动画调用
        void lightToBomb()
        {
            // Integer Random.Range excludes its maximum, so this yields -1 or 0; 0 becomes 1,
            // giving -1 or 1 with equal odds.
            int lsc = Random.Range(-1, 1);
            if(lsc == 0)
            {
                lsc = 1;
            }
            GetComponent<BreakableEntity>().Break(lsc,1);
        }

        public void Bomb()
        {
            animator.CrossFade("bomb", 0.03f);
        }
    }
}
