/*
 * Uses a 2D trigger belonging to an NPC's rigidbody to bind nearby heroes, found by colliders
 * tagged hero_shadow, and to release them when they leave. Binding calls detectPlayer on the NPC's
 * SpecialNpcFunction, sets the hero's FocusNpc and records the hero in focus_list; recoverNormal
 * runs only once the last recorded hero exits. A hero focused on a ground or scene item is
 * ignored, and only a hero with no FocusNpc that is not talking gets bound. While the talking hero
 * stays inside, the NPC is turned toward it, and disabling the detector interrupts the talking
 * hero and every listed hero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    /**
     * 侦测npc是否发现主角用的碰撞盒
     */
    public class NpcSpecialColliderDetector : MonoBehaviour {

        private SpecialNpcFunction npc_func;          //npc交互脚本
        private Npc npc;                              //npc基础脚本
        private List<Hero> focus_list;                //绑定当前npc的hero列表
        private Vector3 oneV = Vector3.one;           //1的向量
        private Vector3 back = new Vector3(-1, 1, 1); //xFlip向量
        
        /**
         * 初始化
         */
        private void Awake()
        {


            //获取脚本
            npc_func = GetComponent<Collider2D>().attachedRigidbody.gameObject.GetComponentInChildren<SpecialNpcFunction>();
            // Both scripts are searched for from the GameObject that owns the trigger's attached
            // Rigidbody2D, so the detector can sit on a child object, but the collider must have
            // an attached Rigidbody2D.
            npc = GetComponent<Collider2D>().attachedRigidbody.gameObject.GetComponentInChildren<Npc>();

            //绑定hero置空
            focus_list = new List<Hero>();
        }

        private void Update()
        {
            if (npc.getDir() < 0)
            {
                // Mirrors the trigger on x to match the NPC's facing: a negative getDir() keeps
                // the scale at (1,1,1), and any other value, zero included, uses (-1,1,1).
                transform.localScale = oneV;
            }
            else
            {
                transform.localScale = back;
            }
        }

        /**
         * 进入碰撞盒触发器
         */
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();

                // A hero already focused on an item keeps that focus, and the NPC does not compete
                // for it.
                if (hero.FocusItemOnGround != null || hero.FocusSceneItem != null)
                {
                    return;
                }

                

                //加入绑定列表
                if (hero.FocusNpc == null && !hero.m_isTalking)
                {
                    npc_func.detectPlayer();
                    hero.FocusNpc = npc;
                    focus_list.Add(hero);

                    // The first-meeting branch exists only here, so a hero bound later through
                    // OnTriggerStay2D never triggers FirstMeetting.
                    if (!npc_func.m_isMeet)
                    {
                        //第一次见面
                        npc_func.FirstMeetting();

                        //Hero 设置交互属性为自己
                        hero.FocusNpc = npc;
                    }
                }
            }
        }

        /**
         * 在碰撞盒停留
         */
        void OnTriggerStay2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();

                if (hero.FocusItemOnGround != null || hero.FocusSceneItem != null)
                    return;


                if (npc_func.focus_hero == hero)
                {
                    // Example: a hero at x 3 and the NPC at x 5 give heroX -2; with getDir() at 1
                    // the product is negative, so the NPC is asked to turn toward the hero.
                    float heroX = hero.transform.position.x - npc.transform.position.x;

                    if (heroX * npc.getDir() < 0)
                    {
                        //转向
                        npc.moveHandler.needTurn = true;
                    }
                }
                else if (hero.FocusNpc == null && !hero.m_isTalking)
                {
                    // Catches a hero that was already inside when it became free, because the
                    // Enter event fires only once per overlap.
                    npc_func.detectPlayer();
                    hero.FocusNpc = npc;
                    focus_list.Add(hero);
                }
            }
        }

        /**
         * 离开碰撞盒
         */
        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();

                // Either condition counts, so the hero is removed even if its FocusNpc was changed
                // elsewhere while it stood inside.
                if (hero.FocusNpc == npc || focus_list.Contains(hero))
                {
                    focus_list.Remove(hero);
                    // recoverNormal waits for the last recorded hero, so one hero leaving does not
                    // reset the NPC while another is still bound.
                    if (focus_list.Count == 0)
                    {
                        npc_func.recoverNormal();
                    }
                }

                if (hero.FocusNpc == npc)
                {
                    hero.FocusNpc = null;
                }

                if (npc_func.focus_hero == hero)
                {
                    // A hero that walks out during its conversation ends that conversation on the
                    // Npc side.
                    npc.EndTalking();
                }
            }
            
        }

        /**
         * 脚本事件--不可见
         */
         void OnDisable()
        {
            // The talking hero is interrupted first and has its FocusNpc cleared; then each listed
            // hero is released and interrupted.
            if (npc_func.focus_hero != null)
            {
                npc_func.focus_hero.InterruptTalking();

                if (npc_func.focus_hero != null && npc_func.focus_hero.FocusNpc != null)
                {
                    npc_func.focus_hero.FocusNpc = null;
                }
            }

            foreach (Hero h in focus_list)
            {
                h.FocusNpc = null;
                h.InterruptTalking();
            }
        }
    }
}
