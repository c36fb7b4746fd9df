/*
 * Drives a networked boss made of a body and two hands: on the server, Update waits for isBegin
 * and for the body to leave its born state, swaps the boss UI once, then each frame either starts
 * the death sequence or runs the attack picker. UpdateAtk repeatedly picks a random living hero as
 * target and, while the parts are idle, chooses attacks by the target's height band and horizontal
 * distance. The six attack helpers share one action gap, doAtk_timer, and each also has its own
 * cooldown. Attacks start animations and push damage values to clients through ClientRpc calls,
 * while several Evt methods spawn bullets or explosion grids on every client. After death, souls
 * drop after a delay and the move colliders, input and exit way are rearranged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Boss_DemonLord_Final : BossAI
    {
        /// <summary>
        /// Scene-wide system, looked up in Start, that supplies the hero list, stage layers, soul
        /// and effect managers, and input control.
        /// </summary>
        private DDSystem ddSystem;

        private MonsterAnim monsterAnim;
        private Monster monster;

        /// <summary>
        /// Each hand is its own object with its own Animator and its own damage object, so it can
        /// play attack states apart from the body.
        /// </summary>
        public GameObject lHand_obj;
        private Animator lHand_animator;
        public GameObject rHand_obj;
        private Animator rHand_animator;

        /// <summary>
        /// World-space height thresholds: a target above the top point counts as top, above the
        /// bottom point as middle, and anything else as bottom.
        /// </summary>
        public Transform boss_atk_top_p;
        public Transform boss_atk_bottom_p;

        /// <summary>
        /// Damage objects found under each part at "noumenon/damageObject"; RPCs rewrite the hand
        /// ones before each hand attack.
        /// </summary>
        private DamageInfo lHand_damage_info;
        private DamageInfo rHand_damage_info;
        private DamageInfo body_damage_info;

        /// <summary>
        /// Update does nothing until this becomes true, either from BeginDelay or from outside
        /// because the field is public.
        /// </summary>
        [System.NonSerialized]
        public bool isBegin;

        /// <summary>
        /// Passed to every bullet as born_height in RpcBornBullet.
        /// </summary>
        float bullet_start_height = 3;
        public GameObject bullet_prefab;

        /// <summary>
        /// Latches so ChangeBossUI runs only once, on the first frame after the born state ends.
        /// </summary>
        bool isChangeBossUI;

        bool isBossDie;

        /// <summary>
        /// Each attack has an interval, which is its cooldown reset value, and a timer that counts
        /// down only while the matching idle condition in UpdateAtk holds; an attack may fire once
        /// its timer reaches zero or below.
        /// </summary>
        float atk_charge_top_interval;
        float atk_charge_top_timer;
        float atk_smash_top_interval;
        float atk_smash_top_timer;
        float atk_charge_middle_interval;
        float atk_charge_middle_timer;
        float atk_bullet_middle_interval;
        float atk_bullet_middle_timer;
        float atk_charge_bottom_interval;
        float atk_charge_bottom_timer;
        float atk_smash_bottom_interval;
        float atk_smash_bottom_timer;
        /// <summary>
        /// Shared gap between actions: any attack sets it to 1 second, and while it is positive
        /// every attack helper returns early; once it goes negative, UpdateAtk re-picks a target
        /// every frame.
        /// </summary>
        float doAtk_timer;

        /// <summary>
        /// Multipliers on monster.propertiesInspector.attack, truncated to int; for example attack
        /// 100 times 0.85 gives 85 damage.
        /// </summary>
        float atk_charge_top_damage_factor;
        float atk_smash_top_damage_factor;
        float atk_bullet_middle_damage_factor;
        float atk_charge_bottom_damage_factor;
        float atk_smash_bottom_damage_factor;
        float atk_evil_explosion_damage_factor;

        /// <summary>
        /// Rebuilt from the hero layer each time doAtk_timer is negative; reused so no new list is
        /// allocated per pick.
        /// </summary>
        List<Creature> atk_suit_targets;
        Transform atk_target;

        /// <summary>
        /// Movement colliders switched off by EvtDie, which then enables the skull collider in
        /// their place.
        /// </summary>
        public GameObject common_move_collider_obj;
        public BoxCollider2D skull_move_collider;

        public GameObject way_tip_effect_obj;

        public Animator screen_cover;

        /// <summary>
        /// Caches components on the same object; Start relies on these and on hand objects assigned
        /// in the inspector.
        /// </summary>
        void Awake()
        {
            monsterAnim = GetComponent<MonsterAnim>();
            monster = GetComponent<Monster>();
        }

        /// <summary>
        /// Sets up cooldowns by hero count and difficulty; ddSystem.heros must already be filled
        /// when this runs.
        /// </summary>
        void Start()
        {
            lHand_animator = lHand_obj.GetComponent<Animator>();
            rHand_animator = rHand_obj.GetComponent<Animator>();

            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            lHand_damage_info = lHand_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            rHand_damage_info = rHand_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            body_damage_info = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Exactly one hero gets the slower set; any other count, including zero, gets the
            // faster set with a 2.5 second bottom smash.
            if (ddSystem.heros.Count == 1)
            {
                atk_charge_top_interval = 5.5f;
                atk_smash_top_interval = 3;
                atk_charge_middle_interval = 5.5f;
                atk_bullet_middle_interval = 4f;
                atk_charge_bottom_interval = 5.5f;
                atk_smash_bottom_interval = 3;
            }
            else
            {
                atk_charge_top_interval = 5;
                atk_smash_top_interval = 3;
                atk_charge_middle_interval = 5;
                atk_bullet_middle_interval = 4f;
                atk_charge_bottom_interval = 5;
                atk_smash_bottom_interval = 2.5f;
            }


            // Random.Range with a float bound returns a float in [1, interval], so the first
            // attacks are staggered instead of all firing together; these draws use the intervals
            // before the Nightmare scaling below.
            atk_charge_top_timer = Random.Range(1, atk_charge_top_interval);
            atk_smash_top_timer = Random.Range(1, atk_smash_top_interval);
            atk_charge_middle_timer = Random.Range(1, atk_charge_middle_interval);
            atk_bullet_middle_timer = Random.Range(1, atk_bullet_middle_interval);
            atk_charge_bottom_timer = Random.Range(1, atk_charge_bottom_interval);
            atk_smash_bottom_timer = Random.Range(1, atk_smash_bottom_interval);

            atk_charge_top_damage_factor = 0.85f;
            atk_smash_top_damage_factor = 0.9f;
            atk_bullet_middle_damage_factor = 0.7f;
            atk_charge_bottom_damage_factor = 0.85f;
            atk_smash_bottom_damage_factor = 1.0f;
            atk_evil_explosion_damage_factor = 0.75f;

            atk_suit_targets = new List<Creature>();


            // Nightmare shortens cooldowns: charges and the bullet by 30 percent and smashes by 40
            // percent, so 5.5 becomes 3.85 and 2.5 becomes 1.5.
            if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)
            {
                atk_charge_top_interval *= 0.7f;
                atk_charge_middle_interval *= 0.7f;
                atk_charge_bottom_interval *= 0.7f;
                atk_bullet_middle_interval *= 0.7f;

                atk_smash_top_interval *= 0.6f;
                atk_smash_bottom_interval *= 0.6f;
            }
        }

        /// <summary>
        /// Four seconds after it is started, lets Update begin acting.
        /// </summary>
        IEnumerator BeginDelay()
        {
            yield return new WaitForSeconds(4);
            isBegin = true;
            Debug.Log("boss p2 begin");
        }

        /// <summary>
        /// Server-only per-frame driver; clients only receive the RPCs and animation results.
        /// </summary>
        void Update()
        {
            if (!isServer)
            {
                return;
            }
            if (!isBegin)
            {
                return;
            }
            // Waits until the body has left its born state before any UI swap or attack.
            if (!monsterAnim.isNotInState("born"))
            {
                return;
            }
            // Runs before the death check, so the UI is swapped even if the boss is already dead
            // on that frame.
            if (!isChangeBossUI)
            {
                isChangeBossUI = true;
                ChangeBossUI();
            }

            if (isBossDie)
            {
                return;
            }

            // Death is handled once: isBossDie is set here, so from the next frame Update returns
            // early; UpdateAtk still runs in this frame.
            if (!monster.isAlive)
            {
                isBossDie = true;
                monsterAnim.die();
                lHand_animator.CrossFade("die", 0.1f);
                rHand_animator.CrossFade("die", 0.1f);

                // Disables the body's BoxCollider2D, if there is one, so the corpse no longer
                // blocks or collides.
                if (monster.BodyTransform != null)
                {
                    BoxCollider2D box = monster.BodyTransform.GetComponent<BoxCollider2D>();
                    if (box != null)
                    {
                        box.enabled = false;
                        box.isTrigger = false;
                    }
                }

                StartCoroutine(dropSoulDelay());
            }

            UpdateAtk();
        }

        /// <summary>
        /// Waits 5 seconds after death, then scatters souls around a point 1.2 left of and 0.8
        /// below the boss and unlocks items half a second later.
        /// </summary>
        IEnumerator dropSoulDelay()
        {
            yield return new WaitForSeconds(5);

            Vector3 soul_p = transform.position;
            soul_p.x = soul_p.x - 1.2f;
            soul_p.y = soul_p.y - 0.8f;

            if (isServer && monster.m_dropSoulNum != 0)
            {
                for (int i = 0; i < monster.m_dropSoulNum; i++)
                {
                    // Range(0, 100) gives 0 to 99, so m_dropSoulProb works as a percentage: a
                    // value of 30 passes for 30 of the 100 results.
                    int random = UnityEngine.Random.Range(0, 100);
                    if (random < monster.m_dropSoulProb)
                    {
                        Soul soul = ddSystem.soulMgr.GetSoul();
                        Vector3 temp = soul_p;
                        // Each soul gets its own position jitter of up to 1 on x and 0.5 on y and
                        // a random launch speed of up to 6 and 3.
                        temp.x += UnityEngine.Random.Range(-1.0f, 1.0f);
                        temp.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                        soul.transform.position = temp;

                        soul.gameObject.SetActive(true);
                        DropEntity dropEntity = soul.GetComponent<DropEntity>();
                        float x_speed = UnityEngine.Random.Range(-6.0f, 6.0f);
                        float y_speed = UnityEngine.Random.Range(-3.0f, 3.0f);
                        dropEntity.SetSpeed(x_speed, y_speed);

                        // The soul is spawned on the network before RpcDrop is called, because a
                        // UNet ClientRpc on an object needs that object to exist on the clients.
                        NetworkServer.Spawn(soul.gameObject);
                        dropEntity.RpcDrop();
                    }
                }
            }

            // Big souls skip the probability roll, so exactly m_dropBigSoulNum of them drop.
            if (isServer && monster.m_dropBigSoulNum != 0)
            {
                for (int i = 0; i < monster.m_dropBigSoulNum; i++)
                {
                    Soul soul = ddSystem.soulMgr.GetBigSoul();
                    Vector3 temp = soul_p;
                    temp.x += UnityEngine.Random.Range(-1.0f, 1.0f);
                    temp.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                    soul.transform.position = temp;

                    soul.gameObject.SetActive(true);
                    DropEntity dropEntity = soul.GetComponent<DropEntity>();
                    float x_speed = UnityEngine.Random.Range(-6.0f, 6.0f);
                    float y_speed = UnityEngine.Random.Range(-3.0f, 3.0f);
                    dropEntity.SetSpeed(x_speed, y_speed);

                    NetworkServer.Spawn(soul.gameObject);
                    dropEntity.RpcDrop();
                }
            }

            yield return new WaitForSeconds(0.5f);
            monster.ItemUnLock();
        }



        /// <summary>
        /// Looks up BossStageCtrl and UI_Root by name and hands both a one-element list holding
        /// this monster.
        /// </summary>
        void ChangeBossUI()
        {
            BossStageCtrl bossStageCtrl = GameObject.Find("BossStageCtrl").GetComponent<BossStageCtrl>();
            List<Monster> monsters = new List<Monster>();
            monsters.Add(monster);

            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();

            bossStageCtrl.ChanegBoss(monsters);
            uiMgr.bossUICtrl.ChangeBoss(monsters);
        }


        /// <summary>
        /// Picks the target and chooses attacks; it is called every server frame while the boss is
        /// alive.
        /// </summary>
        void UpdateAtk()
        {
            doAtk_timer -= Time.deltaTime;
            // Re-targeting happens only while the action gap has run out, so the target stays
            // fixed during the one second after an attack.
            if (doAtk_timer < 0)
            {
                atk_target = null;
                atk_suit_targets.Clear();
                for (int i = 0; i < ddSystem.stageCtrl.cur_stage.hero_layer.childCount; i++)
                {
                    Transform child = ddSystem.stageCtrl.cur_stage.hero_layer.GetChild(i);
                    if (child != null)
                    {
                        Creature creature = child.GetComponent<Creature>();
                        if (creature != null)
                        {
                            if (creature.isAlive)
                            {
                                atk_suit_targets.Add(creature);
                            }
                        }
                    }
                }

                // With no living hero the whole method returns, so no cooldowns tick and no attack
                // starts that frame.
                if (atk_suit_targets.Count == 0)
                {
                    return;
                }
                atk_target = atk_suit_targets[Random.Range(0, atk_suit_targets.Count)].transform;
                if (atk_target == null)
                {
                    return;
                }
            }


            // Body and both hands are checked through the full path hash of their layer 0 state;
            // the two regions below need different hand states, so at most one of them acts in a
            // frame.
            AnimatorStateInfo body_asi = monsterAnim.animator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo lhand_asi = lHand_animator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo rhand_asi = rHand_animator.GetCurrentAnimatorStateInfo(0);

            #region 都待机的情况
            if (body_asi.fullPathHash == Animator.StringToHash("Base Layer.idle") &&
                lhand_asi.fullPathHash == Animator.StringToHash("Base Layer.idle") &&
                rhand_asi.fullPathHash == Animator.StringToHash("Base Layer.idle"))
            {
                // When all three parts are idle, all six cooldowns tick.
                atk_charge_top_timer -= Time.deltaTime;
                atk_smash_top_timer -= Time.deltaTime;
                atk_charge_middle_timer -= Time.deltaTime;
                atk_bullet_middle_timer -= Time.deltaTime;
                atk_charge_bottom_timer -= Time.deltaTime;
                atk_smash_bottom_timer -= Time.deltaTime;

                if (doAtk_timer < 0)
                {
                    // The height band decides which picker runs, using the world y of the two
                    // threshold transforms; a target exactly at a threshold falls into the lower
                    // band.
                    if (atk_target.position.y > boss_atk_top_p.position.y)
                    {
                        UpdateAtkTop();
                    }
                    else if (atk_target.position.y > boss_atk_bottom_p.position.y)
                    {
                        UpdateAtkMiddle();
                    }
                    else
                    {
                        UpdateAtkBottom();
                    }
                }
            }
            #endregion

            #region Body待机,手1 充电 或 手2 充电
            // While a hand is charging in attack0 and the body is idle, only the middle charge and
            // bullet cooldowns tick, so the body can act alongside the hand.
            if (body_asi.fullPathHash == Animator.StringToHash("Base Layer.idle"))
            {
                if (lhand_asi.fullPathHash == Animator.StringToHash("Base Layer.attack0") ||
                    rhand_asi.fullPathHash == Animator.StringToHash("Base Layer.attack0"))
                {
                    atk_charge_middle_timer -= Time.deltaTime;
                    atk_bullet_middle_timer -= Time.deltaTime;

                    if (doAtk_timer < 0)
                    {
                        float x_distance = Mathf.Abs(transform.position.x - atk_target.position.x);
                        // Beyond 8 units the bullet is tried first and the middle charge is the
                        // fallback; nearer, only the charge is tried.
                        if (x_distance > 8)
                        {
                            UpdateMiddleBullet();
                            UpdateMiddleCharge();
                        }
                        else
                        {
                            UpdateMiddleCharge();
                        }
                    }
                }
            }
            #endregion

        }

        /// <summary>
        /// For targets above the top point: each helper returns early once another has fired in
        /// this call, so the call order decides which ready attack takes precedence.
        /// </summary>
        void UpdateAtkTop()
        {
            #region 目标距离判定 和前进方向判定

            float x_distance = Mathf.Abs(transform.position.x - atk_target.position.x);
            // Beyond 6 units, top charge and bullet are tried in random order and the top smash is
            // the fallback; nearer, charge and smash are tried in random order.
            if (x_distance > 6)
            {
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    UpdateTopCharge();
                    UpdateMiddleBullet();
                }
                else
                {
                    UpdateMiddleBullet();
                    UpdateTopCharge();
                }
                UpdateTopSmash();
            }
            else
            {
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    UpdateTopCharge();
                    UpdateTopSmash();
                }
                else
                {
                    UpdateTopSmash();
                    UpdateTopCharge();
                }
            }

            #endregion
        }
        /// <summary>
        /// For targets in the middle band; the same early-return rule means the first ready attack
        /// in the order wins.
        /// </summary>
        void UpdateAtkMiddle()
        {
            #region 目标距离判定 和前进方向判定

            float x_distance = Mathf.Abs(transform.position.x - atk_target.position.x);
            if (x_distance > 6)
            {
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    UpdateMiddleCharge();
                    UpdateMiddleBullet();
                }
                else
                {
                    UpdateMiddleBullet();
                    UpdateMiddleCharge();
                }
                UpdateTopSmash();
            }
            else
            {
                // When close, this splits on world y above or below 0, not on the threshold
                // points: above uses the top smash, below uses the bottom smash with the top smash
                // as fallback.
                if (atk_target.position.y > 0)
                {
                    int random = Random.Range(0, 2);
                    if (random == 0)
                    {
                        UpdateMiddleCharge();
                        UpdateTopSmash();
                    }
                    else
                    {
                        UpdateTopSmash();
                        UpdateMiddleCharge();
                    }
                }
                else
                {
                    int random = Random.Range(0, 2);
                    if (random == 0)
                    {
                        UpdateMiddleCharge();
                        UpdateBottomSmash();
                    }
                    else
                    {
                        UpdateBottomSmash();
                        UpdateMiddleCharge();
                    }
                    UpdateTopSmash();
                }
            }

            #endregion
        }
        /// <summary>
        /// For targets below the bottom point; mirrors UpdateAtkTop with the right-hand bottom
        /// charge and bottom smash, and always ends with the top smash as fallback.
        /// </summary>
        void UpdateAtkBottom()
        {
            #region 目标距离判定 和前进方向判定

            float x_distance = Mathf.Abs(transform.position.x - atk_target.position.x);
            if (x_distance > 6)
            {
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    UpdateBottomCharge();
                    UpdateMiddleBullet();
                }
                else
                {
                    UpdateMiddleBullet();
                    UpdateBottomCharge();
                }
                UpdateTopSmash();
            }
            else
            {
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    UpdateBottomCharge();
                    UpdateBottomSmash();
                }
                else
                {
                    UpdateBottomSmash();
                    UpdateBottomCharge();
                }
                UpdateTopSmash();
            }

            #endregion
        }


        /// <summary>
        /// The left hand charges; both the shared gap and this attack's own cooldown must have run
        /// out.
        /// </summary>
        void UpdateTopCharge()
        {
            if (doAtk_timer > 0)
            {
                return;
            }

            if (atk_charge_top_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_charge_top_timer = atk_charge_top_interval;

            lHand_animator.CrossFade("attack0", 0.1f);
            // Left-hand damage is sent to clients as attack times 0.85, hardness 25, width 1.2,
            // knock-back 0.3 and fall distance 1.
            RpcSetLhandDamageInfo((int)(monster.propertiesInspector.attack * atk_charge_top_damage_factor), 25, 1.2f, 0.3f, 1);
        }
        /// <summary>
        /// Plays the body's attack2 but sets the left hand's damage values, since the left hand
        /// carries the smash (see EvtDoSmashTop).
        /// </summary>
        void UpdateTopSmash()
        {
            if (doAtk_timer > 0)
            {
                return;
            }
            if (atk_smash_top_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_smash_top_timer = atk_smash_top_interval;

            monsterAnim.attack2();
            RpcSetLhandDamageInfo((int)(monster.propertiesInspector.attack * atk_smash_top_damage_factor), 25, 1.0f, 0.5f, 1.5f);
        }

        /// <summary>
        /// Plays the body's attack0 and sends no damage info; the damage of this attack comes from
        /// the explosions EvtChargeMiddleExplosion starts.
        /// </summary>
        void UpdateMiddleCharge()
        {
            if (doAtk_timer > 0)
            {
                return;
            }

            if (atk_charge_middle_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_charge_middle_timer = atk_charge_middle_interval;
            monsterAnim.attack0();
        }
        /// <summary>
        /// Plays the body's attack1; the bullet and its damage are created in EvtBulletMiddleCast
        /// and RpcBornBullet.
        /// </summary>
        void UpdateMiddleBullet()
        {
            if (doAtk_timer > 0)
            {
                return;
            }

            if (atk_bullet_middle_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_bullet_middle_timer = atk_bullet_middle_interval;
            monsterAnim.attack1();
        }

        /// <summary>
        /// The right hand charges with a wider width, 1.6, than the top charge.
        /// </summary>
        void UpdateBottomCharge()
        {
            if (doAtk_timer > 0)
            {
                return;
            }

            if (atk_charge_bottom_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_charge_bottom_timer = atk_charge_bottom_interval;

            rHand_animator.CrossFade("attack0", 0.1f);
            RpcSetRhandDamageInfo((int)(monster.propertiesInspector.attack * atk_charge_bottom_damage_factor), 25, 1.6f, 0.3f, 1);
        }
        /// <summary>
        /// Plays the body's attack3 and gives the right hand a very wide damage width of 8 for the
        /// smash started by EvtDoSmashBottom.
        /// </summary>
        void UpdateBottomSmash()
        {
            if (doAtk_timer > 0)
            {
                return;
            }
            if (atk_smash_bottom_timer > 0)
            {
                return;
            }

            doAtk_timer = 1.0f;//动作间隔
            atk_smash_bottom_timer = atk_smash_bottom_interval;

            monsterAnim.attack3();
            RpcSetRhandDamageInfo((int)(monster.propertiesInspector.attack * atk_smash_bottom_damage_factor), 25, 8.0f, 0.5f, 1.5f);
        }

        #region 伤害接口部分
        /// <summary>
        /// Called on the server, runs on every client and copies the values into the left hand's
        /// damage object there.
        /// </summary>
        [ClientRpc]
        private void RpcSetLhandDamageInfo(int damage, int hardvalue, float damageWidth, float backDis, float fellDis)
        {
            lHand_damage_info.damage = damage;

            lHand_damage_info.hard_value = hardvalue;
            lHand_damage_info.damage_width = damageWidth;
            lHand_damage_info.back_dis = backDis;
            lHand_damage_info.fell_dowm_dis = fellDis;
        }
        /// <summary>
        /// Same as the left-hand version but for the right hand's damage object.
        /// </summary>
        [ClientRpc]
        private void RpcSetRhandDamageInfo(int damage, int hardvalue, float damageWidth, float backDis, float fellDis)
        {
            rHand_damage_info.damage = damage;

            rHand_damage_info.hard_value = hardvalue;
            rHand_damage_info.damage_width = damageWidth;
            rHand_damage_info.back_dis = backDis;
            rHand_damage_info.fell_dowm_dis = fellDis;
        }

        #endregion

        /// <summary>
        /// Starts the explosion wave only on the server; clients receive the explosions through
        /// RpcBornDemonExplosion.
        /// </summary>
        private void EvtChargeMiddleExplosion()
        {
            if (isServer)
            {
                StartCoroutine(EumeratorChargeMiddleExplosion());
            }
        }

        /// <summary>
        /// Builds 30 points, 10 columns 1.5 apart from x -2 to -15.5 and rows at y 0.3, -0.5 and
        /// -1.3 relative to the boss, and sends them one column at a time.
        /// </summary>
        IEnumerator EumeratorChargeMiddleExplosion()
        {
            if (isServer)
            {
                List<Vector3> explosion_list = new List<Vector3>();
                #region 爆炸列表生成
                for (int i = 0; i < 10; i++)
                {
                    explosion_list.Add(new Vector3(-2 - i * 1.5f, 0.3f));
                    explosion_list.Add(new Vector3(-2 - i * 1.5f, -0.5f));
                    explosion_list.Add(new Vector3(-2 - i * 1.5f, -1.3f));
                }
                #endregion
                int e_damage = (int)(monster.propertiesInspector.attack * atk_evil_explosion_damage_factor);


                float wait_time = 0.33f;
                for (int i = 0; i < explosion_list.Count; i++)
                {
                    // Pauses before each new column, and each pause is 0.02 shorter than the one
                    // before: 0.33, 0.31 down to 0.17, nine pauses that add up to 2.25 seconds.
                    if (i != 0 && i % 3 == 0)
                    {
                        yield return new WaitForSeconds(wait_time);
                        wait_time -= 0.02f;
                    }
                    // Offsets are added to the boss position at send time, so the wave follows the
                    // boss if it moves.
                    RpcBornDemonExplosion(explosion_list[i] + transform.position, e_damage);
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Server-only; aims a bullet near the current target with a random offset of -2.5 to 2.0
        /// on x and ±0.5 on y.
        /// </summary>
        private void EvtBulletMiddleCast()
        {
            if (!isServer)
            {
                return;
            }
            if (atk_target == null)
            {
                return;
            }
            Vector3 tPos = atk_target.position;
            tPos.x += Random.Range(-2.5f, 2.0f);
            tPos.y += Random.Range(-0.5f, 0.5f);
            RpcBornBullet(body_damage_info.transform.position, tPos);
        }
        /// <summary>
        /// Every client creates its own bullet locally, with no network spawn, under the stage's
        /// temp_objs_layer.
        /// </summary>
        [ClientRpc]
        void RpcBornBullet(Vector3 born_pos, Vector3 t_pos)
        {
            GameObject bullet = GameObject.Instantiate(bullet_prefab) as GameObject;
            bullet.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            bullet.transform.position = born_pos;
            Entity bullet_entity = bullet.GetComponent<Entity>();
            // The bullet faces right only if the target is strictly to its right; equal x faces
            // left.
            if (t_pos.x > bullet.transform.position.x)
            {
                bullet_entity.changeDir(1);
            }
            else
            {
                bullet_entity.changeDir(-1);
            }
            Anim_MagicCrystal_Bullet anim_script = bullet.GetComponent<Anim_MagicCrystal_Bullet>();
            anim_script.SendMessage("MsgSetupAttackPos", t_pos);
            anim_script.born_height = bullet_start_height;
            anim_script.speed = 10;

            DamageInfo bullet_damage = bullet.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            bullet_damage.tag = "eDamage_collider";
            // Bullet damage is worked out on each client from the monster's attack, for example 55
            // times 0.7 gives 38.
            bullet_damage.damage = (int)(monster.propertiesInspector.attack * atk_bullet_middle_damage_factor);
        }

        /// <summary>
        /// Starts the left hand's attack1 state; no server check, so it runs wherever it is
        /// invoked.
        /// </summary>
        private void EvtDoSmashTop()
        {
            lHand_animator.CrossFade("attack1", 0.1f);
        }
        private void EvtDoSmashBottom()
        {
            rHand_animator.CrossFade("attack1", 0.1f);
        }

        /// <summary>
        /// Server-only; rolls a grid of world-space cells, not cells relative to the boss, around
        /// the target and spawns an explosion in each cell that passes the roll.
        /// </summary>
        public void EvtTopSmashExplosion()
        {
            if (!isServer)
            {
                return;
            }
            int e_damage = (int)(monster.propertiesInspector.attack * atk_evil_explosion_damage_factor);

            // Mode 0 and Nightmare are the only modes handled; any other mode spawns nothing.
            if ((int)GameDifficultyMode.getSingleton().Mode == 0)
            {
                // x runs from -2 to 14 and y from -3 to 2, giving 102 cells; each passes a 50
                // percent roll and must be closer than 6 to the target by MyMath.DistanceYHalf.
                for (int x = -2; x < 15; x++)
                {
                    for (int y = -3; y < 3; y++)
                    {
                        int random = UnityEngine.Random.Range(0, 100);
                        if (random < 50)
                        {
                            Vector3 explosion_p = new Vector3((float)x, (float)y, 0);
                            Vector3 hero_p = Vector3.zero;
                            // Without a target the distance is measured from the world origin.
                            if (atk_target != null)
                            {
                                hero_p = atk_target.position;
                            }
                            float distance = MyMath.DistanceYHalf(explosion_p, hero_p);


                            if (distance < 6)
                            {
                                RpcBornDemonExplosion(explosion_p, e_damage);
                            }
                        }
                    }
                }
            }
            else if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)//Nightmare 更难
            {
                for (int x = -2; x < 15; x++)
                {
                    for (int y = -3; y < 3; y++)
                    {
                        int random = UnityEngine.Random.Range(0, 100);
                        // In Nightmare, cells pass 70 percent of rolls and the column x == -2
                        // always passes, and the distance limit rises to 7.
                        if (random < 70 || x == -2)
                        {
                            Vector3 explosion_p = new Vector3((float)x, (float)y, 0);
                            Vector3 hero_p = Vector3.zero;
                            if (atk_target != null)
                            {
                                hero_p = atk_target.position;

                            }
                            float distance = MyMath.DistanceYHalf(explosion_p, hero_p);

                            if (distance < 7)
                            {
                                RpcBornDemonExplosion(explosion_p, e_damage);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Every client takes a demon_power_explode effect from its effects manager, places it and
        /// sets its damage and enemy damage tag.
        /// </summary>
        [ClientRpc]
        void RpcBornDemonExplosion(Vector3 target_p, int damage)
        {
            GameObject item = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
            item.transform.position = target_p;
            DamageInfo damageData = item.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            damageData.damage = damage;
            damageData.tag = "eDamage_collider";
        }

        /// <summary>
        /// Turns off every BoxCollider2D under the common move collider object, turns on the skull
        /// collider, and blocks player input until EvtDieOver.
        /// </summary>
        void EvtDie()
        {
            BoxCollider2D[] boxes = common_move_collider_obj.GetComponentsInChildren<BoxCollider2D>();
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].enabled = false;
            }
            skull_move_collider.enabled = true;

            ddSystem.inputCtrl.IgnoreInput(true);

        }
        /// <summary>
        /// Gives input back, asks each hero's move handler to reset its direction, shows the way
        /// tip and moves the first exit way to (18, 0, 0); exit_ways must have at least one entry.
        /// </summary>
        void EvtDieOver()
        {
            ddSystem.inputCtrl.IgnoreInput(false);
            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                ddSystem.heros[i].moveHandler.needResetDir = true;
            }
            way_tip_effect_obj.gameObject.SetActive(true);
            Transform exit_way_p = ddSystem.stageCtrl.cur_stage.exit_ways[0].transform;
            exit_way_p.transform.position = new Vector3(18, 0, 0);
        }
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void BossDie()
        {
            base.BossDie();
        }

        /// <summary>
        /// Restarts the screen cover's born state from the start on layer 0.
        /// </summary>
        private void flashScreen()
        {
            screen_cover.Play("born",0,0);
        }

        private enum BossState
        {
            Idle,
            Atk
        }
    }
}
