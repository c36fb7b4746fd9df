/*
 * Drives a dropped soul pickup on its own. It waits one frame to settle, then waits 0.45 s before
 * moving. After that it homes in on the nearest living hero within range and, once it arrives,
 * sticks to that hero and plays its "activate" animation. Update runs the states in this order:
 * init, delay, attached, picked up, seeking, chasing. The hero field is the only target and is
 * cleared when that hero dies, so seeking starts again.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    public class FightingSoulMove : MonoBehaviour
    {
        private DDSystem ddSystem;
        private Soul soul;
        private Animator animator;
        private bool isInit;
        private bool isOver;
        private bool isStartMove;
        private Hero hero;

        void Start ()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            soul = GetComponent<Soul>();
            animator = GetComponent<Animator>();
        }

        void Init()
        {
            // Reparenting to the current stage's temporary layer ties the soul to that stage
            // rather than to whatever spawned it.
            transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            Transform tr = this.transform.FindChild("item_effect");
            if(null != tr)
            {
                tr.gameObject.SetActive(false);
            }

            StartCoroutine(StartMoveDelay());
        }

        IEnumerator StartMoveDelay()
        {
            yield return new WaitForSeconds(0.45f);
            isStartMove = true;
        }

        void Update()
        {
            if(!isInit)
            {
                // The flag is set before Init so that initialisation runs exactly once, on the
                // first Update rather than in Start.
                isInit = true;
                Init();
                return;
            }
            if(!isStartMove)
            {
                return;
            }
            // After arrival the soul no longer moves on its own. It is pinned 0.05 below the hero
            // every frame.
            if(isOver)
            {
                if(null != hero)
                {
                    Vector3 p = hero.transform.position;
                    p.y -= 0.05f;
                    transform.position = p;
                }
                
                return;
            }

            if(this.soul.isPickup)
            {
                return;
            }
            if(null == hero)
            {
                findHero();
                return;
            }
            if(!hero.isAlive)
            {
                hero = null;
                return;
            }
            MoveToHero();
        }

        void findHero()
        {
            // Scans every living hero and keeps the closest by MyMath.DistanceYHalf. The result is
            // only taken if that distance is under 4, so a soul with nobody nearby keeps searching
            // each frame.
            float min_dis = float.MaxValue;
            Hero hero = null;
            for(int i= 0; i< ddSystem.heros.Count; ++i)
            {
                if(null != ddSystem.heros[i] && ddSystem.heros[i].isAlive)
                {
                    float dis = MyMath.DistanceYHalf(ddSystem.heros[i].transform.position, this.transform.position);
                    if(dis < min_dis)
                    {
                        min_dis = dis;
                        hero = ddSystem.heros[i];
                    }
                }
            }

            if(min_dis < 4)
            {
                this.hero = hero;
            }
        }

        void MoveToHero()
        {
            float distance = MyMath.DistanceYHalf(transform.position, hero.transform.position);
            // Speed grows with distance so far souls catch up. For example, at distance 3 the
            // speed is 5 + 1 = 6 units per second.
            float speed = 5.0f + distance / 3;
            Vector3 dir = hero.transform.position - transform.position;
            dir.x = hero.transform.position.x - transform.position.x;
            // The vertical gap is weighted by 1.2 before normalising, so the path bends toward
            // closing height first. Only x and y move, and z stays as it was.
            dir.y = (hero.transform.position.y - transform.position.y) * 1.2f;
            dir.z = 0;
            dir = dir.normalized * speed;
            Vector3 pos = transform.position;
            pos.x += dir.x * Time.deltaTime;
            pos.y += dir.y * Time.deltaTime;
            transform.position = pos;

            // The 0.1 arrival test uses the distance measured before this frame's step.
            if(distance < 0.1f)
            {
                isOver = true;
                animator.CrossFade("activate", 0.1f);
            }
        }

        /// <summary>
        /// Only the machine where the target hero is the local player sends the pickup command,
        /// carrying the soul's network id.
        /// </summary>
        void EvtHeroPick()
        {
            if(!this.hero.isLocalPlayer)
            {
                return;
            }
            this.hero.CallCmdPickUp(this.soul.netId);
        }
    }
}
