/*
 * Fires a burst of 20 bullets from the owner, one every 0.3 seconds, after the item is used. On
 * use the server sends its current random seed to clients. Firing waits until that seed arrives.
 * Each peer that gets it creates its own bullets locally and gives each one the next seed in
 * order. The item destroys itself after the last bullet.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class MagicPendantTypeB : PropActive
    {
        public GameObject magicPendantTypeB_bullet_prefab;
        private int bullet_number;
        private float born_bullet_timer;
        private bool isUsing = false;
        /// <summary>
        /// -1 means no seed has arrived yet, and Update does nothing until then.
        /// </summary>
        private int sync_seed = -1;

        public override void Start()
        {
            base.Start();
        }

        public override void Use()
        {
            base.Use();
            bullet_number = 20;
            // At zero, the first bullet fires on the first frame after the seed arrives.
            born_bullet_timer = 0;
            isUsing = true;
            if (isServer)
            {
                RpcSyncSeed(UnityEngine.Random.seed);
            }

        }

        [ClientRpc]
        void RpcSyncSeed(int seed)
        {
            sync_seed = seed;
        }

        void Update()
        {
            if (sync_seed == -1)
            {
                return;
            }
            // Firing pauses while the owner is dead but resumes if the owner lives again, because
            // isUsing stays true.
            if (isUsing && props.owner.isAlive)
            {
                born_bullet_timer -= Time.deltaTime;
                if (born_bullet_timer < 0)
                {
                    born_bullet_timer = 0.3f;
                    GameObject obj = Instantiate(magicPendantTypeB_bullet_prefab) as GameObject;
                    obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                    obj.transform.localScale = props.owner.transform.localScale;

                    Vector3 bornPos = props.owner.transform.localPosition;
                    // Bullets appear 0.3 units ahead in the owner's facing direction and take the
                    // owner's scale, which carries its flip.
                    bornPos.x += props.owner.getDir() * 0.3f;
                    obj.transform.localPosition = bornPos;
                                        
                    obj.GetComponent<FlyingObj>().seed = sync_seed;
                    // Incremented per bullet, so bullets get seeds s, s+1, s+2 and so on, in the
                    // same order on every peer.
                    sync_seed += 1;
                                      
                    Transform damageTransform = obj.transform.FindChild("noumenon/damageObject");
                    damageTransform.tag = "mDamage_collider";
                    DamageInfo dmg = damageTransform.GetComponent<DamageInfo>();
                    // Damage is the owner's attack times actPropsDamageFactor, truncated to an
                    // int.
                    dmg.damage = (int)(props.owner.propertiesInspector.attack * props.owner.actPropsDamageFactor);
                    dmg.hard_value = 1;

                    bullet_number--;
                    if (bullet_number == 0)
                    {
                        isUsing = false;
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
