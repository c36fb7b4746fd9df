/*
 * Consumable supply that, when used, heals its owner by value plus a bonus that depends on its
 * type, shows the number and an effect, and throws a leftover remain object using a seed the
 * caller provides.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class Supply : Item
    {
        public enum SupplyType
        {
            Apple = 0,
            Chicken,
            Banana
        }

        public int value;
        public GameObject remain_prefab;
        public SupplyType supplyType;




        protected override void Start()
        {
            base.Start();
        }

        public override void UseItem(int seed)
        {
            base.UseItem(seed);

            GameObject get_supply_effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
            get_supply_effect.transform.parent = owner.transform;
            get_supply_effect.transform.localPosition = new Vector3(0, 0, -0.1f);
           
            int dir;
            if (owner.transform.localScale.z > 0)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            if (supplyType == SupplyType.Apple)
            {
                // Apple adds supply_heal_add_value once and Chicken adds it twice; Banana keeps
                // the bare value. With value 10 and an add value of 3, a chicken heals 16.
                value += owner.supply_heal_add_value;
            }
            else if (supplyType == SupplyType.Chicken)
            {
                value += owner.supply_heal_add_value*2;
            }
            owner.DamageValueShow(value, dir);
            owner.propertiesInspector.CurrentHp += value;


            // The global random state is swapped for the given seed, so the remain's speeds depend
            // only on that seed. It is restored afterwards so other random draws are unaffected.
            int tempSeed = Random.seed;
            Random.seed = seed;
            Vector3 target_pos = owner.transform.localPosition;
            target_pos.x -= owner.getDir() * 0.1f;

            Vector3 hV = new Vector3(0, 0.5f, 0);

            float r_zV = Random.Range(-0.5f, 0.5f);
            // The remain is thrown against the owner's direction: a getDir() of 1 gives an x speed
            // of -6 to -4.
            float r_xV = -Random.Range(4f, 6f) * owner.getDir();
            Vector3 sV = new Vector3(r_xV, 0.8f, r_zV);

            GameObject remain = Instantiate(remain_prefab);
            remain.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            remain.transform.localPosition = target_pos;
            remain.GetComponent<PhysicalSimulate>().Init(hV, sV);

            Random.seed = tempSeed;
            Destroy(gameObject);
        }

    }


}
