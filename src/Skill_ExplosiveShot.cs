/*
 * Fires a line of explosion_num fire explosions ahead of the object, one every 0.2 seconds. Each
 * takes the owner's attack times atk_damage_factor and this object's damage collider tag, and the
 * destroy timer is set after the last.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    public class Skill_ExplosiveShot : ExtraObjInNet
    {
        public int explosion_num;

        public float atk_damage_factor;
        private int atk_damage;

        private string explosion_effect_name = "fire_explode_effect";

        protected override void Start()
        {
            base.Start();

            Creature owner_creature = this.owner_net.GetComponent<Creature>();

            this.atk_damage = (int)(owner_creature.propertiesInspector.attack * this.atk_damage_factor);


            this.StartCoroutine(this.StartExplosion());
        }


        IEnumerator StartExplosion()
        {

            for (int i = 0; i < this.explosion_num; i++)
            {
                GameObject explode_effect = this.ddSystem.effectsMgr.getEffectByName(this.explosion_effect_name);
                Vector3 pos=this.transform.position;
                // Offsets start at 1.2 and grow by 1.3 per step in the current facing: 1.2, 2.5
                // and 3.8 for the first three. getDir is read on each pass, so a turn partway
                // through flips the later blasts.
                pos.x += this.getDir() * 1.2f+this.getDir()*i*1.3f;
                explode_effect.transform.position = pos;
                explode_effect.GetComponent<Entity>().changeDir(this.getDir());

                DamageInfo explode_d_info = explode_effect.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                explode_d_info.damage = this.atk_damage;
                explode_d_info.tag = this.transform.FindChild("noumenon/damageObject").tag;

                yield return new WaitForSeconds(0.2f);
            }

            this.destroy_timer = 1.0f;
        }
    }
}
