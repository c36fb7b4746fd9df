/*
 * Charges the owner hero's weapons so that their hits set off extra explosions. Start looks for an
 * explode_charge particle system under the WeaponImbue on each of two weapon paths, plays any it
 * finds, and subscribes to the CharacterAttackSub subject. onNotify then turns each of the hero's
 * attacks into one explosion, with a short cooldown that Update counts down, until active_times
 * triggers are spent. DestroyObj and OnDestroy stop the effects and drop the subscription.
 */
using UnityEngine;

namespace Solvenex
{
    public class Skill_Explode_Charge : ExtraObjInNet, Observer
    {
        public int active_times;
        public float damage_factor;
        public string explode_effect_name;

        public string weapon_path;
        public string weapon_path_option;


        private Hero hero;

        private ParticleSystem explode_charge_ps;
        private ParticleSystem explode_charge_ps_option;

        /// <summary>
        /// Counts triggers used, for comparison with active_times.
        /// </summary>
        private int active_timer;

        private bool isOver;

        /// <summary>
        /// Cleared for 0.3 seconds after each explosion so that hits inside that window are
        /// ignored; Update sets it back.
        /// </summary>
        private bool canActive;

        private float canActive_timer;

        protected override void Start()
        {
            base.Start();

            this.hero = this.owner_net.GetComponent<Hero>();


            Transform weapon = this.hero.transform.FindChild(this.weapon_path);
            if (weapon != null)
            {
                WeaponImbue imbue = weapon.GetComponentInChildren<WeaponImbue>();
                if (imbue != null)
                {
                    Transform ps_trans = imbue.transform.FindChild("noumenon/explode_charge");
                    if (ps_trans != null)
                        this.explode_charge_ps = ps_trans.GetComponent<ParticleSystem>();
                }

            }

            Transform weapon_option = this.hero.transform.FindChild(this.weapon_path_option);
            if (weapon_option != null)
            {
                WeaponImbue imbue_option = weapon_option.GetComponentInChildren<WeaponImbue>();
                if (imbue_option != null)
                {
                    Transform ps_trans_option = imbue_option.transform.FindChild("noumenon/explode_charge");
                    if (ps_trans_option != null)
                        this.explode_charge_ps_option = ps_trans_option.GetComponent<ParticleSystem>();
                }

            }



            if(this.explode_charge_ps!=null)
            {
                this.explode_charge_ps.Play();
                this.explode_charge_ps.startLifetime = this.explode_charge_ps.startLifetime;
            }


            if (this.explode_charge_ps_option != null)
            {
                this.explode_charge_ps_option.Play();
                this.explode_charge_ps_option.startLifetime = this.explode_charge_ps_option.startLifetime;
            }



            // From here on, onNotify receives attack events; ClearSelfFromSub removes the
            // subscription again.
            CharacterAttackSub.GetInstance().addObserver(this);

            this.canActive = true;

            this.destroy_timer = 10.0f;
        }

        protected override void Update()
        {
            base.Update();

            if (!this.canActive)
            {
                this.canActive_timer -= Time.deltaTime;
                if(this.canActive_timer<0.0f)
                {
                    this.canActive = true;
                }
            }

        }

        public void onNotify(ObEvent obEvent)
        {
            if (this.isOver)
                return;


            if (!this.canActive)
                return;


            switch (obEvent.type)
            {
                case ObEventType.CharacterAttack:

                    AttackInfo info = (AttackInfo)obEvent.obj;
                    // The attacker is matched by name against the hero's transform, so any
                    // attacker object with that name counts.
                    if (info != null &&
                        info.attacker!=null && info.attacker.name.Equals(this.hero.transform.name))
                    {
                        if(this.explode_charge_ps!=null||this.explode_charge_ps_option!=null)
                        {
                            GameObject explode_obj = this.ddSystem.effectsMgr.getEffectByName(this.explode_effect_name);
                            // The blast is placed at the injured target and faces the way the hero
                            // faces. Its damage is the hero's current attack times damage_factor,
                            // truncated: 40 times 1.5 gives 60.
                            explode_obj.transform.position = info.injurer.position;

                            Entity entity = explode_obj.GetComponent<Entity>();
                            entity.changeDir(this.hero.getDir());

                            DamageInfo explode_d_info = explode_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

                            // The tag is fixed here rather than copied from this object.
                            explode_d_info.tag = "mDamage_collider";
                            explode_d_info.damage = (int)(this.hero.propertiesInspector.attack * this.damage_factor);

                            this.canActive = false;
                            this.canActive_timer = 0.3f;

                            this.active_timer++;
                            // With active_times 3, the third qualifying hit explodes and then ends
                            // the skill: the effects stop, the subscription is dropped, and the
                            // destroy timer becomes 0.5.
                            if (this.active_timer >= this.active_times)
                            {
                                this.isOver = true;

                                if(this.explode_charge_ps!=null)
                                    this.explode_charge_ps.Stop();

                                if (this.explode_charge_ps_option != null)
                                    this.explode_charge_ps_option.Stop();
                                CharacterAttackSub.GetInstance().removeObserver(this);

                                this.destroy_timer = 0.5f;
                            }

                            break;
                        }
                        else
                        {
                            // If neither weapon had an explode_charge effect, the first matching
                            // hit ends the skill without an explosion.
                            this.isOver = true;

                            CharacterAttackSub.GetInstance().removeObserver(this);
                            this.destroy_timer = 0.5f;
                            break;
                        }
                    }
                    break;


            }


        }


        /// <summary>
        /// Also stops the charge effects here, which covers endings that do not pass through the
        /// last trigger in onNotify.
        /// </summary>
        protected override void DestroyObj()
        {
            base.DestroyObj();

            if (this.explode_charge_ps != null)
                this.explode_charge_ps.Stop();

            if (this.explode_charge_ps_option != null)
                this.explode_charge_ps_option.Stop();
        }



        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the subscription on destruction, even when the object ends before all triggers
            // are used.
            this.ClearSelfFromSub();
        }



        public void ClearSelfFromSub()
        {
            CharacterAttackSub.GetInstance().removeObserver(this);
        }





    }
}
