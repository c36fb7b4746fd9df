/*
 * Sets the drinker's feet on fire. Drinking attaches flame effects to both feet and remembers a
 * start point. While the owner moves, Update drops a damaging fire patch every 0.8 units of
 * weighted distance, aimed along the path. It also plays a footstep sound every 1.9 s while more
 * than 2 s remain. With 1 s left the foot particles stop emitting so they fade out before
 * StopEffect destroys them. OnDestroy also removes the foot effects if the potion goes away first.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    // 燃足的药水
    public class IgnitionPotion : Potion
    {
        public UnityEngine.GameObject ignition_effect_prefab;
        public string ignition_foot_audio; 
        private HeroAnim owner_anim;
        private GameObject ignition_effect_lfoot;
        private GameObject ignition_effect_rfoot;
        private Vector3 last_burn_p;
        private bool isUsed;
        /// <summary>
        /// isOver stops all Update work after StopEffect. toOver makes the particle stop happen
        /// only once.
        /// </summary>
        private bool isOver;
        private bool toOver;
        /// <summary>
        /// The base damage of each fire patch. The owner's attack value is added when a patch is
        /// spawned.
        /// </summary>
        private int ignition_fire_damage = 15;
        private float foot_ignition_audio_timer;

        protected override void Start()
        {
            base.Start();
            isUsed = false;
            isOver = false;
            toOver = false;
        }

        protected override void DrinkPotion(int seed)
        {
            base.DrinkPotion(seed);
            isUsed = true;
            owner_anim = owner.GetComponent<HeroAnim>();
            ignition_effect_lfoot = GameObject.Instantiate(ignition_effect_prefab) as GameObject;
            ignition_effect_lfoot.transform.parent = this.owner.transform.FindChild("noumenon/Lfoot");
            ignition_effect_lfoot.transform.localPosition = Vector3.zero;

            ignition_effect_rfoot = GameObject.Instantiate(ignition_effect_prefab) as GameObject;
            ignition_effect_rfoot.transform.parent = this.owner.transform.FindChild("noumenon/Rfoot");
            ignition_effect_rfoot.transform.localPosition = Vector3.zero;

            last_burn_p = this.owner.transform.position;
            StartCoroutine(AchievementDelay());
        }

        IEnumerator AchievementDelay()
        {
            yield return new WaitForSeconds(3);
            // The achievement only goes to the local player and only if the potion still has an
            // owner 3 s after drinking.
            if (null != this.owner && this.owner.isLocalPlayer)
            {
                this.ddSystem.achievementMgr.GainAchievement(AchievementType.Incendiary);
            }
        }

        protected override void Update()
        {
            base.Update();

            if (!this.isUsed || this.isOver)
            {
                return;
            }

            if (this.owner_anim.isMoving())
            {
                Vector3 temp_p = this.owner.transform.position;

                // Vertical movement counts twice in the squared distance, so after the square root
                // the distance is √(dx² + 2·dy²). A patch drops once this passes 0.8, for example
                // at dx 0.9 with dy 0.
                float distance = (temp_p.x - this.last_burn_p.x) * (temp_p.x - this.last_burn_p.x) + ((temp_p.y - this.last_burn_p.y)) * ((temp_p.y - this.last_burn_p.y)) * 2;
                distance = Mathf.Pow(distance, 0.5f);
                if (0.8f < distance)
                {
                    GameObject obj = this.ddSystem.effectsMgr.getEffectByName("ignition_fire");
                    temp_p.y -= 0.02f;
                    obj.transform.position = temp_p;
                    DamageInfo damageInfo = obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    damageInfo.damage = ignition_fire_damage + owner.Attribute.Attack;
                    damageInfo.tag = "mDamage_collider";

                    // The movement angle is folded into −90..90 so the patch lies along the path
                    // whichever way the owner walks. For example, 180° (walking left) becomes 0°
                    // and −135° becomes 45°.
                    float angle = Mathf.Atan2((temp_p.y - this.last_burn_p.y), (temp_p.x - this.last_burn_p.x)) * 180 / Mathf.PI;
                    if (90 < angle)
                        angle = -180 + angle;
                    else if (-90 > angle)
                        angle = 180 + angle;
                    obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

                    // The next distance is measured from this patch, so patches stay about 0.8
                    // apart instead of piling up while the owner stands still.
                    this.last_burn_p = temp_p;
                }
            }

            foot_ignition_audio_timer -= Time.deltaTime;
            // The sound timer starts at zero, so the first footstep sound plays on the first
            // qualifying frame.
            if (foot_ignition_audio_timer < 0 && this.timer > 2)
            {
                foot_ignition_audio_timer = 1.9f;
                ddSystem.audioMgr.playSoundEffect(ignition_foot_audio, false, false, true);
            }

            if (this.timer <= 1f && !this.toOver)
            {
                this.toOver = true;
                if (null != this.ignition_effect_lfoot)
                {
                    ParticleSystem[] pss = this.ignition_effect_lfoot.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < pss.Length; ++i)
                    {
                        pss[i].Stop();
                    }
                }
                if (null != this.ignition_effect_rfoot)
                {
                    ParticleSystem[] pss = this.ignition_effect_rfoot.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < pss.Length; ++i)
                    {
                        pss[i].Stop();
                    }
                }
            }
        }

        protected override void StopEffect()
        {
            base.StopEffect();
            this.isOver = true;
            if (null != this.ignition_effect_lfoot)
            {
                Destroy(this.ignition_effect_lfoot);
            }
            if (null != this.ignition_effect_rfoot)
            {
                Destroy(this.ignition_effect_rfoot);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (null != this.ignition_effect_lfoot)
            {
                Destroy(this.ignition_effect_lfoot);
            }
            if (null != this.ignition_effect_rfoot)
            {
                Destroy(this.ignition_effect_rfoot);
            }
        }
    }
}
