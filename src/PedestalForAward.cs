/*
 * Spawns one random reward item on a pedestal over the network. On the first Update, the server
 * makes a weighted roll across six categories and asks the matching DDSystem manager for an item.
 * It then parents that item to the pedestal, centres it and spawns it for clients. Clients can
 * later be told through RpcFallToGround to play the fall animation and move the pedestal after two
 * frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
    public class PedestalForAward : NetworkBehaviour {
        /// <summary>
        /// Relative weights for the roll in Init. Each category's chance is its weight divided by
        /// the sum of all six.
        /// </summary>
        public int equip_weight;
        public int passive_common_weight;
        public int passive_treasure_weight;
        public int passive_elf_weight;
        public int supply_weight;
        public int potion_weight;
        private DDSystem ddSystem;
        /// <summary>
        /// Makes Init run at most once, and only on the server; clients just flip the flag.
        /// </summary>
        private bool isInit;
        // Use this for initialization
        void Start() {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            // A pedestal with no parent is put under the current stage's other layer.
            if (null == transform.parent) {
                transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
            }
        }

        // Update is called once per frame
        void Update() {
            if (!isInit) {
                isInit = true;
                if (isServer) {
                    Init();
                }
            }
        }
        [Server]
        void Init() {
            if (!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.PedestalForAward::Init()' called on client");
                return;
            }
            Item result = null;
            // Random.Range with ints excludes its upper bound, so rd falls in [0, total weight).
            // The branches test rd against a growing running total in this order: equipment,
            // common, elf, treasure, supply, potion. Example: weights 3,1,1,1,2,2 sum to 10; rd
            // 0–2 gives equipment, 3 common, 4 elf, 5 treasure, 6–7 supply and 8–9 potion.
            int rd = UnityEngine.Random.Range(0, equip_weight + passive_common_weight + passive_elf_weight + passive_treasure_weight + supply_weight + potion_weight);
            if (rd < equip_weight) {
                result = ddSystem.equipMgr.GetEquipmentByConditionRandom(ConditionLevel.StageLevel);
            }else if(rd < equip_weight + passive_common_weight) {
                result = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Common, ConditionLevel.StageIndex);
            } else if (rd < equip_weight + passive_common_weight + passive_elf_weight) {
                result =  ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Elf, ConditionLevel.StageIndex);
            } else if (rd < equip_weight + passive_common_weight + passive_elf_weight + passive_treasure_weight) {
                result = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Treasure, ConditionLevel.StageIndex);
            }else if (rd < equip_weight + passive_common_weight + passive_elf_weight + passive_treasure_weight + supply_weight) {
                result = ddSystem.supplyMgr.GetChicken();
            } else if (rd < equip_weight + passive_common_weight + passive_elf_weight + passive_treasure_weight + supply_weight + potion_weight) {
                result = ddSystem.potionMgr.GetAllPotionByRandom();
            }
            
            // The item is set up as a free reward (not for sale) and linked to this pedestal's
            // netId before NetworkServer.Spawn, so clients receive these synced values with the
            // spawn.
            result.gameObject.SetActive(true);
            result.transform.parent = transform;
            result.transform.localPosition = Vector3.zero;
            result.NetworkisForSale = false;
            result.NetworkisStartOnItemLayer = false;
            result.NetworkparentId = netId;
            NetworkServer.Spawn(result.gameObject);

        }
        [ClientRpc]
        public void RpcFallToGround(Vector3 pos) {
            GetComponent<Animator>().Play("fall");
            StartCoroutine(DelayShow(pos));
        }
        /// <summary>
        /// Waits for two end-of-frame points after the fall animation starts before moving the
        /// pedestal to pos.
        /// </summary>
        IEnumerator DelayShow(Vector3 pos) {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            transform.position = pos;
        }
    }
}
