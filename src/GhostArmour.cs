/*
 * Each pickup raises a ghost companion by one level on the server. LevelUp increments level, waits
 * for the end of the frame, and then SpawnObj builds the ghost for that level. Level 1 creates the
 * first prefab at the owner's position in the props layer. Levels 2 and 3 destroy the current
 * ghost and replace it with the next prefab at the same position and facing in the hero layer.
 * Later levels add 10 to hp_percent_of_owner on the existing ghost. Every case then sets the
 * owner's netId, network-spawns the ghost and plays its born animation.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex
{
    public class GhostArmour : PropTreasure
    {
        /// <summary>
        /// Needs at least three entries, used as indices 0..2 by levels 1..3.
        /// </summary>
        public List<GameObject> ghost_prefab_list;
        GameObject current_ghost;
        /// <summary>
        /// Count of pickups seen on the server; 0 before the first.
        /// </summary>
        int level;

        public GhostArmour()
        {
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void PickUp()
        {
            base.PickUp();
            LevelUp();
        }

        void LevelUp()
        {
            if (!isServer)
            {
                return;
            }

            level++;
            Vector3 effect_pos = Vector3.zero;
            if (level == 1)
            {
                effect_pos = props.owner.transform.position;
            }
            else
            {
                // From level 2 on, current_ghost must already exist from an earlier SpawnObj.
                effect_pos = current_ghost.transform.position;
            }
            StartCoroutine(ShowEffect(effect_pos));
        }

        void SpawnObj()
        {
            // Facing for a fresh level-1 ghost; replacement ghosts inherit the old ghost's facing.
            int init_dir = 1;
            if (null != current_ghost)
            {
                init_dir = current_ghost.GetComponent<Entity>().getDir();
            }
            switch (level)
            {
                case 1:
                    current_ghost = Instantiate(ghost_prefab_list[0]);
                    current_ghost.transform.parent = ddSystem.stageCtrl.cur_stage.props_layer;
                    current_ghost.transform.position = props.owner.transform.position;
                    break;
                case 2:
                    Vector3 pos1 = current_ghost.transform.position;
                    current_ghost.GetComponent<Entity>().DestorySelf();
                    current_ghost = Instantiate(ghost_prefab_list[1]);
                    current_ghost.transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
                    current_ghost.transform.position = pos1;
                    current_ghost.GetComponent<Entity>().changeDir(init_dir);
                    break;
                case 3:
                    Vector3 pos2 = current_ghost.transform.position;
                    current_ghost.GetComponent<Entity>().DestorySelf();
                    current_ghost = Instantiate(ghost_prefab_list[2]);
                    current_ghost.transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
                    current_ghost.transform.position = pos2;
                    current_ghost.GetComponent<Entity>().changeDir(init_dir);
                    break;
                default:
                    GhostArmourLevel3 objb = current_ghost.GetComponent<GhostArmourLevel3>();
                    objb.hp_percent_of_owner += 10;
                    break;
            }
            // Set before Spawn so the synced id reaches clients with the spawn, where
            // GhostArmourBase.Start uses it to find the owner.
            current_ghost.GetComponent<GhostArmourBase>().owner_netId = props.owner.netId;
            NetworkServer.Spawn(current_ghost);
            current_ghost.GetComponent<Animator>().Play("born", 0, 0.0f);
        }

        IEnumerator ShowEffect(Vector3 effect_pos)
        {
            yield return new WaitForEndOfFrame();
            SpawnObj();
        }
    }
}
