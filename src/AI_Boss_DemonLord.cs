/*
 * Drives a networked multi-phase boss through an intro dialogue, three movement states and a
 * scripted hand-off after death. Update runs on the server only. It waits until every hero is
 * within 14 units, then each frame steps the On_Platform, Fly (with an alternate corner pattern)
 * or Walk routine. Those routines pick a target, steer through the Monster's moveHandler offsets
 * and start attacks through MonsterAnim. A state is left by playing "discover" and setting
 * m_isStateChanging; the ClientRpc override methods then swap the animator controller, set m_state
 * and clear the flag on each client. Bullets and explosions are built per client inside
 * ClientRpcs, with damage scaled from the boss's attack. After death the boss flies to
 * phase_3_pos, the heroes are walked into place, a dialogue plays, and EvtTurnToP2 activates the
 * next boss's parts.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{

    /// <summary>
    /// Subclass of BossAI that hooks StartAnim, PaintingEnd and BossDie for the intro and death
    /// sequences and runs the fight from its own Update; its state routines talk to each other only
    /// through the fields below and the animator state names idle, move, discover, attack0 and
    /// attack1.
    /// </summary>
    public class AI_Boss_DemonLord : BossAI
    {
        public AnimationClip idle;
        public AnimationClip idle_On_Platform;
        public AnimationClip fly_idle;
        public AnimationClip flying;
        public AnimationClip landing;
        public AnimationClip changePhase_1;
        public AnimationClip phase_1_atk;
        public AnimationClip charge_shoot;
        public AnimationClip combo_shoot;
        public AnimationClip evil_explosion;
        public AnimationClip flying_atk_charge;
        public AnimationClip flying_atk_bullet;


        /// <summary>
        /// Prefabs chosen by the weighted roll in UpdateFly and UpdateWalk and handed to
        /// SpawnDemon.
        /// </summary>
        public GameObject demon_soldier;
        public GameObject demon_mage;
        public GameObject demon_imp;
        public GameObject demon_dog;

        public BoxCollider2D summon_area;
        /// <summary>
        /// Spawn point for demons summoned during Fly and Walk, which only happens while more than
        /// one hero is present.
        /// </summary>
        public Transform join_pos;

        /// <summary>
        /// Enabled in Update at the moment the fight begins, together with the camera range from
        /// cam_limit.
        /// </summary>
        public BoxCollider2D air_wall;
        /// <summary>
        /// x is written to the camera controller's cam_min_x and y to cam_max_x when the fight
        /// begins.
        /// </summary>
        public Vector2 cam_limit;

        /// <summary>
        /// Set true at the end of BeforeBossPainting or by PaintingEnd; Update returns at once
        /// until then.
        /// </summary>
        private bool m_isStart;
        /// <summary>
        /// Latched once monster.isAlive goes false; the state logic still runs in that frame and
        /// Update stops on every later frame.
        /// </summary>
        private bool m_isBossDIe;

        //Common
        enum BossState
        {
            /// <summary>
            /// None means the fight has not begun; Update moves to On_Platform only when the hero
            /// proximity check passes.
            /// </summary>
            None,
            On_Platform,
            Fly,
            Walk,
        }
        BossState m_state;
        /// <summary>
        /// True from the moment a state's exit animation starts until one of the ClientRpc override
        /// methods clears it; while true the state routines skip their normal movement and attacks.
        /// </summary>
        private bool m_isStateChanging;

        private Monster monster;
        private MonsterAnim monsterAnim;
        private DDSystem ddSystem;
        /// <summary>
        /// Damage object on the boss body; EvtWalkCastBullet uses its position as the walk bullet's
        /// spawn point.
        /// </summary>
        private DamageInfo m_damageInfo;

        //共通
        private Transform atk_target;
        /// <summary>
        /// Countdown to the next nearest-hero lookup, shared by the Fly, corner and Walk routines,
        /// each of which reloads it to one second.
        /// </summary>
        private float reset_target_timer;

        /// <summary>
        /// Boss position cached at the top of each Update pass; the bounds and vertical-gap checks
        /// read this copy, while steering reads transform.position.
        /// </summary>
        private Vector3 m_boss_pos;

        //Before paint Talking
        public List<DictionaryOfGameLanguageAndString> m_startDialog;
        /// <summary>
        /// Index of the next line in m_startDialog; NextStartDialog post-increments it, so with
        /// three lines it goes 0, 1, 2, 3 and IsEndStartDialog turns true at 3.
        /// </summary>
        private int m_currentStartDialogIndex;
        /// <summary>
        /// Returns the current line in the game's language and advances; callers test
        /// IsEndStartDialog first, because an index equal to Count is out of the list's range.
        /// </summary>
        private string NextStartDialog()
        {
            return m_startDialog[m_currentStartDialogIndex++][GameSettingMgr.singleton.language];
        }
        private bool IsEndStartDialog()
        {
            if (m_currentStartDialogIndex >= m_startDialog.Count)
                return true;
            else
                return false;
        }

        public List<DictionaryOfGameLanguageAndString> m_deadDialog;
        /// <summary>
        /// Same scheme for m_deadDialog, consumed by BeginP2Talking; with an empty list
        /// IsEndDeadDialog is true at once and the boss says nothing.
        /// </summary>
        private int m_currentDeadDialogIndex;
        private string NextDeadDialog()
        {
            return m_deadDialog[m_currentDeadDialogIndex++][GameSettingMgr.singleton.language];
        }
        private bool IsEndDeadDialog()
        {
            if (m_currentDeadDialogIndex >= m_deadDialog.Count)
                return true;
            else
                return false;
        }

        //OnPlatform
        public AnimatorOverrideController OnPlatform_ovrd;

        /// <summary>
        /// Swapped onto the animator by RpcOvrdToFlyAnim and RpcOvrdToWalkAnim, so the same state
        /// names (idle, attack0, attack1) play each state's own clips.
        /// </summary>
        public AnimatorOverrideController fly_ovrd;
        public AnimatorOverrideController walk_ovrd;

        /// <summary>
        /// Base seconds between summons; Start sets 8 for one hero and 5 otherwise, and each reload
        /// multiplies it by a random factor.
        /// </summary>
        private float join_demon_interval;
        private float join_demon_timer;

        /// <summary>
        /// Base seconds between platform attacks, 4 with one hero and 3 otherwise;
        /// platform_atk_timer starts at zero, so the first attack fires on the first On_Platform
        /// frame.
        /// </summary>
        private float platform_atk_interval;
        private float platform_atk_timer;//普通攻击


        /// <summary>
        /// Multiplies the boss's attack for the platform explosion: attack 50 gives (int)(50 *
        /// 1.2f) = 60.
        /// </summary>
        private float phase_1_atk_damage_factor;

        
        //Fly
        private float fly_timer;

        /// <summary>
        /// Handed to every fly bullet as its born_height.
        /// </summary>
        private float fly_bullet_height = 3.5f;
        private float fly_bullet_interval;
        private float fly_bullet_timer;

        private float fly_charge_interval;
        private float fly_charge_timer;
        public GameObject fly_bullet_prefab;
        /// <summary>
        /// Set to 1 in Start, so a fly bullet deals the boss's full attack.
        /// </summary>
        private float fly_bullet_damage_factor;

        /// <summary>
        /// Base flying speed of 4, scaled by the routines: 1.5x toward a bounds point, 2x away from
        /// the target, 2.5x toward a corner.
        /// </summary>
        private float fly_speed;

        /// <summary>
        /// x is the left and y the right bound of the area kept while flying; the Walk routine
        /// reuses the same bounds.
        /// </summary>
        public Vector2 fly_limit_x;
        /// <summary>
        /// x is the lowest and y the highest allowed height; used both to clamp picked points and
        /// to cancel vertical offsets beyond the band.
        /// </summary>
        public Vector2 fly_limit_y;

        /// <summary>
        /// Fly movement flags; the if/else chain in UpdateFly follows only one of to-point, rest,
        /// to-target and away-from-target per frame, in that priority.
        /// </summary>
        private bool is_fly_to_p;
        private Vector3 fly_to_p;

        private bool is_fly_rest;
        private float fly_rest_timer;

        private bool is_fly_to_t;
        private bool is_fly_away_t;

        /// <summary>
        /// Reused buffer of candidate aim points; EvtFlyBulletAtk creates it on first use and
        /// clears it on each call.
        /// </summary>
        private List<Vector3> suit_bullet_pos_list;


        //Another Fly
        public bool isAnother_fly;

        /// <summary>
        /// Set while the corner pattern's charge plays; on the next idle frame UpdateAnotherFly
        /// clears isAnother_fly so UpdateFly takes over.
        /// </summary>
        private bool ready_to_normal;

        /// <summary>
        /// isToCorner and to_corner_p steer the corner pattern to one of the two corner_list points
        /// before it attacks.
        /// </summary>
        private bool isToCorner;
        private List<Vector2> corner_list;
        private Vector2 to_corner_p;

        /// <summary>
        /// One-shot requests consumed on an idle frame: a bullet after reaching the corner, then a
        /// charge after the bullet attack; fly_charge_dir holds that charge's dash direction.
        /// </summary>
        private bool fly_do_bullet;
        private bool fly_do_charge;
        private Vector2 fly_charge_dir;


        //Walk
        private float walk_timer;
        private float walk_bullet_interval;
        private float walk_bullet_timer;
        private float walk_charge_interval;
        private float walk_charge_timer;
        /// <summary>
        /// About 0.9 of the boss's attack, truncated to an int when the walk bullet is armed.
        /// </summary>
        private float walk_bullet_damage_factor;
        public GameObject walk_bullet_prefab;

        private bool is_walk_rest;
        private float walk_rest_timer;

        private bool is_walk_to_p;

        private bool is_walk_to_t;
        private bool is_walk_away_t;

        /// <summary>
        /// Return point chosen when the boss crosses a side bound during Walk, at the target's
        /// height.
        /// </summary>
        private Vector2 walk_to_p;

        /// <summary>
        /// Base walking speed of 4, scaled 1.3x toward a return point and 1.1x when backing away.
        /// </summary>
        private float walk_speed;

        /// <summary>
        /// Reloaded to 0.2 s when a walk attack starts; while positive, movement decisions run in
        /// idle but not in move.
        /// </summary>
        private float walk_beginAtk_timer;

        //phase2_3
        public Transform phase_3_pos;
        /// <summary>
        /// World positions EvtTurnToP2 moves the three next-phase parts to; until then Start parks
        /// them at (30, 0, 0).
        /// </summary>
        public Vector3 p2_body_pos;
        public Vector3 p2_lHand_pos;
        public Vector3 p2_rHand_pos;
        public GameObject p2_body;
        public GameObject p2_lHand;
        public GameObject p2_rHand;
        public GameObject p2_environment;

        /// <summary>
        /// Lines one random hero says before the boss's death dialogue; CmdBeginP2Talking picks the
        /// index.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> player_dialog;
        /// <summary>
        /// Keeps CmdBeginP2Talking to one run, since every client's local hero sends the request.
        /// </summary>
        private bool isBeginP2Talking;


        /// <summary>
        /// Caches components, then sets attack pacing from the hero count: a lone hero gets longer
        /// intervals, e.g. summons every 8 s base instead of 5 and platform attacks every 4 s
        /// instead of 3.
        /// </summary>
        private void Start()
        {
            monster = GetComponent<Monster>();
            monsterAnim = GetComponent<MonsterAnim>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            m_damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // The hero count is read only here, so the intervals stay as set even if the number of
            // heroes changes later.
            int hero_count = ddSystem.heros.Count;
            if (hero_count == 1)
            {
                join_demon_interval = 8f;
                platform_atk_interval = 4f;
                fly_bullet_interval = 2.5f;
                fly_charge_interval = 3.5f;
                walk_bullet_interval = 3.5f;
                walk_charge_interval = 6f;
            }
            else
            {
                join_demon_interval = 5f;
                platform_atk_interval = 3f;
                fly_bullet_interval = 2.5f;
                fly_charge_interval = 3.3f;
                walk_bullet_interval = 3.3f;
                walk_charge_interval = 5.5f;
            }
            phase_1_atk_damage_factor = 1.2f;

            fly_bullet_damage_factor = 1f;

            // Starting countdowns shorter than a full interval, so the first fly bullet can come
            // after 0.3 s and the first fly charge after 5 s.
            join_demon_timer = 1f;
            fly_bullet_timer = 0.3f;
            fly_charge_timer = 5f;
            walk_bullet_timer = 0.5f;
            walk_charge_timer = 3f;
            walk_bullet_damage_factor = 0.9f;

            fly_speed = 4f;
            walk_speed = 4f;

            // The two corners the corner pattern flies to; one is drawn at random each time the
            // pattern starts or its charge ends.
            corner_list = new List<Vector2>();
            corner_list.Add(new Vector2(17f, 0f));
            corner_list.Add(new Vector2(-1f, 0f));

            // Parks the next-phase parts at (30, 0, 0) until EvtTurnToP2 places them.
            Vector3 temp_p = new Vector3(30f, 0f, 0f);
            p2_body.transform.position = temp_p;
            p2_lHand.transform.position = temp_p;
            p2_rHand.transform.position = temp_p;
        }

        //启动动画
        public override void StartAnim()
        {
            // Base first, then the intro coroutine, which sets m_isStart when it finishes.
            base.StartAnim();
            StartCoroutine(BeforeBossPainting());
        }
        /// <summary>
        /// Shows each start line for 2 s, then idles, waits 0.8 s and cross-fades to attack1 before
        /// enabling Update; three lines take 6 + 0.8 = 6.8 s.
        /// </summary>
        IEnumerator BeforeBossPainting()
        {
            while (!IsEndStartDialog())
            {
                monsterAnim.Talking();
                monster.Talking(NextStartDialog(), true, false, false);
                yield return new WaitForSeconds(2f);
            }
            monsterAnim.animator.CrossFade("idle", 0.1f);
            monster.EndTalking();
            yield return new WaitForSeconds(0.8f);
            monsterAnim.animator.CrossFade("attack1", 0.1f);
            m_isStart = true;
        }
        /// <summary>
        /// Also enables Update, so whichever of this and the intro coroutine comes first starts the
        /// AI.
        /// </summary>
        public override void PaintingEnd()
        {
            base.PaintingEnd();
            m_isStart = true;
        }

        void Update()
        {
            // Decisions are made on the server only; clients see their effects through the
            // ClientRpc methods.
            if (!isServer) return;
            if (!m_isStart) return;
            if (m_isBossDIe) return;
            if (!monster.isAlive)
            {
                m_isBossDIe = true;
            }

            // The fight starts only when no non-null hero is farther than 14 units, so an empty or
            // all-null hero list also passes.
            bool temp_is_start = true;
            if (m_state == BossState.None)
            {
                temp_is_start = true;
                for (int i = 0; i < ddSystem.heros.Count; i++)
                {
                    if (ddSystem.heros[i] != null)
                    {
                        if (MyMath.Distance(ddSystem.heros[i].transform.position, transform.position) > 14f)
                        {
                            temp_is_start = false;
                        }
                    }
                }
                if (temp_is_start)
                {
                    m_state = BossState.On_Platform;
                    air_wall.enabled = true;
                    // Locks the camera to the cam_limit range for the rest of the fight.
                    ddSystem.camCtrl.cam_min_x = cam_limit.x;
                    ddSystem.camCtrl.cam_max_x = cam_limit.y;
                }
            }


            m_boss_pos = transform.position;
            if (m_state == BossState.On_Platform)
            {
                UpdateOnPlatform();
            }
            else if (m_state == BossState.Fly)
            {
                // isAnother_fly selects the corner pattern; either fly routine can switch it.
                if (!isAnother_fly)
                {
                    UpdateFly();
                }
                else
                {
                    UpdateAnotherFly();
                }
            }
            else if (m_state == BossState.Walk)
            {
                UpdateWalk();
            }
        }

        //Share Function
        private void OvrtToOnPlatform()
        {
            RpcOvrdToOnPlatform();
        }

        /// <summary>
        /// Controller, state and flag are set inside the ClientRpc, so each client applies them
        /// together.
        /// </summary>
        [ClientRpc]
        private void RpcOvrdToOnPlatform()
        {
            monsterAnim.animator.runtimeAnimatorController = OnPlatform_ovrd;
            m_state = BossState.On_Platform;
            m_isStateChanging = false;
        }

        /// <summary>
        /// Restores sprite sorting through BossDemonLord_sortingFront before broadcasting the Fly
        /// controller.
        /// </summary>
        private void EvtOvrdToFlyAnim()
        {
            GetComponent<BossDemonLord_sortingFront>().RecoverSortingEntity();
            RpcOvrdToFlyAnim();
        }

        /// <summary>
        /// Enters Fly on each client: 3 to 5 s until the exit check, hardness calculation off, a
        /// coin flip between the normal and corner patterns and a fresh random corner.
        /// </summary>
        [ClientRpc]
        private void RpcOvrdToFlyAnim()
        {
            monsterAnim.animator.runtimeAnimatorController = fly_ovrd;
            monsterAnim.animator.Play("idle");
            m_state = BossState.Fly;
            m_isStateChanging = false;

            fly_timer = UnityEngine.Random.Range(3f, 5f);

            monster.m_isCalculHardValue = false;
            // Integer Range(0, 2) yields 0 or 1, so each pattern has a 50% chance.
            if (UnityEngine.Random.Range(0, 2) == 0)
                isAnother_fly = true;
            else
                isAnother_fly = false;

            ready_to_normal = false;
            isToCorner = true;
            to_corner_p = corner_list[UnityEngine.Random.Range(0, corner_list.Count)];

        }

        private void EvtOvrdToWalkAnim()
        {
            RpcOvrdToWalkAnim();
        }

        /// <summary>
        /// Enters Walk with 8 to 13 s until the exit check and hardness calculation turned back on.
        /// </summary>
        [ClientRpc]
        private void RpcOvrdToWalkAnim()
        {
            monsterAnim.animator.runtimeAnimatorController = walk_ovrd;
            monsterAnim.animator.Play("idle");
            m_state = BossState.Walk;
            m_isStateChanging = false;

            walk_timer = UnityEngine.Random.Range(8f, 13f);
            monster.m_isCalculHardValue = true;
        }


        //------------OnPlatform---------------

        int t_platform_atk_type;
        /// <summary>
        /// While the exit animation plays, the boss slides left at 8 units/s once "discover" is
        /// past 75% of its length; otherwise it attacks on a timer and starts the exit when the
        /// monster layer holds exactly four children and the boss is idle.
        /// </summary>
        private void UpdateOnPlatform()
        {
            if (m_isStateChanging)
            {
                if (!monsterAnim.isNotInState("discover"))
                {
                    float dis_ani_time = monsterAnim.cur_stateInfo.normalizedTime;
                    if (dis_ani_time > 0.75f)
                    {
                        Vector3 temp = transform.position;
                        temp.x += (-8f) * Time.deltaTime;
                        transform.position = temp;
                    }
                }

                return;
            }

            platform_atk_timer -= Time.deltaTime;
            if (platform_atk_timer < 0f)
            {
                // Reload with plus or minus 20% jitter: interval 4 gives 3.2 to 4.8 s.
                platform_atk_timer = UnityEngine.Random.Range(0.8f, 1.2f) * platform_atk_interval;
                monsterAnim.attack0();
            }
            // Waits for idle so an attack in progress is not cut off, then plays "discover" from
            // time 0.
            if (ddSystem.stageCtrl.cur_stage.monster_layer.childCount == 4)
            {
                if(!monsterAnim.isNotInState("idle"))
                {
                    monsterAnim.animator.Play("discover", 0, 0f);
                    m_isStateChanging = true;
                }
                
            }
        }

        /// <summary>
        /// Server-side spawn of a weaker summon that drops nothing: it targets the hero nearest it
        /// in hero_layer, faces that hero (or left when there is none), halves hp and scales attack
        /// by 0.8 (25 becomes 20), all before NetworkServer.Spawn.
        /// </summary>
        private void SpawnDemon(GameObject demon_prefab, Vector3 pos)
        {
            GameObject temp_o = UnityEngine.Object.Instantiate<GameObject>(demon_prefab);
            temp_o.transform.position = pos;
            Transform temp_atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, temp_o.transform);
            temp_o.GetComponent<MonsterAI>().setAttackTarget(temp_atk_target);
            Monster temp_monster_c = temp_o.GetComponent<Monster>();
            temp_monster_c.m_isDropThings = false;
            if (temp_atk_target != null)
            {
                if(temp_atk_target.position.x>pos.x)
                    temp_monster_c.changeDir(1);
                else
                    temp_monster_c.changeDir(-1);
            }
            else temp_monster_c.changeDir(-1);
            MonsterData temp_monsterdata = temp_o.GetComponent<MonsterData>();
            temp_monsterdata.hp = temp_monsterdata.hp / 2;
            temp_monsterdata.attack = (int)(temp_monsterdata.attack * 0.8f);
            NetworkServer.Spawn(temp_o);
        }

        /// <summary>
        /// Places the named summon effect at pos on each client.
        /// </summary>
        [ClientRpc]
        private void RpcSummonEffect(Vector3 pos)
        {
            GameObject temp_eff_o = ddSystem.effectsMgr.getEffectByName("summon_effect");
            temp_eff_o.transform.position = pos;
        }

        /// <summary>
        /// Waits delay seconds, then spawns through SpawnDemon.
        /// </summary>
        IEnumerator SummonDemonDelay(Vector3 summon_pos, float delay, GameObject demon_prefab)
        {
            yield return new WaitForSeconds(delay);
            SpawnDemon(demon_prefab, summon_pos);
        }

        //平台攻击1
        private void EvtPhase1AtkCastExplosion()
        {
            // Aims one explosion at a random hero, 0.03 below their position, and broadcasts it
            // with damage of attack times 1.2.
            if (isServer)
            {
                if(ddSystem.heros.Count>0)
                {
                    int t_index = UnityEngine.Random.Range(0, ddSystem.heros.Count);
                    Vector3 temp_p = ddSystem.heros[t_index].transform.position;
                    temp_p.y -= 0.03f;
                    RpcBornDemonExplosion(temp_p, (int)(monster.propertiesInspector.attack * phase_1_atk_damage_factor));
                }
            }
        }

        /// <summary>
        /// Each client takes the named effect, moves it to target_p and arms its damage object with
        /// the given damage and the eDamage_collider tag.
        /// </summary>
        [ClientRpc]
        void RpcBornDemonExplosion(Vector3 target_p, int damage)
        {
            GameObject temp_eff_o= ddSystem.effectsMgr.getEffectByName("demon_power_explode");
            temp_eff_o.transform.position = target_p;
            DamageInfo temp_damageInfo = temp_eff_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            temp_damageInfo.damage = damage;
            temp_damageInfo.tag = "eDamage_collider";
        }

        //---------------Fly-------------------
        private void UpdateFly()
        {
            // No movement or attacks while the exit animation plays.
            if (m_isStateChanging) return;


            // Retargets to the nearest hero at once when there is none, otherwise every second;
            // with no hero at all the routine stops here.
            if (null == atk_target)
            {
                atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
            }
            else
            {
                reset_target_timer -= Time.deltaTime;
                if (reset_target_timer < 0f)
                {
                    reset_target_timer = 1f;
                    atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
                }
            }

            if (null == atk_target) return;

            //Time Out
            if (ddSystem.heros.Count > 1)
            {
                // Summons only with two or more heroes; the reload is 1.2 to 2 times the interval,
                // so 5 gives 6 to 10 s.
                join_demon_timer -= Time.deltaTime;
                if (join_demon_timer < 0f)
                {
                    join_demon_timer = UnityEngine.Random.Range(1.2f, 2f) * join_demon_interval;
                    // Roll 0 to 99: below 20 soldier, 20 to 39 mage, 40 to 69 imp, 70 to 99 dog,
                    // i.e. 20/20/30/30 percent.
                    int temp_per = UnityEngine.Random.Range(0, 100);
                    GameObject temp_demon = null;
                    if (temp_per < 20)
                    {
                        temp_demon = demon_soldier;
                    }
                    else if (temp_per < 40)
                    {
                        temp_demon = demon_mage;
                    }
                    else if (temp_per < 70)
                    {
                        temp_demon = demon_imp;
                    }
                    else
                    {
                        temp_demon = demon_dog;
                    }
                    SpawnDemon(temp_demon, join_pos.position);
                }
            }


            float temp_dist = MyMath.Distance(transform.position, atk_target.position);

            // Movement decisions run only in idle, so attacks keep their own motion.
            if (!monsterAnim.isNotInState("idle"))
            {
                // A negative product means the target is behind the facing direction, so
                // moveHandler is asked to turn.
                if (monster.getDir() * (atk_target.position.x - transform.position.x) < 0f)
                {
                    monster.moveHandler.needTurn = true;
                }
                
                if (is_fly_to_p)
                {
                    float temp_fp_dist = MyMath.Distance(transform.position, fly_to_p);
                    // Within 0.5 of the point the boss switches to a 1 to 2 s rest; the steering
                    // offset is still applied this frame.
                    if(temp_fp_dist < 0.5f)
                    {
                        is_fly_to_p = false;
                        is_fly_rest = true;
                        fly_rest_timer = UnityEngine.Random.Range(1f, 2f);
                    }
                    Vector2 temp_offset_vect = (Vector2)MyAI.moveToTargetYPreferred(fly_to_p, transform.position, fly_speed * 1.5f, 1);
                    monster.moveHandler.offset_x = temp_offset_vect.x;
                    monster.moveHandler.offset_y = temp_offset_vect.y;
                }
                else if (is_fly_rest)
                {
                    // After the rest, a 50% roll (0 to 4 out of 0 to 9) switches to the corner
                    // pattern, which UpdateAnotherFly runs from the next frame.
                    fly_rest_timer -= Time.deltaTime;
                    if(fly_rest_timer < 0f)
                    {
                        is_fly_rest = false;
                        //switch
                        int fly_rest_end_per = UnityEngine.Random.Range(0, 10);
                        if (fly_rest_end_per < 5)
                        {
                            isAnother_fly = true;
                            ready_to_normal = false;
                            isToCorner = true;
                            to_corner_p = corner_list[UnityEngine.Random.Range(0, corner_list.Count)];
                        }
                    }
                }
                else if (is_fly_to_t)
                {
                    Vector2 temp_offset_vect = (Vector2)MyAI.moveToTargetYPreferred(atk_target, transform, fly_speed, 3);
                    monster.moveHandler.offset_x = temp_offset_vect.x;
                    monster.moveHandler.offset_y = temp_offset_vect.y;
                    // Approaches until within 4 units, then rests 0.5 to 2 s.
                    if (temp_dist < 4f)
                    {
                        is_fly_to_t = false;
                        is_fly_to_p = false;
                        is_fly_away_t = false;
                        is_fly_rest = true;
                        fly_rest_timer = UnityEngine.Random.Range(0.5f,2f);
                    }
                }
                else if (is_fly_away_t)
                {
                    Vector2 temp_offset_vect = (Vector2)MyAI.moveAwayTarget(atk_target, transform, fly_speed * 2f);
                    monster.moveHandler.offset_x = temp_offset_vect.x;
                    monster.moveHandler.offset_y = temp_offset_vect.y;
                    // Retreats at double speed until farther than 6.5, then rests 0.5 to 2 s.
                    if (temp_dist > 6.5f)
                    {
                        is_fly_away_t = false;
                        is_fly_to_p = false;
                        is_fly_to_t = false;
                        is_fly_rest = true;
                        fly_rest_timer = UnityEngine.Random.Range(0.5f, 2f);
                    }
                }
                else
                {
                    // Picks a move: farther than 7.5 or more than 1.5 off vertically approaches,
                    // closer than 2 retreats, anything between hovers.
                    if (temp_dist > 7.5f || Mathf.Abs(m_boss_pos.y-atk_target.position.y)>1.5f)
                    {
                        is_fly_to_t = true;
                    }
                    else if (temp_dist < 2f)
                    {
                        is_fly_away_t = true;
                    }
                }

                // Past a side bound, picks a point 4 to 10 units back inside and within 1
                // vertically, clamped to the height band; with a left bound of -2 and the boss at
                // x -3, the point lands at x 1 to 7, mirrored on the right.
                if(!is_fly_to_p)
                {
                    if (m_boss_pos.x < fly_limit_x.x)
                    {
                        is_fly_to_p = true;
                        fly_to_p = transform.position;
                        fly_to_p.x += UnityEngine.Random.Range(4f, 10f);
                        fly_to_p.y += UnityEngine.Random.Range(-1f, 1f);

                        if(fly_to_p.y > fly_limit_y.y)
                        {
                            fly_to_p.y =fly_limit_y.y;
                        }
                        else if(fly_to_p.y < fly_limit_y.x)
                        {
                            fly_to_p.y = fly_limit_y.x;
                        }
                    }
                    else if (m_boss_pos.x > fly_limit_x.y)
                    {
                        is_fly_to_p = true;
                        fly_to_p = transform.position;
                        fly_to_p.x += UnityEngine.Random.Range(-4f, -10f);
                        fly_to_p.y += UnityEngine.Random.Range(-1f, 1f);
                        if (fly_to_p.y > fly_limit_y.y)
                        {
                            fly_to_p.y = fly_limit_y.y;
                        }
                        else if (fly_to_p.y < fly_limit_y.x)
                        {
                            fly_to_p.y = fly_limit_y.x;
                        }
                    }
                }

                // Outside the height band only motion that would go farther out is cancelled, so
                // the boss can still come back.
                if (m_boss_pos.y<fly_limit_y.x)
                {
                    if (monster.moveHandler.offset_y < 0f)
                    {
                        monster.moveHandler.offset_y = 0;
                    }
                }
                else if(m_boss_pos.y>fly_limit_y.y)
                {
                    if(monster.moveHandler.offset_y>0f)
                    {
                        monster.moveHandler.offset_y = 0f;
                    }
                }


            }

            // During the charge the dash stops when it would carry the boss past the left bound or
            // within 1 unit of the right bound.
            if(!monsterAnim.isNotInState("attack1"))
            {
                if(monster.isDashFont)
                {
                    if((m_boss_pos.x < fly_limit_x.x)&&(monster.getDir()<0))
                    {
                        monster.dashFront_speed = 0f;
                    }
                    else if((m_boss_pos.x > fly_limit_x.y - 1f) && (monster.getDir() > 0))
                    {
                        monster.dashFront_speed = 0f;
                    }
                }
            }

            //Bullet 或 射线型 攻击 远距离型 对射击类角色起较大作用
            fly_bullet_timer -= Time.deltaTime;
            // The timer reloads only on an idle frame, so once expired it fires on the first idle
            // frame.
            if (fly_bullet_timer < 0f)
            {
                if (!monsterAnim.isNotInState("idle"))
                {
                    bool is_someone_in_front = false;
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (ddSystem.heros[i] != null)
                        {
                            Vector3 diff = ddSystem.heros[i].transform.position - transform.position;
                            float temp_x_abs = Mathf.Abs(diff.x);
                            float temp_y_abs = Mathf.Abs(diff.y);
                            // In front means on the facing side, 1 to 6 units away horizontally
                            // and within 1.5 vertically; such a hero gets attack0, otherwise
                            // attack2 plays.
                            if ((diff.x * (float)monster.getDir()) > 0 && (temp_x_abs > 1f) && (temp_x_abs < 6f) && (temp_y_abs<1.5f))
                            {
                                is_someone_in_front = true;
                                break;
                            }
                        }
                    }
                    if (is_someone_in_front)
                    {
                        fly_bullet_timer = UnityEngine.Random.Range(0.8f, 1.2f) * fly_bullet_interval;
                        monsterAnim.attack0();
                    }
                    else
                    {
                        fly_bullet_timer = UnityEngine.Random.Range(0.8f, 1.2f) * fly_bullet_interval;
                        monsterAnim.attack2();
                    }
                }
            }

            //Charge 或 斩杀型 攻击 近战 对近战角色影响较大
            fly_charge_timer -= Time.deltaTime;
            // The charge needs a hero on the facing side farther than 6 horizontally and within 1
            // vertically; the timer reloads only when it fires.
            if(fly_charge_timer < 0f)
            {
                if (!monsterAnim.isNotInState("idle"))
                {
                    bool isHeroInFront = false;
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (ddSystem.heros[i] != null)
                        {
                            Vector3 diff = ddSystem.heros[i].transform.position - transform.position;
                            float temp_x_abs = Mathf.Abs(diff.x);
                            float temp_y_abs = Mathf.Abs(diff.y);
                            if ((diff.x * (float)monster.getDir()) > 0 && (temp_x_abs > 6f) && (temp_y_abs < 1f))
                            {
                                isHeroInFront = true;
                                break;
                            }
                        }
                    }
                    if (isHeroInFront)
                    {
                        fly_charge_timer = UnityEngine.Random.Range(0.8f, 1.2f) * fly_charge_interval;
                        monsterAnim.attack1();
                    }
                }
            }
            // When Fly time runs out, the exit starts on the next idle frame.
            fly_timer -= Time.deltaTime;
            if(fly_timer < 0f)
            {
                if(!monsterAnim.isNotInState("idle"))
                {
                    monsterAnim.animator.CrossFade("discover", 0.1f);
                    m_isStateChanging = true;
                }
            }
        }

        /// <summary>
        /// Picks the aim point on the server and broadcasts it. Normal pattern: heroes in front 2
        /// to 7 away whose vertical gap is under 1.2 + 0.1 times the horizontal distance (5 away
        /// allows 1.7) become candidates jittered by 2.5 and 0.6, one is drawn at random, and with
        /// none the shot lands 2 to 9 ahead. Corner pattern: a random hero jittered by 2.5 and 0.5,
        /// or Vector3.zero if that slot is null.
        /// </summary>
        private void EvtFlyBulletAtk()
        {
            if (!isServer) return;

            if (suit_bullet_pos_list == null) suit_bullet_pos_list = new List<Vector3>();
            suit_bullet_pos_list.Clear();
            if (!isAnother_fly)
            {
                for (int i = 0; i < ddSystem.heros.Count; i++)
                {
                    if (ddSystem.heros[i] != null)
                    {
                        Vector3 temp_pos = ddSystem.heros[i].transform.position;
                        Vector3 diff = temp_pos - transform.position;
                        float temp_x_abs = Mathf.Abs(diff.x);
                        float temp_y_abs = Mathf.Abs(diff.y);
                        if ((monster.getDir() * diff.x) > 0f && temp_x_abs > 2f && temp_x_abs < 7f && temp_y_abs < (1.2f + (temp_x_abs * 0.1f)))
                        {
                            temp_pos.x += UnityEngine.Random.Range(-2.5f, 2.5f);
                            temp_pos.y += UnityEngine.Random.Range(-0.6f, 0.6f);
                            suit_bullet_pos_list.Add(temp_pos);
                        }
                    }
                }
                Vector3 temp_pos_v2 = Vector3.zero;
                if (suit_bullet_pos_list.Count > 0)
                {
                    temp_pos_v2 = suit_bullet_pos_list[UnityEngine.Random.Range(0, suit_bullet_pos_list.Count)];

                }
                else
                {
                    temp_pos_v2 = transform.position;
                    temp_pos_v2.x += UnityEngine.Random.Range(2f, 9f) * monster.getDir();
                    temp_pos_v2.y += UnityEngine.Random.Range(-1f, 1f);
                }
                RpcBornFlyBullet(temp_pos_v2);
            }
            else
            {
                Vector3 temp_pos_v2 = Vector3.zero;
                int attack_index = UnityEngine.Random.Range(0, ddSystem.heros.Count);
                if (ddSystem.heros[attack_index] != null)
                {
                    temp_pos_v2 =  ddSystem.heros[attack_index].transform.position;
                    temp_pos_v2.x += UnityEngine.Random.Range(-2.5f, 2.5f);
                    temp_pos_v2.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                }
                RpcBornFlyBullet(temp_pos_v2);
            }
        }

        /// <summary>
        /// Each client builds its own bullet 1.6 ahead of the boss, faces it toward t_pos, passes
        /// t_pos by SendMessage, and sets height 3.5, speed 10 and damage equal to attack times 1.
        /// </summary>
        [ClientRpc]
        private void RpcBornFlyBullet(Vector3 t_pos)
        {
            GameObject temp_o = UnityEngine.Object.Instantiate<GameObject>(fly_bullet_prefab);
            temp_o.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            Vector3 temp_bullet_bron_p = transform.position;
            temp_bullet_bron_p.x += 1.6f * monster.getDir();
            temp_o.transform.position = temp_bullet_bron_p;
            Entity temp_entity_c = temp_o.GetComponent<Entity>();
            if (t_pos.x > temp_o.transform.position.x) temp_entity_c.changeDir(1);
            else temp_entity_c.changeDir(-1);
            Anim_MagicCrystal_Bullet temp_anim_magic_bullet_c = temp_o.GetComponent<Anim_MagicCrystal_Bullet>();
            temp_anim_magic_bullet_c.SendMessage("MsgSetupAttackPos", t_pos);
            temp_anim_magic_bullet_c.born_height = fly_bullet_height;
            temp_anim_magic_bullet_c.speed = 10f;

            DamageInfo temp_bullet_damage_info_c =  temp_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            temp_bullet_damage_info_c.tag = "eDamage_collider";
            temp_bullet_damage_info_c.damage = (int)(monster.propertiesInspector.attack * fly_bullet_damage_factor);

        }

        /// <summary>
        /// Routes to the grid barrage around the current target.
        /// </summary>
        private void EvtNearExplosion()
        {
            EvtCastPlayerEvilExplosion();
        }

        /// <summary>
        /// Runs the ring pattern of BeginNearExplosion on each client.
        /// </summary>
        [ClientRpc]
        private void RpcBornNearExplosion()
        {
            StartCoroutine(BeginNearExplosion());
        }

        /// <summary>
        /// Explosions around the boss, mirrored by facing and emitted front to back in waves 0.1 s
        /// apart, each dealing the full attack. One hero: 6 points in waves {0}, {1,2}, {3,4}, {5}.
        /// More heroes: 9 wider points in waves {0}, {1,2}, {3,4,5}, {6,7}, {8}.
        /// </summary>
        IEnumerator BeginNearExplosion()
        {
            int dir = monster.getDir();
            if (ddSystem.heros.Count == 1)
            {
                Vector3[] effect_pos = new Vector3[6];
                effect_pos[0] = new Vector3(1.5f * dir, 0f) + transform.position;
                effect_pos[1] = new Vector3(0.75f * dir, 0.4f) + transform.position;
                effect_pos[2] = new Vector3(0.75f * dir, -0.4f) + transform.position;
                effect_pos[3] = new Vector3(-0.75f * dir, 0.4f) + transform.position;
                effect_pos[4] = new Vector3(-0.75f * dir, -0.4f) + transform.position;
                effect_pos[5] = new Vector3(-1.5f * dir, 0f) + transform.position;
                for (int i = 0; i < 6; i++)
                {
                    GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
                    effect_o.transform.position = effect_pos[i];
                    DamageInfo d_info = effect_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    d_info.damage = monster.propertiesInspector.attack;
                    d_info.tag = "eDamage_collider";
                    if (i == 0 || i == 2 || i == 4)
                        yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                Vector3[] effect_pos = new Vector3[9];
                effect_pos[0] = new Vector3(2.5f * dir, 0f) + transform.position;
                effect_pos[1] = new Vector3(1.3f * dir, 0.7f) + transform.position;
                effect_pos[2] = new Vector3(1.3f * dir, -0.7f) + transform.position;
                effect_pos[3] = new Vector3(0f, 1.25f) + transform.position;
                effect_pos[4] = new Vector3(0f, 0f) + transform.position;
                effect_pos[5] = new Vector3(0f, -1.25f) + transform.position;
                effect_pos[6] = new Vector3(-1.3f * dir, 0.7f) + transform.position;
                effect_pos[7] = new Vector3(-1.3f * dir, -0.7f) + transform.position;
                effect_pos[8] = new Vector3(-2.5f * dir, 0f) + transform.position;
                for (int i = 0; i < 9; i++)
                {
                    GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
                    effect_o.transform.position = effect_pos[i];
                    DamageInfo d_info = effect_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    d_info.damage = monster.propertiesInspector.attack;
                    d_info.tag = "eDamage_collider";
                    if (i == 0 || i == 2 || i==5||i == 7)
                        yield return new WaitForSeconds(0.1f);
                }
            }
        }

        /// <summary>
        /// Server-only barrage over cells at integer x -2 to 18 and y -3.5 to 2.5 (147 cells).
        /// Easy: each cell fires with 50% chance when within 7 of atk_target by
        /// MyMath.DistanceYHalf; Nightmare: 66% and within 8; any other mode casts nothing. Each
        /// hit is its own RPC.
        /// </summary>
        private void EvtCastPlayerEvilExplosion()
        {
            if (atk_target == null) return;
            if (!isServer) return;

            if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Easy)
            {
                for (int x = -2; x < 19; x++)
                {
                    for (int y = -3; y < 4; y++)
                    {
                        // Range(0, 100) yields 0 to 99, so per < 50 covers 50 of 100 outcomes.
                        int per = UnityEngine.Random.Range(0, 100);
                        if (per < 50)
                        {
                            Vector3 e_p = new Vector3((float)x, (float)y - 0.5f, 0f);
                            float dist = MyMath.DistanceYHalf(atk_target.position, e_p);
                            if (dist < 7f)
                            {
                                RpcBornDemonExplosion(e_p, monster.propertiesInspector.attack);
                            }
                        }
                    }
                }
            }
            else if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)
            {
                for (int x = -2; x < 19; x++)
                {
                    for (int y = -3; y < 4; y++)
                    {
                        int per = UnityEngine.Random.Range(0, 100);
                        if (per < 66)
                        {
                            Vector3 e_p = new Vector3((float)x, (float)y - 0.5f, 0f);
                            float dist = MyMath.DistanceYHalf(atk_target.position, e_p);
                            if (dist < 8f)
                            {
                                RpcBornDemonExplosion(e_p, monster.propertiesInspector.attack);
                            }
                        }
                    }
                }
            }
        }


        //---------------Another Fly-------------------
        private void UpdateAnotherFly()
        {
            // Corner pattern: fly at 2.5x speed to the chosen corner, fire attack0 on arrival,
            // charge with attack1 after it, dash at speed 20 during the charge, then hand back to
            // UpdateFly; fly_timer is not counted down here.
            if (m_isStateChanging) return;
            if (null == atk_target)
            {
                atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
            }
            else
            {
                reset_target_timer -= Time.deltaTime;
                if (reset_target_timer < 0f)
                {
                    reset_target_timer = 1f;
                    atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
                }
            }
            if (null == atk_target) return;

            if (!monsterAnim.isNotInState("idle"))
            {
                //Turn
                if (monster.getDir() * (atk_target.position.x - transform.position.x) < 0f)
                {
                    monster.moveHandler.needTurn = true;
                }
                if (isToCorner)
                {
                    Vector2 temp_offset_vect = (Vector2)MyAI.moveToTargetYPreferred((Vector3)to_corner_p, transform.position, fly_speed * 2.5f, 1);
                    monster.moveHandler.offset_x = temp_offset_vect.x;
                    monster.moveHandler.offset_y = temp_offset_vect.y;

                    float temp_ftc_dist = MyMath.Distance(transform.position, to_corner_p);
                    // Arrival needs 0.2 units; the bullet request is consumed in the same frame
                    // just below.
                    if (temp_ftc_dist < 0.2f)
                    {
                        isToCorner = false;
                        fly_do_bullet = true;
                    }
                }
                if(fly_do_bullet)
                {
                    fly_do_bullet = false;
                    monsterAnim.attack0();
                }
                else if(fly_do_charge)
                {
                    fly_do_charge = false;
                    // Aims at the target with the vertical part tripled: an offset of (4, 1)
                    // becomes (4, 3), a steeper dash.
                    fly_charge_dir = atk_target.position - transform.position;
                    fly_charge_dir.y *= 3f;
                    monsterAnim.attack1();
                }


                if(ready_to_normal)
                {
                    isAnother_fly = false;
                }
            }
            else
            {
                // Seeing attack0 queues the charge for the next idle frame; seeing attack1 marks
                // the pattern done, draws the next corner and keeps the dash on fly_charge_dir.
                if(!monsterAnim.isNotInState("attack0"))
                {
                    fly_do_charge = true;
                }
                else if(!monsterAnim.isNotInState("attack1"))
                {
                    ready_to_normal = true;
                    to_corner_p = corner_list[UnityEngine.Random.Range(0, corner_list.Count)];

                    if (monster.isDashFont)
                    {
                        monster.dash_dir = fly_charge_dir;
                        monster.dashFront_speed = 20;
                    }
                }

            }
        }



        //---------------Crazy-------------------
        private void UpdateWalk()
        {
            // Same targeting, summoning and bounds handling as Fly, but on foot with move
            // animations, shorter thresholds, and bullet and charge checks that also run while
            // moving.
            if (m_isStateChanging) return;

            //Attack target
            if (null == atk_target)
            {
                atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
            }
            else
            {
                reset_target_timer -= Time.deltaTime;
                if (reset_target_timer < 0f)
                {
                    reset_target_timer = 1f;
                    atk_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform);
                }
            }
            if (null == atk_target) return;

            //Time Out
            if (ddSystem.heros.Count > 1)
            {
                join_demon_timer -= Time.deltaTime;
                if (join_demon_timer < 0f)
                {
                    // Reload is 1 to 2 times the interval, a wider range than in Fly.
                    join_demon_timer = UnityEngine.Random.Range(1f, 2f) * join_demon_interval;
                    int temp_per = UnityEngine.Random.Range(0, 100);
                    GameObject temp_demon = null;
                    if (temp_per < 20)
                    {
                        temp_demon = demon_soldier;
                    }
                    else if (temp_per < 40)
                    {
                        temp_demon = demon_mage;
                    }
                    else if (temp_per < 70)
                    {
                        temp_demon = demon_imp;
                    }
                    else
                    {
                        temp_demon = demon_dog;
                    }
                    SpawnDemon(temp_demon, join_pos.position);
                }
            }


            // Distances are measured from the cached boss position.
            Vector3 diff = atk_target.position - m_boss_pos;
            float temp_dist = MyMath.Distance(atk_target.position, m_boss_pos);
            float temp_x_abs = Mathf.Abs(diff.x);
            float temp_y_abs = Mathf.Abs(diff.y);

            walk_beginAtk_timer -= Time.deltaTime;

            // Decisions run in idle, or in move once 0.2 s have passed since the last attack
            // request.
            if (!monsterAnim.isNotInState("idle") || (!monsterAnim.isNotInState("move")&& walk_beginAtk_timer<0))
            {
                if(diff.x*monster.getDir() < 0f)
                {
                    monster.moveHandler.needTurn = true;
                }

                if (is_walk_rest)
                {
                    // Rest holds idle for 0.5 to 1 s, then clears every movement flag.
                    monsterAnim.idle();
                    walk_rest_timer -= Time.deltaTime;
                    if (walk_rest_timer < 0f)
                    {
                        is_walk_rest = false;
                        is_walk_to_p = false;
                        is_walk_away_t = false;
                        is_walk_to_t = false;
                    }
                }
                else if (is_walk_to_p)
                {

                    // Steering is applied only when move() succeeds; otherwise the flag stays set
                    // and is retried next frame.
                    bool move_success = monsterAnim.move();
                    if (move_success)
                    {
                        float temp_wtp_dist = MyMath.Distance(transform.position, walk_to_p);
                        if (temp_wtp_dist < 0.5f)
                        {
                            is_walk_to_p = false;
                            is_walk_away_t = false;
                            is_walk_to_t = false;
                            is_walk_rest = true;
                            walk_rest_timer = UnityEngine.Random.Range(0.5f, 1f);
                        }

                        Vector2 temp_offset_vect = (Vector2)MyAI.moveToTargetYPreferred((Vector3)walk_to_p, transform.position, walk_speed * 1.3f, 1);
                        monster.moveHandler.offset_x = temp_offset_vect.x;
                        monster.moveHandler.offset_y = temp_offset_vect.y;
                    }

                }
                else if (is_walk_to_t)
                {
                    bool move_success = monsterAnim.move();
                    if (move_success)
                    {
                        Vector2 temp_offset_vect = (Vector2)MyAI.moveToTargetYPreferred(atk_target, transform, walk_speed, 5);
                        monster.moveHandler.offset_x = temp_offset_vect.x;
                        monster.moveHandler.offset_y = temp_offset_vect.y;
                        // Approaches until within 3, then rests.
                        if (temp_dist < 3f)
                        {
                            is_walk_to_t = false;
                            is_walk_away_t = false;
                            is_walk_to_p = false;
                             is_walk_rest = true;
                            walk_rest_timer = UnityEngine.Random.Range(0.5f, 1f);
                        }
                    }
                }
                else if (is_walk_away_t)
                {
                    bool move_success = monsterAnim.move();
                    if (move_success)
                    {
                        Vector2 temp_offset_vect = (Vector2)MyAI.moveAwayTarget(atk_target, transform, walk_speed * 1.1f);
                        monster.moveHandler.offset_x = temp_offset_vect.x;
                        monster.moveHandler.offset_y = temp_offset_vect.y;
                        // Backs away at 1.1x speed until farther than 6, then rests.
                        if (temp_dist > 6f)
                        {
                            is_walk_away_t = false;
                            is_walk_to_p = false;
                            is_walk_to_t = false;
                            is_walk_rest = true;
                            walk_rest_timer = UnityEngine.Random.Range(0.5f, 1f);
                        }
                    }
                }
                else
                {
                    // Closer than 2.5 backs away; farther than 8, more than 2.5 off vertically or
                    // more than 7 off horizontally approaches.
                    if (temp_dist < 2.5f)
                    {
                        is_walk_away_t = true;
                    }
                    else if (temp_dist > 8f || temp_y_abs>2.5f || temp_x_abs>7f)
                    {
                        is_walk_to_t = true;
                    }
                }

                // Reuses the fly bounds; the return point is 4 to 10 units back inside, at the
                // target's height plus or minus 0.5, clamped to the height band.
                if (!is_walk_to_p)
                {
                    if (m_boss_pos.x < fly_limit_x.x)
                    {
                        is_walk_to_p = true;
                        walk_to_p = (Vector2)transform.position;
                        walk_to_p.x += UnityEngine.Random.Range(4f, 10f);
                        walk_to_p.y = atk_target.position.y;
                        walk_to_p.y += UnityEngine.Random.Range(-0.5f, 0.5f);

                        if (walk_to_p.y > fly_limit_y.y)
                        {
                            walk_to_p.y = fly_limit_y.y;
                        }
                        else if (walk_to_p.y < fly_limit_y.x)
                        {
                            walk_to_p.y = fly_limit_y.x;
                        }
                    }
                    else if (m_boss_pos.x > fly_limit_x.y)
                    {
                        is_walk_to_p = true;
                        walk_to_p = (Vector2)transform.position;
                        walk_to_p.x += UnityEngine.Random.Range(-4f, -10f);
                        walk_to_p.y = atk_target.position.y;
                        walk_to_p.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                        if (walk_to_p.y > fly_limit_y.y)
                        {
                            walk_to_p.y = fly_limit_y.y;
                        }
                        else if (walk_to_p.y < fly_limit_y.x)
                        {
                            walk_to_p.y = fly_limit_y.x;
                        }
                    }
                }
            }



            //Bullet 或 射线型 攻击 远距离型 对射击类角色起较大作用
            walk_bullet_timer -= Time.deltaTime;
            if (walk_bullet_timer < 0f)
            {
                // Bullet: any hero on the facing side within 7 horizontally and 2 vertically;
                // walk_beginAtk_timer then holds off move-state decisions for 0.2 s.
                if (!monsterAnim.isNotInState("idle") || !monsterAnim.isNotInState("move"))
                {
                    bool isHeroInFront = false;
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (ddSystem.heros[i] != null)
                        {
                            Vector3 temp_diff = ddSystem.heros[i].transform.position - transform.position;
                            float hero_x_abs = Mathf.Abs(temp_diff.x);
                            float hero_y_abs = Mathf.Abs(temp_diff.y);
                            if ((temp_diff.x * (float)monster.getDir()) > 0 && (hero_x_abs < 7f) && (hero_y_abs < 2f))
                            {
                                isHeroInFront = true;
                                break;
                            }
                        }
                    }
                    if (isHeroInFront)
                    {
                        walk_bullet_timer = UnityEngine.Random.Range(0.8f, 1.2f) * walk_bullet_interval;
                        monsterAnim.attack0();
                      
                        walk_beginAtk_timer =0.2f;
                    }
                }
            }
            // In the first quarter of attack0 the boss can still turn toward the target; after
            // that its facing is kept.
            if(!monsterAnim.isNotInState("attack0"))
            {
                if(monsterAnim.cur_stateInfo.normalizedTime < 0.25f)
                {
                    if(diff.x*monster.getDir() < 0f)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }
            }

            //Charge 或 斩杀型 攻击 近战 对近战角色影响较大
            walk_charge_timer -= Time.deltaTime;
            if (walk_charge_timer < 0f)
            {
                if (!monsterAnim.isNotInState("idle") || !monsterAnim.isNotInState("move"))
                {
                    bool isHeroInFront = false;
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (ddSystem.heros[i] != null)
                        {
                            Vector3 temp_diff = ddSystem.heros[i].transform.position - transform.position;
                            float hero_x_abs = Mathf.Abs(temp_diff.x);
                            float hero_y_abs = Mathf.Abs(temp_diff.y);
                            // Charge: a hero on the facing side beyond 1 horizontally and within 1
                            // vertically.
                            if ((temp_diff.x * (float)monster.getDir()) > 0 && (hero_x_abs > 1f) && (hero_y_abs < 1f))
                            {
                                isHeroInFront = true;
                                break;
                            }
                        }
                    }
                    if (isHeroInFront)
                    {
                        walk_charge_timer = UnityEngine.Random.Range(.8f, 1.2f) * walk_charge_interval;
                        walk_beginAtk_timer = 0.2f;
                        monsterAnim.attack1();
                    }
                }
            }

            walk_timer -= Time.deltaTime;
            // The exit starts on the next idle or move frame after the 8 to 13 s have run out.
            if (walk_timer < 0f)
            {
                if (!monsterAnim.isNotInState("idle")|| !monsterAnim.isNotInState("move"))
                {
                    monsterAnim.animator.CrossFade("discover", 0.1f);
                    m_isStateChanging = true;
                }
            }
        }

        /// <summary>
        /// Picks a random hero on the server and sends its network id along with the spawn point
        /// taken from the boss's damage object.
        /// </summary>
        private void EvtWalkCastBullet()
        {
            if (isServer)
            {
                Hero temp_to_hero = ddSystem.heros[UnityEngine.Random.Range(0, ddSystem.heros.Count)];
                if (null != temp_to_hero)
                {
                    NetworkInstanceId temp_to_hero_netId = temp_to_hero.netId;
                    RpcBornWalkbullet(temp_to_hero_netId, m_damageInfo.transform.position);
                }
            }
        }

        /// <summary>
        /// Each client creates its own bullet facing the boss's direction, arms it with attack
        /// times 0.9 truncated, and passes the target id to all of its components by
        /// BroadcastMessage.
        /// </summary>
        [ClientRpc]
        private void RpcBornWalkbullet(NetworkInstanceId atk_id, Vector3 born_p)
        {
            GameObject temp_bullet_o = UnityEngine.Object.Instantiate<GameObject>(walk_bullet_prefab);
            temp_bullet_o.transform.position = born_p;
            temp_bullet_o.GetComponent<Entity>().changeDir(monster.getDir());
            temp_bullet_o.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            DamageInfo temp_damageInfo = temp_bullet_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            temp_damageInfo.tag = "eDamage_collider";
            temp_damageInfo.damage =(int)(monster.propertiesInspector.attack * walk_bullet_damage_factor);
            temp_bullet_o.BroadcastMessage("MsgSetupAttackTarget", atk_id);

        }

        //-------------Phase 2-------------
        private void EvtChangePhase3()
        {
            // Knocks out every non-boss monster: marks it dead and hits it heavily away from the
            // boss (a boss to the right pushes left). Then input returns after 2.5 s, living
            // heroes become hittable again, and dead heroes are moved to the origin with a summon
            // effect.
            for (int i=0; i < ddSystem.stageCtrl.cur_stage.monster_layer.childCount; i++)
            {
                Transform temp_trans = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(i);
                if (temp_trans != null)
                {
                    Monster temp_monster_c = temp_trans.GetComponent<Monster>();
                    if (null != temp_monster_c && !temp_monster_c.m_isBoss)
                    {
                        temp_monster_c.isAlive = false;
                        Vector3 temp_diff = Vector3.zero;
                        if (transform.localPosition.x > temp_monster_c.transform.localPosition.x)
                        {
                            temp_diff.x = -1;
                        }
                        else
                        {
                            temp_diff.x = 1;
                        }
                        temp_monster_c.HardValueHandle(Monster.hitType.Heavy, 0f, temp_diff, 0.5f, 10);
                    }
                }
            }
            StartCoroutine(RecoverInputDelay());

            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                if (ddSystem.heros[i].isAlive)
                {
                    ddSystem.heros[i].SetIsCanBeAttacked(true);
                }
            }

            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                if (!ddSystem.heros[i].isAlive)
                {
                    ddSystem.heros[i].transform.position = new Vector3(0f, 0f, 0f);
                    GameObject temp_eff_o = ddSystem.effectsMgr.getEffectByName("summon_effect");
                    temp_eff_o.transform.position = new Vector3(0f, -0.02f, 0f);
                }
            }
        }
        /// <summary>
        /// 2.5 s later re-enables the input that RpcHeroRunToP2 turned off.
        /// </summary>
        IEnumerator RecoverInputDelay()
        {
            yield return new WaitForSeconds(2.5f);
            ddSystem.inputCtrl.IgnoreInput(false);
        }

        //====
        public override void BossDie()
        {
            // Base first, then 1 s later a cross-fade to "discover" and the flight to phase_3_pos.
            base.BossDie();
            StartCoroutine(BossDieDelay());
        }
        IEnumerator BossDieDelay()
        {
            yield return new WaitForSeconds(1f);
            monsterAnim.animator.CrossFade("discover", 0.1f);
            StartCoroutine(BossToPhase3Pos());
        }

        //Phase3---------------------
        IEnumerator BossToPhase3Pos()
        {
            // Moves at 5 units/s in the x-y plane toward phase_3_pos, turning to face the motion,
            // until within 0.1; at 60 fps each step is about 0.083 units.
            yield return new WaitForSeconds(0.6f);
            while (true)
            {
                Vector3 temp_diff = phase_3_pos.position - transform.position;
                temp_diff.z = 0;
                temp_diff = temp_diff.normalized * 5f;
                Vector3 temp_pos = transform.position;
                temp_pos.x += temp_diff.x * Time.deltaTime;
                temp_pos.y += temp_diff.y * Time.deltaTime;
                transform.position = temp_pos;

                if(monster.getDir()*temp_diff.x<0f)
                {
                    monster.moveHandler.needTurn = true;
                }
                if (MyMath.Distance(phase_3_pos.position, transform.position) < 0.1f)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            // Faces left, waits 0.5 s, then freezes the remaining summons by turning off their
            // MonsterAI and idling them before moving the heroes.
            monster.changeDir(-1);
            yield return new WaitForSeconds(0.5f);
            for(int i=0;i<ddSystem.stageCtrl.cur_stage.monster_layer.childCount;i++)
            {
                Transform temp_c = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(i);
                if (temp_c != null)
                {
                    Monster temp_creature = temp_c.GetComponent<Monster>();
                    if (null != temp_creature && !temp_creature.m_isBoss)
                    {
                        temp_creature.GetComponent<MonsterAI>().enabled = false;
                        temp_creature.GetComponent<MonsterAnim>().idle();
                    }
                }
            }

            Debug.Log("rpc hero to boss");
            RpcHeroRunToP2();
        }

        /// <summary>
        /// Locks input and makes living heroes face right and unhittable; each client then walks
        /// only its local hero to a spot near (10, 0), jittered by 1 in x and -0.3 to 0.5 in y.
        /// </summary>
        [ClientRpc]
        private void RpcHeroRunToP2()
        {
            ddSystem.inputCtrl.IgnoreInput(true);
            for(int i=0;i<ddSystem.heros.Count;i++)
            {
                if (ddSystem.heros[i].isAlive)
                {
                    ddSystem.heros[i].changeDir(1);
                    ddSystem.heros[i].SetIsCanBeAttacked(false);
                }
            }
            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                if (ddSystem.heros[i].isLocalPlayer)
                {
                    Vector3 temp_h_to_p_v3 = new Vector3(10f, 0f, -2.5f);
                    temp_h_to_p_v3.x += UnityEngine.Random.Range(-1f, 1f);
                    temp_h_to_p_v3.y += UnityEngine.Random.Range(-0.3f, 0.5f);
                    StartCoroutine(heroToP2pos(ddSystem.heros[i].netId,temp_h_to_p_v3));
                }
            }
        }

        /// <summary>
        /// Walks the hero for up to 5 s of frame time or until within 0.1 of the spot. The vertical
        /// gap is doubled before normalizing to speed 4: a gap of (3, 1) becomes (3, 2), about
        /// (3.33, 2.22).
        /// </summary>
        IEnumerator heroToP2pos(NetworkInstanceId h_netId, Vector3 h_to_pos)
        {

            Hero local_h = null;
            HeroAnim local_h_anim = null;
            local_h = ClientScene.objects[h_netId].GetComponent<Hero>();
            local_h_anim = ClientScene.objects[h_netId].GetComponent<HeroAnim>();
            float timer = 0; 
            while(timer<5) 
            {
                local_h_anim.move();
                if (local_h_anim.isMoving())
                {
                    if((h_to_pos.x-local_h.transform.position.x)*local_h.getDir()<0f)
                    {
                        local_h.moveHandler.needTurn = true;
                    }
                    Vector3 temp_diff = h_to_pos - local_h.transform.position;
                    temp_diff.y *= 2f;
                    temp_diff.z = 0;
                    temp_diff = temp_diff.normalized * 4f;
                    local_h.moveHandler.offset_x = temp_diff.x;
                    local_h.moveHandler.offset_y = temp_diff.y;

                }
                float temp_dist = MyMath.Distance(h_to_pos, local_h.transform.position);
                if (temp_dist < 0.1f) break;
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            local_h_anim.idle();
            local_h.changeDir(1);
            yield return new WaitForSeconds(0.5f);
            // m_state here is the value this client last received from an override RPC.
            if(m_state == BossState.Fly)
            {
                monsterAnim.animator.CrossFade("discover", 0.1f);
            }
            yield return new WaitForSeconds(0.5f);
            // Every client's local hero sends this request; isBeginP2Talking on the server keeps
            // only the first.
            CmdBeginP2Talking();
        }

        /// <summary>
        /// Picks a random hero as speaker, then reuses c_hero_index for the random dialogue line.
        /// </summary>
        [Command]
        private void CmdBeginP2Talking()
        {
            if (isBeginP2Talking) return;
            isBeginP2Talking = true;
            int c_hero_index = UnityEngine.Random.Range(0, ddSystem.heros.Count);
            NetworkInstanceId c_hero_netid = ddSystem.heros[c_hero_index].netId;
            c_hero_index = UnityEngine.Random.Range(0, player_dialog.Count);
            RpcBeginP2Talking(c_hero_netid, c_hero_index);
        }

        [ClientRpc]
        private void RpcBeginP2Talking(NetworkInstanceId player_id, int player_dialog_index)
        {
            StartCoroutine(BeginP2Talking(player_id, player_dialog_index));
        }
        /// <summary>
        /// After 0.3 s the chosen hero speaks for 2 s, then the boss reads m_deadDialog at 2 s per
        /// line, stops talking and plays die 0.5 s later; with four lines that is 0.3 + 2 + 8 + 0.5
        /// = 10.8 s.
        /// </summary>
        IEnumerator BeginP2Talking(NetworkInstanceId player_id, int player_dialog_index)
        {
            yield return new WaitForSeconds(0.3f);
            Hero talk_hero = ClientScene.objects[player_id].GetComponent<Hero>();
            talk_hero.Talking(player_dialog[player_dialog_index][GameSettingMgr.singleton.language], true, false, false);
            yield return new WaitForSeconds(2f);
            talk_hero.EndTalking();
            monsterAnim.Talking();
            while (!IsEndDeadDialog())
            {
                monster.Talking(NextDeadDialog(), true, false, false);
                yield return new WaitForSeconds(2f);
            }
            monster.EndTalking();
            yield return new WaitForSeconds(0.5f);
            monsterAnim.die();
        }

        /// <summary>
        /// Moves the three next-phase parts from their parked spot, restarts their born animation
        /// from time 0, shows the environment and sets isBegin on the body's
        /// AI_Boss_DemonLord_Final.
        /// </summary>
        private void EvtTurnToP2()
        {
            p2_body.transform.position = p2_body_pos;
            p2_lHand.transform.position = p2_lHand_pos;
            p2_rHand.transform.position = p2_rHand_pos;

            p2_body.GetComponent<Animator>().Play("born",0, 0f);
            p2_lHand.GetComponent<Animator>().Play("born", 0, 0f);
            p2_rHand.GetComponent<Animator>().Play("born", 0, 0f);
            p2_environment.gameObject.SetActive(true);

            //TransitionLevel
            AI_Boss_DemonLord_Final boss_final_c= p2_body.GetComponent<AI_Boss_DemonLord_Final>();
            boss_final_c.isBegin = true;
        }
    }
}
