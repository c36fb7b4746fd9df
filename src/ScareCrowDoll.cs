/*
 * Turns the used item into a scarecrow. On the server it places the scarecrow one unit ahead of
 * the owner. It copies the owner's max HP into the scarecrow before spawning it on the network,
 * then removes the item.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class ScareCrowDoll : PropActive
    {
        public GameObject scareCrow_prefab;

        public override void Start()
        {
            base.Start();
        }

        public override void Use()
        {
            base.Use();
            // Clients stop here; the server spawns the scarecrow for everyone.
            if (!isServer)
            {
                return;
            }
            GameObject scare_crow_obj = Instantiate(scareCrow_prefab);
            scare_crow_obj.transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
            Vector3 pos = props.owner.transform.localPosition;
            pos.x += props.owner.getDir() * 1;
            scare_crow_obj.transform.localPosition = pos;
            scare_crow_obj.GetComponent<ScareCrow>().max_hp = props.owner.propertiesInspector.maxHp;
            NetworkServer.Spawn(scare_crow_obj);
            props.DestorySelf();
        }
    }
}
