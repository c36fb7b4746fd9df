/*
 * Drinking shows a burst tinted with effect_color, and on every timer tick the server picks a
 * nearby monster. It then has all clients fire a locally built bullet at that monster. With the
 * default duration of 10 and a one-second interval, that is up to nine bullets. Only the target's
 * network id crosses the wire, and each client works out the bullet's direction and damage for
 * itself.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class MagicPowerPotion : Potion
    {
        public GameObject magic_bullet_prefab;
        public Color effect_color;

        /// <summary>
        /// This is the base damage, and each bullet adds the owner's attack to it: 20 + 15 attack =
        /// 35.
        /// </summary>
        private int magic_bullet_damage = 20;

        protected override void DrinkPotion(int seed)
        {
            base.DrinkPotion(seed);

            GameObject temp = ddSystem.effectsMgr.getEffectByName("colorExplodeEffect");
            temp.transform.parent = ddSystem.stageCtrl.cur_stage.effect_layer;
            Vector3 pos = owner.transform.position;
            pos.y -= 0.1f;
            temp.transform.position = pos;

            ColorExplodeEffect colorExplodeEffect = temp.GetComponent<ColorExplodeEffect>();
            colorExplodeEffect.SetColor(effect_color);
        }

        protected override void TakeEffect()
        {
            base.TakeEffect();

            if (isServer)
            {
                // Only the server chooses, so every client aims at the same monster. The 8.0 is
                // the search distance around the owner, and null means no monster qualified.
                Transform enemy = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.monster_layer, owner.transform, 8.0f);
                if (enemy != null)
                {

                    NetworkIdentity id = enemy.GetComponent<NetworkIdentity>();
                    if (id != null)
                    {
                        NetworkInstanceId netId = id.netId;
                        RpcBornBullet(netId);
                    }
                }
            }
        }

        [ClientRpc]
        private void RpcBornBullet(NetworkInstanceId netId)
        {
            NetworkIdentity netid = ClientScene.objects[netId];

            GameObject magic_bullet = (GameObject)Instantiate(magic_bullet_prefab);
            magic_bullet.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            magic_bullet.transform.position = owner.transform.position;

            if (netid != null)
            {
                Entity entity_magicBullet = magic_bullet.GetComponent<Entity>();
                // The bullet faces right when the target lies to the right of the owner and left
                // otherwise, including when their x values are equal.
                if (netid.transform.position.x > magic_bullet.transform.position.x)
                {
                    entity_magicBullet.changeDir(1);
                }
                else
                {
                    entity_magicBullet.changeDir(-1);
                }
            }

            Anim_MagicBullet anim = magic_bullet.GetComponent<Anim_MagicBullet>();
            anim.BroadcastMessage("MsgSetupAttackTarget", netId);

            DamageInfo damageInfo = anim.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            damageInfo.tag = "mDamage_collider";
            damageInfo.damage = magic_bullet_damage + owner.Attribute.Attack;
        }
    }
}
