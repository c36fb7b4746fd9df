/*
 * Runs a pet that heals its owner. Every peer lights light_obj while the pet is picked up. The
 * server alone moves the pet after its owner and times the heals. Heals run only within 10 seconds
 * of the owner last losing HP. When the cure timer runs out it plays the "attack" animation. The
 * heal comes from EvtCureHero, reached through bornExtraDamageObj: it adds a percentage of max HP
 * and shows the green number over the hero.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class CureElf : NetworkBehaviour
    {
        /// <summary>
        /// Percent of the owner's max HP restored per heal.
        /// </summary>
        public int cure_value;
        public GameObject light_obj;
        private DDSystem ddSystem;
        private Props props;
        private Animator animator;
        /// <summary>
        /// Seconds since the owner last lost HP; heals stop once it passes 10.
        /// </summary>
        private float valid_timer;
        public float cure_interval;
        private int speed = 3;
        private float dist = 1.5f;
        private Vector3 to_pos = Vector3.zero;
        /// <summary>
        /// First heal comes 5 seconds in; later heals come every cure_interval.
        /// </summary>
        private float cure_timer = 5f;
        /// <summary>
        /// Starts at 0, so the first frame never counts as damage taken.
        /// </summary>
        private float lastFrame_hero_hp;

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            props = GetComponent<Props>();
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (!GameStateController.getsSingleton().isPlaying())
            {
                return;
            }
            // The light toggle runs before the input and server checks, so clients keep the light
            // in step with the pickup state too.
            if (props.isPickup && !light_obj.activeSelf)
            {
                light_obj.SetActive(true);
            }
            else if (!props.isPickup && light_obj.activeSelf)
            {
                light_obj.SetActive(false);
            }
            if (ddSystem.inputCtrl.inputLayer == InputController.InputLayer.IGNORE)
            {
                return;
            }
            // Movement and heal timing are server-only; the checks below also need a picked-up pet
            // with an owner.
            if (!isServer)
            {
                return;
            }
            if (!props.isPickup)
            {
                return;
            }
            if (props.owner == null)
            {
                return;
            }
            moveElf();
            CureHero();
        }

        /** 流萤 */
        private void moveElf()
        {
            to_pos = props.owner.transform.localPosition;
            Vector3 dis = to_pos - transform.localPosition;
            // Vertical gaps count 2.5 times as much, so the pet keeps closer on y. Inside this
            // weighted distance of 1.5 it stays still.
            Vector3 experience_dis = dis;
            experience_dis.y *= 2.5f;
            float to_hero_dis = experience_dis.magnitude;
            if (to_hero_dis < dist)
            {
                return;
            }
            // Speed grows with the gap past dist. At a weighted distance of 3 it is 3 * (0.1 +
            // 1.5/1.5) = 3.3 units per second, and just outside 1.5 it is 0.3.
            float move_speed = speed * (0.1f + (to_hero_dis - dist) / 1.5f);
            dis = dis.normalized * move_speed * Time.deltaTime;
            Vector3 change_pos = transform.localPosition;

            change_pos.x = transform.localPosition.x + dis.x;
            change_pos.y = transform.localPosition.y + dis.y;
            transform.localPosition = change_pos;

            // Opposite signs mean the pet faces away from the owner, so it turns to the owner's
            // facing.
            if (props.getDir() * props.owner.getDir() < 0)
            {
                props.changeDir(props.owner.getDir());
            }
        }

        //精灵等于会回血
        void CureHero()
        {
            Hero hero = props.owner;
            if (!hero.isAlive)
            {
                return;
            }
            valid_timer += Time.deltaTime;
            int cur_hp = hero.propertiesInspector.CurrentHp;
            // Any drop in HP since the last frame resets the 10-second window.
            if (lastFrame_hero_hp > cur_hp)
            {
                valid_timer = 0;
            }
            lastFrame_hero_hp = hero.propertiesInspector.CurrentHp;
            if (valid_timer > 10f)
            {
                return;
            }
            cure_timer -= Time.deltaTime;
            // Only the animation starts here; the HP itself is added in EvtCureHero.
            if (cure_timer <= 0)
            {
                cure_timer = cure_interval;
                //play animate 
                animator.CrossFade("attack", 0.1f);
            }
        }

        /// <summary>
        /// The creature_type argument is ignored; every call heals the owner.
        /// </summary>
        public void bornExtraDamageObj(Creature.CreatureType creature_type)
        {
            EvtCureHero();
        }

        void EvtCureHero()
        {
            Hero hero = props.owner;

            if (null != hero && hero.isAlive)
            {
                GameObject effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
                effect.transform.parent = hero.transform;
                effect.transform.localPosition = Vector3.zero;

                // Integer math truncates: cure_value 5 and maxHp 250 give 1250/100 = 12.
                int cure_val = cure_value * hero.propertiesInspector.maxHp / 100;
                hero.propertiesInspector.CurrentHp += cure_val;

                // Recorded after healing so that the next frame compares against the healed HP.
                lastFrame_hero_hp = hero.propertiesInspector.CurrentHp;
                if (props.owner.isLocalPlayer)
                {
                    PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                }
                //show damage
                Vector3 pos = ((Collider2D)hero.BodyTransform.GetComponent<BoxCollider2D>()).bounds.center - hero.transform.position;
                // The number is drawn below the body collider's centre and moved 0.3 against the
                // hero's facing.
                pos.y -= 0.2f;
                pos.x += hero.getDir() > 0 ? -0.3f : 0.3f;
                hero.DamageValueShow(cure_val, hero.getDir(), false, pos, Debuff.DebuffType.None);
            }
        }

        /// <summary>
        /// Plays a green burst slightly below the pet and, for the local player's own pet, grants
        /// the A_Little_Cute achievement; a missing effect only logs a warning.
        /// </summary>
        void PickUp()
        {
            //pick up effect
            GameObject effect = ddSystem.effectsMgr.getEffectByName("colorExplodeEffect");
            if (effect != null)
            {
                Vector3 pos = transform.position;
                pos.y -= 0.1f;
                effect.transform.position = pos;
                ColorExplodeEffect tmp = effect.GetComponent<ColorExplodeEffect>();
                tmp.SetColor(new Color(0.2f, 1f, 0.25f));
            }
            else
            {
                Debug.LogWarning("elf pick effect = null");
            }
            if (null != props.owner && props.owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.A_Little_Cute);
            }
        }
    }

}
