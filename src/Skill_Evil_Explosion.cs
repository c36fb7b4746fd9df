/*
 * Sets off six timed explosions around the owner. Start derives the damage, launches
 * CastExplosion, and gives this object's own damage collider 1.1 times that value. The coroutine
 * places the explosion effects, copies this object's damage tag to each, and sets the destroy
 * timer after the last one.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    public class Skill_Evil_Explosion : ExtraObjInNet
    {

        public float damage_factor;
        public string explosion_effect_name;

        private int atk_damage;

        protected override void Start()
        {
            base.Start();

            Creature owner_creature = this.owner_net.GetComponent<Creature>();
            if (owner_creature!=null)
            {
                
                this.atk_damage =(int)(this.damage_factor *owner_creature.propertiesInspector.attack);
            }
            else
            {
                // This value is used when the owner has no Creature component. Otherwise
                // damage_factor 1.2 with attack 40 gives 48.
                this.atk_damage = 35;
            }

            this.StartCoroutine(this.CastExplosion());


            DamageInfo explode_d_info = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

            //默认炸弹比近战炸得重
            explode_d_info.damage = (int)(this.atk_damage * 1.1f);


        }



        IEnumerator CastExplosion()
        {


            int dir=this.getDir();

            // Offsets are fixed from the owner's position when the coroutine starts, so later
            // movement does not shift them. The layout is one point 2 ahead, two points 0.8 ahead
            // at 0.5 up and down, two more 0.8 behind likewise, and one point 2 behind.
            Vector3[] effect_pos = new Vector3[6];

            effect_pos[0] = new Vector3(2 * dir, 0) + this.owner_net.transform.position;

            effect_pos[1] = new Vector3(0.8f * dir,0.5f) + this.owner_net.transform.position;
            effect_pos[2] = new Vector3(0.8f * dir,-0.5f) + this.owner_net.transform.position;

            effect_pos[3] = new Vector3(-0.8f * dir, 0.5f) + this.owner_net.transform.position;
            effect_pos[4] = new Vector3(-0.8f * dir, -0.5f) + this.owner_net.transform.position;

            effect_pos[5] = new Vector3(-2 * dir,0) + this.owner_net.transform.position;

            for (int i = 0; i < 6; i++)
            {
            
                GameObject explosion_obj = this.ddSystem.effectsMgr.getEffectByName(this.explosion_effect_name);
                explosion_obj.transform.position  = effect_pos[i];

                DamageInfo d_info = explosion_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                DamageInfo m_d_info = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                d_info.damage = this.atk_damage;
                d_info.tag = m_d_info.tag;

                // The front three face the cast direction and the back three face away.
                if(i<3)
                    explosion_obj.GetComponent<Entity>().changeDir(dir);
                else
                    explosion_obj.GetComponent<Entity>().changeDir(-dir);

                // Waits follow the first, third and fifth spawns, so blasts come in groups: index
                // 0, then 1 and 2, then 3 and 4, then 5, at 0, 0.2, 0.4 and 0.6 seconds.
                if (i == 0 || i == 2 || i == 4)
                {
                    yield return new WaitForSeconds(0.2f);
                }
               
            }
            
            this.destroy_timer = 1.0f;
        }


    }
}
