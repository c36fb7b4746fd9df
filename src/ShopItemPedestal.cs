/*
 * Shop pedestal that stocks itself with random for-sale items and shows the price. On the first
 * Update the server rolls across five weights: potion, equipment, passive prop (with a second roll
 * among common, elf and treasure), a stack of supply copies, or a set of active props. It then
 * parents and spawns the items with isForSale set. price is a SyncVar, so clients fill priceText
 * once a nonzero price arrives. ShopItemMgr can instead preset isStart and call BornEquip to stock
 * a chosen equipment type.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
    public class ShopItemPedestal : NetworkBehaviour {
        private DDSystem ddSystem;
        /// <summary>
        /// Set true by Update on the first frame, or earlier by ShopItemMgr; once it is true,
        /// Update never calls Init.
        /// </summary>
        [NonSerialized]
        public bool isStart;
        public TextMesh priceText;
        /// <summary>
        /// Zero means no price yet; Update waits for a nonzero value before writing the label on
        /// clients.
        /// </summary>
        [SyncVar]
        public int price;
        private bool isSetPrice;

        /// <summary>
        /// Weights for the first roll in Init. The defaults sum to 190, so a potion has a 40/190
        /// chance, about 21%.
        /// </summary>
        public int Potion_prob = 40;
        public int equip_prob = 30;
        public int props_prob = 30;
        public int supply_prob = 50;
        public int act_props_prob = 40;
        public int supply_num = 5;
        /// <summary>
        /// Weights for the second roll among passive props. The defaults sum to 80, so common is
        /// 35/80.
        /// </summary>
        public int common_item_prop = 35;
        public int elf_item_prop = 20;
        public int treasure_item_prop = 25;



        // Use this for initialization
        void Start() {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        // Update is called once per frame
        void Update() {
            if (!isStart) {
                isStart = true;
                if (isServer) {
                    Init();
                }
            }
            // isSetPrice limits this to one label write; it is how clients, which never run Init,
            // show the price.
            if (!isSetPrice && price != 0) {
                isSetPrice = true;
                priceText.text = "$" + price;
            }
        }
        [Server]
        void Init() {
            if (!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.ShopItemPedestal::Init()' called on client");
                return;
            }
            // With the defaults, rd is in [0,190): 0–39 potion, 40–69 equipment, 70–99 passive
            // prop, 100–149 supply, 150–189 active props.
            int rd = UnityEngine.Random.Range(0, (Potion_prob + equip_prob + props_prob + supply_prob + act_props_prob));
            Item result = null;
            bool isCenter = true;
            if (rd < Potion_prob) {
                result = ddSystem.potionMgr.GetAllPotionByRandom();
            }else if(rd < (Potion_prob + equip_prob)) {
                result = ddSystem.equipMgr.GetEquipmentByConditionRandom(ConditionLevel.StageLevel);
            }else if(rd < (Potion_prob + equip_prob + props_prob)) {
                 int rd_2 = UnityEngine.Random.Range(0, (common_item_prop + elf_item_prop + treasure_item_prop));
                if (rd_2 < common_item_prop) {
                    result = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Common, ConditionLevel.StageIndex);
                } else if (rd_2 < common_item_prop + elf_item_prop) {
                    result = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Elf, ConditionLevel.StageIndex);
                } else {
                    result = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Treasure, ConditionLevel.StageIndex);
                }
                
            }else if (rd < (Potion_prob + equip_prob + props_prob + supply_prob)) {
                // One supply item is the template, plus supply_num - 1 instantiated copies, so the
                // default 5 yields five items in total.
                result = ddSystem.supplyMgr.getSupplyColneByRandom();
                isCenter = false;
                for(int i = 0;i < supply_num - 1; i++) {
                    var t = GameObject.Instantiate<Item>(result);
                    // Instantiate appends "(Clone)" to the name; stripping it gives the copy the
                    // template's name.
                    t.name = t.name.Replace("(Clone)", string.Empty);
                    t.gameObject.SetActive(true);
                    t.transform.parent = transform;
                    // Copies go to local (100,100,100), and isCenter is false, so the template is
                    // not moved to the centre either.
                    t.transform.localPosition = new Vector3(100, 100, 100);
                    
                    t.NetworkisForSale = true;
                    t.NetworkisStartOnItemLayer = false;
                    t.NetworkparentId = netId;
                    NetworkServer.Spawn(t.gameObject);
                }
            } else  {
                isCenter = false;
                var props = ddSystem.propsMgr.GetActivePropsByRandom();
                // Every active prop except the last is spawned here. The last one becomes result
                // and goes through the shared path below, which sets price. An empty list leaves
                // result null.
                for (int i = 0; i < (props.Count - 1); i++) {
                    var t = props[i];
                    t.name = t.name.Replace("(Clone)", string.Empty);
                    t.gameObject.SetActive(true);
                    t.transform.parent = transform;
                    t.transform.localPosition = new Vector3(100, 100, 100);
                    t.NetworkisForSale = true;
                    t.NetworkisStartOnItemLayer = false;
                    t.NetworkparentId = netId;
                    NetworkServer.Spawn(t.gameObject);
                }
                if (props.Count == 0) {
                    result = null;
                } else {
                    result = props[props.Count - 1];
                }
            }
            // Logs the roll and stops without spawning anything when no item came back.
            if (result == null) {
                Debug.LogError("without item to sale :" + rd);
                return;
            }

            result.gameObject.SetActive(true);
            result.transform.parent = transform;
            if (isCenter) {
                result.transform.localPosition = Vector3.zero;
            }
            result.NetworkisForSale = true;
            // price and the label come only from result; the extra supply copies and active props
            // do not change them.
            price = result.price;
            Debug.Log(result.name + "," + result.price);
            result.NetworkisStartOnItemLayer = false;
            result.NetworkparentId = netId;
            NetworkServer.Spawn(result.gameObject);
            priceText.text = "$" + result.price;
        }
       /// <summary>
       /// Fetches DDSystem itself because this pedestal's Start may not have run yet when
       /// ShopItemMgr calls it. Places the equipment slightly above the pedestal origin and sets
       /// price and label.
       /// </summary>
       public void BornEquip(Equipment.EquipType type) {
            Item result = null;
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            result = ddSystem.equipMgr.GetEquipmentByConditionRandom(type, ConditionLevel.StageLevel);
            result.gameObject.SetActive(true);
            result.transform.parent = transform;
            result.transform.localPosition = new Vector3(0,0.05f,0);
            result.NetworkisForSale = true;
            price = result.price;
            result.NetworkisStartOnItemLayer = false;
            result.NetworkparentId = netId;
            NetworkServer.Spawn(result.gameObject);

            priceText.text = "$" + result.price;
        }
    }
}
