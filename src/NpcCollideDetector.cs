/*
 * Trigger over an NPC's interaction area that links heroes to that NPC through their "hero_shadow"
 * colliders. Heroes already focused on a ground item or scene item are ignored, and a free hero
 * gets FocusNpc set and is recorded in focus_list. When the last recorded hero leaves the NPC
 * recovers via recoverNormal, and if the hero it is talking to leaves the talk ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class NpcCollideDetector : MonoBehaviour
    {
        NpcFunction npc_func;
        Npc npc;
        List<Hero> focus_list;

        /// <summary>
        /// Both components are found from the object of the collider's attached rigidbody, so this
        /// collider needs one.
        /// </summary>
        void Awake()
        {
            npc_func = GetComponent<Collider2D>().attachedRigidbody.gameObject.GetComponentInChildren<NpcFunction>();
            npc = GetComponent<Collider2D>().attachedRigidbody.gameObject.GetComponentInChildren<Npc>();
            focus_list = new List<Hero>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();
                if (null != hero.FocusItemOnGround)
                {
                    return;
                }
                if (null != hero.FocusSceneItem )
                {
                    return;
                }

                if (hero.FocusNpc == null && !hero.m_isTalking)
                {
                    npc_func.detectPlayer();
                    hero.FocusNpc = npc;
                    focus_list.Add(hero);
                }
            }
        }

        /// <summary>
        /// Also catches heroes that became free while already inside. For the focused hero it asks
        /// the NPC to turn when the hero is behind it: hero at x=3 and NPC at x=5 give ox=-2, and
        /// with getDir() of 1 the product is negative, so needTurn is set.
        /// </summary>
        void OnTriggerStay2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();
                if (null != hero.FocusItemOnGround)
                {
                    return;
                }
                if (null != hero.FocusSceneItem)
                {
                    return;
                }
                if (npc_func.focus_hero == hero)
                {
                    float ox = hero.transform.position.x - npc.transform.position.x;
                    if ((ox * npc.getDir()) < 0)
                    {
                        npc.moveHandler.needTurn = true;
                    }
                }
                else if (hero.FocusNpc == null && !hero.m_isTalking)
                {
                    npc_func.detectPlayer();
                    hero.FocusNpc = npc;
                    focus_list.Add(hero);
                }
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag.Equals("hero_shadow"))
            {
                Hero hero = other.attachedRigidbody.GetComponent<Hero>();
                // Removes before counting, so recoverNormal runs when the leaving hero was the
                // last one.
                if (hero.FocusNpc == npc || focus_list.Contains(hero))
                {
                    focus_list.Remove(hero);
                    if (focus_list.Count == 0)
                    {
                        npc_func.recoverNormal();
                    }
                    if (hero.FocusNpc == npc)
                    {
                        hero.FocusNpc = null;
                    }
                }
                if (npc_func.focus_hero == hero)
                {
                    npc.EndTalking();
                }
            }
        }

        /// <summary>
        /// Interrupts the talking hero and every recorded hero, and clears their focus so none
        /// stays linked to a disabled NPC.
        /// </summary>
        void OnDisable()
        {
            if(npc_func.focus_hero != null)
            {
                npc_func.focus_hero.InterruptTalking();
                if (npc_func.focus_hero != null && npc_func.focus_hero.FocusNpc != null)
                {
                    npc_func.focus_hero.FocusNpc = null;
                }
            }

            foreach (Hero hero in focus_list)
            {
                hero.FocusNpc = null;
                hero.InterruptTalking();
            }
        }


    }
}
