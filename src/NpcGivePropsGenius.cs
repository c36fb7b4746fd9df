/*
 * Talent that gives the owner items on the server. On TakeEffect, the Treature type spawns a
 * discount card and the Potion type spawns a potion probe. For Treature, each EffectiveStageChange
 * also gives bombs from the props manager while the bag has room. Every item is spawned on the
 * network and, after half a second, handed to the owner without a pickup.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex {
    public class NpcGivePropsGenius : Genius, Observer {
        Hero owner;
        DDSystem ddSystem;
        public NPCType type;
        /// <summary>
        /// Number of bombs given per stage change, and the index from which surplus bomb clones are
        /// destroyed.
        /// </summary>
        int giveActivedPropsNum = 1;
        
        protected override void Start () {
            base.Start();
            this.ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            // Only treasure-type talents subscribe, so only they receive stage changes and give
            // bombs.
            if (this.type == NPCType.Treature) {
                EffectiveStageChangeSub.GetInstance().addObserver(this);
            }
        }
        public override void TakeEffect (Hero h) {
            base.TakeEffect (h);
            owner = h;
            switch (type) {
            case NPCType.Treature: {
                    if (this.owner.isServer) {
                        // 折扣卡
                        Props drop_props = ddSystem.propsMgr.getTreasureCloneByType(Props.TreasureCategory.DiscountCard);
                        NetworkServer.Spawn(drop_props.gameObject);
                        this.StartCoroutine(DelayGiveProp(drop_props));
                    }
                    break;
                }
            case NPCType.Potion: {
                    if (this.owner.isServer) {
                        // 药剂指引
                        Props drop_props = ddSystem.propsMgr.getTreasureCloneByType(Props.TreasureCategory.PotionProbe);
                        NetworkServer.Spawn(drop_props.gameObject);
                        this.StartCoroutine(DelayGiveProp(drop_props));
                    }
                    break;
                }
            default:
                break;
            }
        }
        
        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.EffectiveStageChange: {
                    // Clients ignore the event, so only the server gives bombs.
                    if (!this.owner.isServer) {
                        return;
                    }
                    this.GiveActivedProp();
                    break;
                }
            default:
                break;
            }
        }
        void GiveActivedProp() {
            // 炸弹
            if (!ddSystem.bagMgr.GetBagSystem (this.owner.name).IsFull ()) {
                // With 1 to give and 3 clones returned, indices 1 and 2 are destroyed and index 0
                // is kept.
                List<Props> activedBomb = ddSystem.propsMgr.GetActivedPropsByType (Props.ActiveCategory.Bomb);
                // PropsMgr clones a bomb's whole drop (drop_num); the clones beyond those given go away.
                for (int i = this.giveActivedPropsNum; i < activedBomb.Count; i++)
                    Destroy(activedBomb[i].gameObject);
                BagSystem playerBagSys = ddSystem.bagMgr.GetBagSystem (this.owner.name);
                if (playerBagSys.IsFull ()) {
                    return;
                }
                // Stops when the bag reports it is full for this bomb at the given count.
                if (playerBagSys.IsItemFull (activedBomb [0], this.giveActivedPropsNum)) {
                    return;
                }
                for (int i = 0; i < this.giveActivedPropsNum; i++){
                    Props drop_props = activedBomb[i];
                    // Marks each bomb as off the item layer and parents it to the player's bag by
                    // netId before spawning, so the spawned object carries these values.
                    drop_props.NetworkisStartOnItemLayer = false;
                    drop_props.NetworkparentId = playerBagSys.netId;
                    NetworkServer.Spawn(drop_props.gameObject);
                    this.StartCoroutine(DelayGiveProp(drop_props));
                }
            }
        }
        
        void OnDestroy() {
            ClearSelfFromSub ();
        }
        public void ClearSelfFromSub() {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
        }
        
        /// <summary>
        /// Waits 0.5 s after spawning, then gives the item to the owner's netId; a prop destroyed
        /// in the meantime is skipped.
        /// </summary>
        IEnumerator DelayGiveProp(Props drop_props) {
            yield return new WaitForSeconds(0.5f);
            if (drop_props != null) {
                drop_props.GetWithoutPick(this.owner.netId);
            }
        }
        
    }
}
