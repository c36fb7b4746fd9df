/*
 * Drives a companion elf prop. On every instance it turns its light on while picked up and off
 * otherwise. On the server, once picked up, with an owner and while input is not ignored, it
 * follows the owner and periodically triggers its attack animation. PickUp enables the damage
 * object with the elf's damage plus the owner's attack, plays a colored explode effect and grants
 * an achievement to the local player.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Flame_Elf : NetworkBehaviour
    {


        public float speed = 3;
        public float dist = 1;
        public int damage;
        public int hard_value;
        public GameObject light_obj;
        Props props;
        Vector3 to_pos = Vector3.zero;
        DamageInfo damageInfo;
        Animator animator;
        /// <summary>
        /// Starts at 3 regardless of attack_interval, so the first attack comes 3 seconds after the
        /// elf starts updating.
        /// </summary>
        float attack_timer = 3;
        public float attack_interval = 3; // 攻击间隔
        DDSystem ddSystem;

        void Start()
        {
            this.props = GetComponent<Props>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            this.damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            this.damageInfo.hard_value = this.hard_value;
            this.damageInfo.damage_width = 0.3f;
            // The damage object stays inactive until PickUp enables it.
            this.damageInfo.gameObject.SetActive(false);
            this.animator = this.GetComponent<Animator>();
        }

        void Update()
        {
            if (!GameStateController.getsSingleton().isPlaying())
            {
                return;
            }
            if (this.props.isPickup && !this.light_obj.activeSelf)
            {
                this.light_obj.SetActive(true);
            }
            else if (!this.props.isPickup && this.light_obj.activeSelf)
            {
                this.light_obj.SetActive(false);
            }
            // The light toggle above runs on all instances; everything below is server-only.
            if (!isServer)
            {
                return;
            }
            if (!this.props.isPickup)
            {
                return;
            }
            if (this.props.owner == null)
            {
                return;
            }

            if (ddSystem.inputCtrl.inputLayer == InputController.InputLayer.IGNORE) {
                return;
            }

            this.moveElf();
            this.attack();
        }

        void moveElf()
        {
            to_pos = this.props.owner.transform.localPosition;
            Vector3 temp = to_pos - this.transform.localPosition;
            Vector3 temp_compare = temp;
            // Y方向乘以2.5
            temp_compare.y *= 2.5f;
            // The scaled distance only decides range and speed; the step itself follows the
            // unscaled direction.
            float dist_y = temp_compare.magnitude;
            if (dist_y < dist)
            {
                return;
            }
            // Speed grows with distance past dist. Example: offset (2, 0.4) scales to (2, 1.0)
            // with length about 2.236, giving 3 * (0.1 + 1.236 / 1.5), about 2.77 units per
            // second.
            float move_speed = speed * (0.1f + (dist_y - dist) / 1.5f);
            temp = temp.normalized * move_speed * Time.deltaTime;
            temp_compare = this.transform.localPosition;
            // Only x and y move; z keeps its current value.
            temp_compare.x = this.transform.localPosition.x + temp.x;
            temp_compare.y = this.transform.localPosition.y + temp.y;
            this.transform.localPosition = temp_compare;
            // 朝向始终与主人一致
            if (this.props.getDir() * this.props.owner.getDir() < 0)
            {
                this.props.changeDir(this.props.owner.getDir());
            }
        }


        void attack()
        {
            // Reset to attack_interval after each attack, so later attacks follow that interval.
            attack_timer -= Time.deltaTime;
            if (attack_timer < 0)
            {
                animator.CrossFade("attack", 0.1f);
                attack_timer = attack_interval;
                if (this.props.owner.isLocalPlayer)
                {
                    PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                }
            }
        }



        void PickUp()
        {
            this.damageInfo.gameObject.SetActive(true);
            // Computed once at pickup, so later changes to the owner's attack are not reflected
            // here.
            this.damageInfo.damage = this.damage + this.props.owner.Attribute.Attack;

            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            GameObject effect = ddSystem.effectsMgr.getEffectByName("colorExplodeEffect");
            if (effect != null)
            {
                Vector3 pos = this.transform.position;
                pos.y -= 0.1f;
                effect.transform.position = pos;

                ColorExplodeEffect colorEffect = effect.GetComponent<ColorExplodeEffect>();
                // Only Flame_Elf and Snow_Elf recolor the effect; other categories leave its color
                // unchanged.
                if (this.props.elf_category == Props.ElfCategory.Flame_Elf)
                {
                    colorEffect.SetColor(new Color(1, 0.4f, 0.2f));
                }
                else if (this.props.elf_category == Props.ElfCategory.Snow_Elf)
                {
                    colorEffect.SetColor(new Color(0.2f, 0.7f, 1.0f));
                }
            }
            else
            {
                Debug.LogWarning("elf pick effect = null");
            }
            if(this.props.owner != null ) { 
            if (this.props.owner.isLocalPlayer)
                {
                    ddSystem.achievementMgr.GainAchievement(AchievementType.A_Little_Cute);
                }
            }



        }
    }
}
