/*
 * Runs one player character on every client. Start links the hero to ddSystem, the bag manager and
 * its status panel, and on the server spawns the starting gear once the hero's bag exists. Keys
 * reach HandleInput, which gives a transformed form, the properties screen, an npc talk and a
 * rescue the first claim on a key before the normal actions run. Update first notices death, then
 * advances the jump arc, the automatic stage walk, the skill cooldown, the imbue timer and the
 * end-of-talk check, in that order. Gear changes finish in rectifyPropertiesInspector, which
 * rebuilds attack, defence, hp, speed and cooldown from the base values plus weapon, armour and
 * bag bonuses. DoAction then uses those values to set up each hit.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex
{
    /// <summary>
    /// The player character. MyNetworkManager spawns one per local player (playerPrefab) and
    /// InputController hands it the player's keys; HeroAnim plays its states. It carries the gear,
    /// the skill of its weapon and the run state (focus, transformations, revive) that items,
    /// NPCs, potions, props and talents read and set. Its commands and rpcs are in Hero.Net.cs.
    /// </summary>
    public partial class Hero : HeroBase
    {
        ///////////////////////////////////////////////////////////////////////// 外部设置
        public int hp = 100;                                                    // 基础生命
        public int attack = 10;                                                 // 基础攻击
        public int defence = 1;                                                 // 基础防御
        public int critical = 5;                                                // 基础暴击率（百分比）
        /// <summary>
        /// rectifyPropertiesInspector adds a tenth of the gear's Speed value to this to make
        /// MoveSpeed, and the run state multiplies that by run_speed_factor.
        /// </summary>
        public float move_speed = 2.5f;                                         // 基础移动速度
        /// <summary>
        /// UpdateJump lifts the body along half a sine wave, so this height is reached halfway
        /// through jump_time. SetOnceJumpHeightAndTime can replace both values for a single jump.
        /// </summary>
        public float jump_height = 0.8f;                                        // 跳跃高度
        public float jump_time = 0.5f;                                          // 跳跃时间
        /// <summary>
        /// Each imbueWeapon call restarts the full duration, even when that element is already on
        /// the weapon.
        /// </summary>
        public float imbue_duration = 10f;                                      // 武器附魔持续时间
        /// <summary>
        /// Only the server reads these two names, in InitEquipment. An empty or unknown name spawns
        /// nothing.
        /// </summary>
        public string init_weapon_name;                                         // 出生时的武器（装备目录中的名字）
        public string init_armor_name;                                          // 出生时的护甲
        public DictionaryOfGameLanguageAndString notEnoughMoneyDialog;          // 钱不够时说的话

        ///////////////////////////////////////////////////////////////////////// 运行状态
        [System.NonSerialized]
        public int PlayerIndex = 0;                                             // 第几个玩家，界面和记录用
        [System.NonSerialized]
        public bool isUseJoystick = false;
        /// <summary>
        /// die sets this before it tells CharacterDeadSub, and Revived clears it again.
        /// </summary>
        [System.NonSerialized]
        public bool isGameOver = false;                                         // 死了并且没有复活的办法
        [System.NonSerialized]
        public bool isInit = false;                                             // Start已经完成
        [System.NonSerialized]
        public bool IsShowProperties = false;                                   // 属性界面打开中
        /// <summary>
        /// StartSaving sets this and nothing clears it. ReviveTeammate and CancelSaving read it
        /// after SaveOver to hide the teammate's revive effect.
        /// </summary>
        [System.NonSerialized]
        public Hero another_dying_hero;                                         // 正在救的队友

        // 焦点：碰撞检测设置，拾取键使用；地上的物品和场景物品的提示框跟着焦点显示和隐藏
        public Item FocusItemOnGround
        {
            // The setters call ShowFocusTips even when the same value is set again, so the tip box
            // always matches the current focus.
            get { return m_focusItemOnGround; }
            set { m_focusItemOnGround = value; ShowFocusTips(); }
        }
        public SceneItem FocusSceneItem
        {
            get { return m_focusSceneItem; }
            set { m_focusSceneItem = value; ShowFocusTips(); }
        }
        private Item m_focusItemOnGround;
        private SceneItem m_focusSceneItem;
        /// <summary>
        /// Setting these three shows no tip. PickUp checks them only after the ground item and the
        /// scene item.
        /// </summary>
        [System.NonSerialized]
        public Npc FocusNpc;
        [System.NonSerialized]
        public Gate FocusLockedGate;
        [System.NonSerialized]
        public StageWay focusStageWay;

        // 药水、道具、天赋设置的值
        [System.NonSerialized]
        public int badPotionResistPercent = 0;
        [System.NonSerialized]
        public int supply_heal_add_value = 0;
        [System.NonSerialized]
        public float actPropsDamageFactor = 1;
        /// <summary>
        /// Update counts this down by frame time. SetIsCanBeAttacked(true) does nothing while it is
        /// positive, and SetCanBeAttacked_Force sets it to zero.
        /// </summary>
        [System.NonSerialized]
        public float CanBeAtackedLockTimer = 0;                                 // 大于0时不能恢复成可被攻击
        [System.NonSerialized]
        public bool isHadWeathltyPotion = false;
        /// <summary>
        /// Only ResetHardValueByArmor reads this, where it raises the heavy armour factor from 2 to
        /// 3. A change takes effect the next time that method runs.
        /// </summary>
        [System.NonSerialized]
        public bool isProHeavyArmour = false;
        /// <summary>
        /// Only a normal attack in DoAction uses up this flag. A skill hit leaves it set for the
        /// next normal attack.
        /// </summary>
        [System.NonSerialized]
        public bool IsGainDemonStrength = false;                                // 下一次攻击伤害加倍
        /// <summary>
        /// UpdateJump uses this up on landing, and only when titanStomp is also set. Otherwise it
        /// stays set for a later landing.
        /// </summary>
        [System.NonSerialized]
        public bool IsTitanStompTrigger = false;                                // 下一次落地触发践踏
        [System.NonSerialized]
        public TitanStomp titanStomp;
        [System.NonSerialized]
        public ShopVIPCard vip_card;
        /// <summary>
        /// DebuffTrigger passes each burned, freezing or poisoned debuff to the matching source. A
        /// null source means no resistance to that element.
        /// </summary>
        [System.NonSerialized]
        public SourceOfResistance burnedResistance;
        [System.NonSerialized]
        public SourceOfResistance freezingResistance;
        [System.NonSerialized]
        public SourceOfResistance poisonedResistance;

        // 武器附魔
        [System.NonSerialized]
        public bool IsImbueElement = false;
        /// <summary>
        /// The list keeps elements in the order they were first applied, with no duplicates.
        /// GetAttackFlyPrefab uses the last one, so applying an element that is already listed does
        /// not change the projectile.
        /// </summary>
        [System.NonSerialized]
        public List<WeaponImbue.WeaponImbueType> imbueTypes = new List<WeaponImbue.WeaponImbueType>();

        ///////////////////////////////////////////////////////////////////////// 内部设置
        private const float run_delay = 0.5f;                                   // 持续移动多久开始跑
        /// <summary>
        /// For example, a MoveSpeed of 2.5 adds 3.75 to the move offset per key while the run state
        /// is playing.
        /// </summary>
        private const float run_speed_factor = 1.5f;
        /// <summary>
        /// GetDyingHeroNearby compares the distance between transforms against this with a strict
        /// less-than.
        /// </summary>
        private const float revive_distance = 1.2f;                             // 能救起队友的距离

        private HeroAnim heroAnim;
        private HumanAppearance appearance;
        private UICharacterStatus status;
        private BagSystem bag;
        private Equipment m_weapon;
        private Equipment m_armor;
        private ActionInfo m_skill;
        /// <summary>
        /// This holds the ready state of the last frame, so the panel gets UpdateSkillCD(1) only
        /// once, on the frame the cooldown ends.
        /// </summary>
        private bool isSkillReady = true;

        private bool isIgnoreInput;
        private bool m_isDead;
        /// <summary>
        /// Move adds at most one frame's time per frame, and ToIdleState resets the timer, so only
        /// moving without a break leads to running.
        /// </summary>
        private float move_timer;                                               // 持续移动计时
        /// <summary>
        /// The last frame on which Move accepted a direction, with -1 meaning never. UpdateJump
        /// also reads it to choose the landing animation.
        /// </summary>
        private int lastMoveFrame = -1;

        private bool m_isJumping;
        /// <summary>
        /// cur_ values hold the jump in progress. once_ values hold a one-off override, where zero
        /// means none, and Jump clears them.
        /// </summary>
        private float jump_timer;
        private float cur_jump_height;
        private float cur_jump_time;
        private float once_jump_height;
        private float once_jump_time;

        /// <summary>
        /// While m_isToNextStage is set, HandleInput ignores all keys and UpdateToNextStage moves
        /// the hero by to_next_stage_offset over to_next_stage_time seconds.
        /// </summary>
        private bool m_isToNextStage;
        private float to_next_stage_timer;
        private float to_next_stage_time;
        private Vector3 to_next_stage_offset;
        /// <summary>
        /// Decides whether UpdateToNextStage gives input back when the walk ends.
        /// </summary>
        private bool isRecoverInputAtStage;

        private NpcFunction talking_npc_func;                                   // 正在对话的npc
        private NpcFunction interaction_npc_func;                               // 服务器端：交互的npc
        private bool isSaving;                                                  // 正在救队友

        /// <summary>
        /// While this is set, HandleInput and HandleInputKeyUp pass keys on or drop them instead of
        /// moving the hero, and ToIdleState leaves the animator alone.
        /// </summary>
        private GameObject other_character;                                     // 变身后的角色（狼、动物、茧）

        /// <summary>
        /// imbue_timer counts down from imbue_duration. imbue_debuff is attached to every hit while
        /// the imbue lasts.
        /// </summary>
        private float imbue_timer;
        private Debuff.DebuffInfo imbue_debuff;
        /// <summary>
        /// Grows by one for every action and is never reset, which gives each action a different
        /// name.
        /// </summary>
        private int action_times;
        // The damage object's own values, which the skill overwrites and normal attacks restore.
        private int base_hard_value;
        private float base_back_dis;
        private float base_fell_down_dis;

        #region 属性

        public Equipment Weapon
        {
            get { return m_weapon; }
        }

        public Equipment Armor
        {
            get { return m_armor; }
        }

        public ActionInfo Skill
        {
            get { return m_skill; }
        }

        public bool IsJumping
        {
            get { return m_isJumping; }
        }

        /// <summary>
        /// True during the automatic walk into a new stage that setToNextStageParam starts.
        /// </summary>
        public bool Update_To_Next_Stage
        {
            get { return m_isToNextStage; }
        }

        /// <summary>
        /// 对话、属性界面、救人、茧里：只接收按下，不接收长按
        /// </summary>
        public bool other_input
        {
            // Whoever calls this gets true while the hero is on the properties screen, talking or
            // rescuing, because those states only react to single key presses.
            get
            {
                if (IsShowProperties || m_isTalking || isSaving)
                    return true;
                // A wolf or animal form receives held keys as normal. Only the cocoon form counts
                // here.
                return other_character != null && other_character.GetComponent<CharacterCocoon>() != null;
            }
        }

        /// <summary>
        /// 单手武器的特殊动作是举盾
        /// </summary>
        public bool isDefenseByShield
        {
            get
            {
                // Needs a single-handed melee weapon and the special action animation to be
                // playing at the same moment.
                return m_weapon != null && m_weapon.category == Equipment.EquipCategory.SINGLE_HANDED_MELEE
                    && heroAnim != null && heroAnim.isSpecialAction();
            }
        }

        #endregion

        #region 初始化

        /// <summary>
        /// Start runs the setup in order. The name must be set before the status panel is looked up
        /// by it, and isInit is set last so Update and HandleInput stay idle until the setup is
        /// done.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            heroAnim = GetComponent<HeroAnim>();
            appearance = GetComponent<HumanAppearance>();
            // These are the damage object's own values, read once before any action. DoAction
            // copies them back after the skill has overwritten them.
            DamageInfo damage_info = damageObject.GetComponent<DamageInfo>();
            base_hard_value = damage_info.hard_value;
            base_back_dis = damage_info.back_dis;
            base_fell_down_dis = damage_info.fell_dowm_dis;

            // DDSystem sorts heroes by the number after '_', and BodyCollideDetector knows a hero
            // by "character" in its name.
            transform.name = "character_" + netId.Value;
            // Without a current stage the hero keeps its spawn parent.
            if (null != ddSystem.stageCtrl && null != ddSystem.stageCtrl.cur_stage)
            {
                transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
            }

            // This fills basicAttribute, recomputes the properties and starts the hero at full hp.
            initPropertiesInspector();
            // Integer division, so controller ids 0 to 7 give index 0 and ids 8 to 15 give index
            // 1.
            PlayerIndex = playerControllerId / 8;
            // Only the owning client sends its own connection id to the server.
            if (isLocalPlayer)
            {
                CallCmdSetConnId(NetworkManager.singleton.client.connection.connectionId);
            }

            // The hero is registered before the server-only bag and gear setup, so the bag manager
            // can find it.
            ddSystem.addHero(this);
            // Only the server creates the bag and the starting gear. Clients get the gear later
            // through CallRpcGetEquipment.
            if (isServer)
            {
                ddSystem.bagMgr.AddPlayer(netId);
                StartCoroutine(InitEquipment());
            }
            ddSystem.gameDataMgr.InitPlayerIndex(this);
            if (isLocalPlayer)
            {
                ddSystem.setupLocalHeroForNetwork(this);
            }
            // Until this line, Update returns early and HandleInput ignores every key.
            isInit = true;

            // The status panel takes PlayerIndex for its place.
            if (null != uiMgr.gameUI)
            {
                // GetCharacterStatus finds the panel by the transform name set above. status stays
                // null when there is no game UI, and every later use checks for that.
                uiMgr.gameUI.AddCharacterStatus(this);
                status = uiMgr.gameUI.GetCharacterStatus(transform.name);
            }

            // A run plays in the mode its records were saved in (Nightmare only when all chose it).
            if (ddSystem.gameDataMgr.recordMgr_list.Count > 0)
            {
                GameDifficultyMode.getSingleton().Mode = ddSystem.gameDataMgr.GetGameMode();
            }
            // The coroutine waits one frame so the panel has started before it is told the mode.
            StartCoroutine(ShowDifficultyMode());
        }

        /// <summary>
        /// The status panel marks the mode once it has started.
        /// </summary>
        IEnumerator ShowDifficultyMode()
        {
            yield return null;
            if (null != status)
            {
                status.ChangeDifficultMode(GameDifficultyMode.getSingleton().Mode);
            }
        }

        /// <summary>
        /// Armour hard values are applied again after the base class has set the hero up for its
        /// birth.
        /// </summary>
        public override void born()
        {
            base.born();
            ResetHardValueByArmor();
        }

        /// <summary>
        /// Copies the inspector values (hp, attack, defence, critical) into basicAttribute before
        /// the bonuses are added. For example, hp 100 with +20 hp armour gives a maximum of 120,
        /// and current hp starts at 120.
        /// </summary>
        protected override void initPropertiesInspector()
        {
            base.initPropertiesInspector();
            basicAttribute.HP = hp;
            basicAttribute.Attack = attack;
            basicAttribute.Defence = defence;
            basicAttribute.Critical = critical;
            rectifyPropertiesInspector();
            propertiesInspector.CurrentHp = propertiesInspector.maxHp;
        }

        /// <summary>
        /// 服务器：背包建好后把出生装备生成出来，再交到每个客户端的背包里
        /// </summary>
        IEnumerator InitEquipment()
        {
            // Polls once per frame until the bag manager has a bag whose owner is this hero.
            while (null == GetBagSystem())
            {
                yield return null;
            }
            // Both pieces are spawned at the hero's position. Either one can be null, and that
            // piece is then simply skipped.
            Equipment weapon = SpawnEquipment(init_weapon_name);
            Equipment armor = SpawnEquipment(init_armor_name);
            // Their Start has to run first, or it would put them back on the item layer.
            yield return new WaitForSeconds(0.3f);
            if (null != weapon)
            {
                // The rpc carries the network id so every client can find the same spawned object.
                CallRpcGetEquipment(weapon.netId);
            }
            if (null != armor)
            {
                CallRpcGetEquipment(armor.netId);
            }
        }

        /// <summary>
        /// Clones the catalogue entry, places it on the hero, activates it and spawns it on the
        /// network. It returns null for an empty or unknown name.
        /// </summary>
        Equipment SpawnEquipment(string equip_name)
        {
            if (string.IsNullOrEmpty(equip_name))
                return null;
            Equipment equipment = ddSystem.equipMgr.getEquipmentCloneAndInit(equip_name);
            if (null == equipment)
                return null;
            equipment.transform.position = transform.position;
            equipment.gameObject.SetActive(true);
            NetworkServer.Spawn(equipment.gameObject);
            return equipment;
        }

        /// <summary>
        /// 自己的背包；背包还没生成或者还没登记时为null
        /// </summary>
        BagSystem GetBagSystem()
        {
            // Once found, the bag is kept. Until then, every call scans the bag manager's
            // children, and if several bags matched, the last one would be kept.
            if (null == bag)
            {
                foreach (BagSystem b in ddSystem.bagMgr.GetComponentsInChildren<BagSystem>())
                {
                    if (b.owner == this)
                    {
                        bag = b;
                    }
                }
            }
            return bag;
        }

        #endregion

        /// <summary>
        /// The order matters here: death is noticed before the jump and the walk are updated, and
        /// the skill is checked every frame, so a new weapon's skill is picked up.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (!isInit)
                return;

            // The timer may go below zero. Only its being above zero is ever checked.
            if (CanBeAtackedLockTimer > 0)
            {
                CanBeAtackedLockTimer -= Time.deltaTime;
            }

            // Death is noticed here rather than where the damage lands, so a prop that revives on
            // the hit (LifeProtector) gets its turn first.
            if (isBorn && !isAlive && !m_isDead)
            {
                die();
            }

            // All five updates run on every client for every hero, local or not.
            UpdateJump();
            UpdateToNextStage();
            UpdateSkill();
            UpdateImbue();
            UpdateTalking();
        }

        #region 输入

        /// <summary>
        /// Keys are routed in order of priority: blocked states first, then a transformed form,
        /// death, the properties screen, a talk, a rescue, and last the normal actions.
        /// </summary>
        public void HandleInput(InputController.KeyType input)
        {
            // During the automatic stage walk, every key is dropped, including TAB and PickUp.
            if (!isInit || isIgnoreInput || m_isToNextStage)
                return;

            // 变身后由变身的角色处理输入
            if (null != other_character)
            {
                HandleOtherCharacterInput(input);
                return;
            }

            // A dead hero can still steer a transformed form, because that check comes first.
            if (!isAlive)
                return;

            // TAB goes to ShowProperties again. Every other key goes to the status panel, and the
            // hero does not move.
            if (IsShowProperties)
            {
                if (input == InputController.KeyType.TAB)
                {
                    ShowProperties();
                }
                else if (null != status)
                {
                    status.HandleInput(input);
                }
                return;
            }

            // PickUp moves the talk forward. Other keys go to the npc, for example to choose an
            // answer.
            if (m_isTalking && null != talking_npc_func)
            {
                if (input == InputController.KeyType.PickUp)
                {
                    talking_npc_func.Talking();
                }
                else
                {
                    talking_npc_func.HandleInput(input);
                }
                return;
            }

            // During a rescue, only PickUp counts, and it ends the rescue. Direction keys are
            // dropped, so the hero keeps praying in place.
            if (isSaving)
            {
                if (input == InputController.KeyType.PickUp)
                {
                    ReviveTeammate();
                }
                return;
            }

            switch (input)
            {
                // Each held direction calls Move separately, so Up and Right in one frame both add
                // to the offset.
                case InputController.KeyType.Up:
                case InputController.KeyType.Down:
                case InputController.KeyType.Left:
                case InputController.KeyType.Right:
                    Move(input);
                    break;

                case InputController.KeyType.Attack:
                    heroAnim.attackA();
                    break;

                case InputController.KeyType.SP_ATK:
                    // The special move lasts while the key is held; HandleInputKeyUp sets sp_over.
                    heroAnim.SP_Attack();
                    // The bool is set on this animator at once and sent by command to the other
                    // copies.
                    SetAnimatorBool("sp_over", false);
                    break;

                case InputController.KeyType.Jump:
                    // heroAnim.jump must accept the jump before the arc starts, and m_isJumping
                    // stops a second jump in the air.
                    if (!m_isJumping && heroAnim.jump())
                    {
                        Jump();
                    }
                    break;

                case InputController.KeyType.Skill:
                    // Only the animation starts here. DoAction later finds the skill state and
                    // calls UsedSkill.
                    if (null != m_skill && m_skill.IsCanUsed)
                    {
                        heroAnim.skill();
                    }
                    break;

                // Bag actions only ask for the animation or the index. The bag and the server
                // commands do the rest.
                case InputController.KeyType.UseItem:
                    UseItemAnim();
                    break;

                case InputController.KeyType.DiscardItem:
                    DiscardItem();
                    break;

                // Bag browsing finds this hero's bag by its transform name.
                case InputController.KeyType.NextItem:
                    if (null != GetBagSystem())
                    {
                        ddSystem.bagMgr.NextBagItem(transform.name);
                    }
                    break;

                case InputController.KeyType.PreItem:
                    if (null != GetBagSystem())
                    {
                        ddSystem.bagMgr.PreBagItem(transform.name);
                    }
                    break;

                case InputController.KeyType.PickUp:
                    PickUp();
                    break;

                case InputController.KeyType.TAB:
                    ShowProperties();
                    break;
            }
        }

        /// <summary>
        /// This does not check isIgnoreInput or isAlive, so releasing the key still ends the
        /// special move after input has been cut off.
        /// </summary>
        public void HandleInputKeyUp(InputController.KeyType input)
        {
            // A transformed hero drops key releases, so sp_over is not set while in another form.
            if (!isInit || null != other_character)
                return;

            if (input == InputController.KeyType.SP_ATK)
            {
                SetAnimatorBool("sp_over", true);
            }
        }

        /// <summary>
        /// The form's components are checked in the order wolf, animal, cocoon, and the first one
        /// found gets the key. If none is present, the key is dropped.
        /// </summary>
        void HandleOtherCharacterInput(InputController.KeyType input)
        {
            CharacterWereWolf wolf = other_character.GetComponent<CharacterWereWolf>();
            if (null != wolf)
            {
                wolf.HandleInput(input);
                return;
            }
            CharacterAnimal animal = other_character.GetComponent<CharacterAnimal>();
            if (null != animal)
            {
                animal.HandleInput(input);
                return;
            }
            CharacterCocoon cocoon = other_character.GetComponent<CharacterCocoon>();
            if (null != cocoon)
            {
                cocoon.HandleInput(input);
            }
        }

        /// <summary>
        /// Input that is cut off while walking would leave the move animation running, so the hero
        /// is sent to idle.
        /// </summary>
        public void IgnoreInput(bool isIgnore)
        {
            isIgnoreInput = isIgnore;
            if (isIgnore)
            {
                ToIdleState();
            }
        }

        /// <summary>
        /// 没有方向输入时回到站立
        /// </summary>
        public void ToIdleState()
        {
            // move_timer is reset before the early returns, so the run delay always starts again
            // after a pause.
            move_timer = 0;
            if (!isInit || null != other_character)
                return;
            // Idle would cut a jump short, and the walk into a new stage plays move by itself.
            if (m_isJumping || m_isToNextStage)
                return;
            heroAnim.idle();
        }

        void Move(InputController.KeyType input)
        {
            // If the animator does not allow moving, the key is dropped, and neither the timer nor
            // the offset changes.
            if (!heroAnim.IsCanMove())
                return;

            // Several directions in one frame count as one frame of moving.
            if (lastMoveFrame != Time.frameCount)
            {
                lastMoveFrame = Time.frameCount;
                move_timer += Time.deltaTime;
            }

            // Run speed is chosen from the state that is playing, so the speed-up starts only once
            // the run state is actually on.
            float speed = MoveSpeed;
            if (heroAnim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                speed *= run_speed_factor;
            }

            switch (input)
            {
                case InputController.KeyType.Up:
                    moveHandler.offset_y += speed;
                    break;
                case InputController.KeyType.Down:
                    moveHandler.offset_y -= speed;
                    break;
                case InputController.KeyType.Left:
                    moveHandler.offset_x -= speed;
                    // needTurn is set when the offset now points left while the hero faces right.
                    // Right mirrors this, and Up and Down leave needTurn as it was.
                    if (moveHandler.offset_x < 0 && getDir() > 0)
                        moveHandler.needTurn = true;
                    else
                        moveHandler.needTurn = false;
                    break;
                case InputController.KeyType.Right:
                    moveHandler.offset_x += speed;
                    if (moveHandler.offset_x > 0 && getDir() < 0)
                        moveHandler.needTurn = true;
                    else
                        moveHandler.needTurn = false;
                    break;
            }

            // The offset is still added during a jump. Only the move and run animations are
            // skipped there.
            heroAnim.setToMove_param();
            if (m_isJumping)
                return;

            heroAnim.move();
            // IsCanRun can keep the hero walking even after the delay has passed.
            if (move_timer > run_delay && IsCanRun)
            {
                heroAnim.run();
            }
        }

        /// <summary>
        /// Setting the bool locally and then by command keeps this client from waiting on the
        /// network for its own animation.
        /// </summary>
        void SetAnimatorBool(string param, bool value)
        {
            heroAnim.animator.SetBool(param, value);
            heroAnim.CmdSetAnimatorBool(param, value);
        }

        /// <summary>
        /// The hero is stopped before the properties screen opens, since HandleInput then sends no
        /// more directions.
        /// </summary>
        void ShowProperties()
        {
            if (null == status)
                return;
            ToIdleState();
            status.ShowPropertiesUI();
        }

        #endregion

        #region 拾取与交互

        /// <summary>
        /// 提示框显示焦点（地上的物品优先），没有焦点时隐藏
        /// </summary>
        void ShowFocusTips()
        {
            // The tip manager may not exist yet while the hero is being created. In that case
            // nothing is shown or hidden.
            if (null == uiMgr || null == uiMgr.tipBoxMgr)
                return;
            if (null != m_focusItemOnGround)
                uiMgr.tipBoxMgr.ShowTips(this, m_focusItemOnGround);
            else if (null != m_focusSceneItem)
                uiMgr.tipBoxMgr.ShowTips(this, m_focusSceneItem);
            else
                uiMgr.tipBoxMgr.HideTips(this);
        }

        /// <summary>
        /// 拾取键：地上的物品，场景物品，npc，锁着的门，倒下的队友，按这个顺序
        /// </summary>
        void PickUp()
        {
            // Each branch sends a request and returns. The server decides whether the pickup or
            // the use happens.
            if (null != FocusItemOnGround)
            {
                CallCmdPickUp(FocusItemOnGround.netId);
                return;
            }

            // A chest that has been opened stays focused; it no longer counts.
            if (null != FocusSceneItem && !FocusSceneItem.IsCanInteraction())
            {
                FocusSceneItem = null;
            }
            // The tip is refreshed straight after the command. Whatever value the interaction
            // changes is only seen once it has reached this client.
            if (null != FocusSceneItem)
            {
                CallCmdInteractionWithSceneItem(FocusSceneItem.netId);
                // Its tip follows what the use changed (the gambling machine's price).
                ShowFocusTips();
                return;
            }

            if (null != FocusNpc)
            {
                TalkWithNpc();
                return;
            }

            // A focused locked gate ends the chain even when nothing is sent, because there is no
            // key or the gate is open. The rescue check below is then not reached.
            if (null != FocusLockedGate)
            {
                if (gate_key_num > 0 && !FocusLockedGate.isOpen)
                {
                    CallCmdOpenGate(FocusLockedGate.netId);
                }
                return;
            }

            // A rescue is the last choice, so a nearby item, scene item, npc or gate takes the key
            // first.
            Hero dying_hero = GetDyingHeroNearby();
            if (null != dying_hero)
            {
                StartSaving(dying_hero);
            }
        }

        /// <summary>
        /// The npc's focus_hero_netId tells whether another hero holds the talk. Invalid means
        /// free.
        /// </summary>
        void TalkWithNpc()
        {
            NpcFunction npc_func = FocusNpc.GetComponent<NpcFunction>();
            if (null == npc_func)
                return;
            // Someone else is talking with this npc.
            if (npc_func.focus_hero_netId != NetworkInstanceId.Invalid && npc_func.focus_hero_netId != netId)
                return;

            // Local talk state is set before the server has answered, so the next PickUp already
            // goes to the talk.
            ToIdleState();
            CallCmdTalkWithNpc(FocusNpc.netId);
            npc_func.focus_hero = this;
            talking_npc_func = npc_func;
            m_isTalking = true;
            npc_func.Talking();
            // An npc with nothing to say ends the talk at once.
            if (!FocusNpc.m_isTalking && npc_func.focus_hero == this)
            {
                npc_func.EndTalking();
            }
            // This runs straight away so the talk flag is cleared on the same frame if EndTalking
            // released the npc.
            UpdateTalking();
        }

        /// <summary>
        /// npc结束对话时（EndTalking清掉focus_hero）放开输入
        /// </summary>
        void UpdateTalking()
        {
            // Called every frame. The talk ends as soon as the npc no longer names this hero as
            // focus_hero.
            if (!m_isTalking)
                return;
            if (null == talking_npc_func || talking_npc_func.focus_hero != this)
            {
                m_isTalking = false;
                talking_npc_func = null;
            }
        }

        /// <summary>
        /// 离开npc或npc消失时打断对话
        /// </summary>
        public void InterruptTalking()
        {
            // The npc is only interrupted if it is still talking with this hero. Local state is
            // always cleared. die, toNextStage and OnDestroy call this.
            if (null != talking_npc_func && talking_npc_func.focus_hero == this)
            {
                talking_npc_func.InterruptTalking();
            }
            talking_npc_func = null;
            m_isTalking = false;
        }

        #endregion

        #region 背包

        /// <summary>
        /// 使用当前物品：药水先播喝药动作，主动道具先播使用动作
        /// </summary>
        public void UseItemAnim()
        {
            if (null == GetBagSystem())
                return;
            Item item = bag.GetCurrentItem();
            if (null == item)
                return;
            // A potion or prop must start its animation, or nothing is used. Other item kinds are
            // used without an animation.
            if (item is Potion)
            {
                if (!heroAnim.DrinkPotion())
                    return;
            }
            else if (item is Props)
            {
                if (!heroAnim.ActiveItem())
                    return;
            }

            // The seed makes the item roll the same on every client.
            int seed = Random.Range(1, int.MaxValue);
            // UseItem uses the item on this client and returns its index, or a negative value if
            // nothing was used. The server then repeats the use with the same index and seed.
            int index = bag.UseItem(seed);
            if (index >= 0)
            {
                CallCmdUseItem(index, seed);
            }
        }

        /// <summary>
        /// The item is dropped on this client first, and the index goes to the server only if the
        /// bag dropped something.
        /// </summary>
        public void DiscardItem()
        {
            if (null == GetBagSystem())
                return;
            int index = bag.DiscardItem();
            if (index >= 0)
            {
                CallCmdDiscardItem(index);
            }
        }

        #endregion

        #region 装备

        /// <summary>
        /// Changing weapon ends the imbue, rebuilds the animator clips, picks up the weapon's skill
        /// and projectile, and recomputes the properties.
        /// </summary>
        public void ChangeWeapon(Equipment weapon)
        {
            if (null == weapon)
                return;
            // The imbue belongs to the weapon being put away.
            StopImbue();
            m_weapon = weapon;
            // Owner is set before the properties are recomputed, so the weapon's bonuses count
            // straight away.
            weapon.owner = this;
            if (null != appearance)
            {
                appearance.changeWeapon(weapon.main_hand_prefab, weapon.off_hand_prefab);
            }

            // Each weapon category has its own set of clips. The hero gets its own copy, since
            // the skill clip is written into it.
            CategoryInfo info = weapon.GetComponent<CategoryInfo>();
            if (null != info && null != info.ovrdCtrl)
            {
                // A fresh override controller with the category's clips. SetSkill writes the skill
                // clip into this copy and not into the shared asset.
                AnimatorOverrideController ovrdCtrl = new AnimatorOverrideController();
                ovrdCtrl.name = info.ovrdCtrl.name;
                ovrdCtrl.runtimeAnimatorController = info.ovrdCtrl.runtimeAnimatorController;
                ovrdCtrl.clips = info.ovrdCtrl.clips;
                GetComponent<Animator>().runtimeAnimatorController = ovrdCtrl;
            }
            // m_skill is cleared first so SetSkill always runs, even when the new weapon carries
            // the same ActionInfo.
            m_skill = null;
            SetSkill(weapon.GetComponent<ActionInfo>());

            // Normal ranged attacks use the weapon's projectile. DoAction may replace it per
            // action.
            Extra_DamageObject extra = GetComponent<Extra_DamageObject>();
            if (null != extra)
            {
                extra.extra_damageObject = weapon.fly_prefab;
            }

            // Armour bonuses depend on the weapon.
            ResetHardValueByArmor();
            rectifyPropertiesInspector();
        }

        /// <summary>
        /// Unlike ChangeWeapon, changing armour leaves the imbue and the animator alone.
        /// </summary>
        public void ChangeArmor(Equipment armor)
        {
            if (null == armor)
                return;
            m_armor = armor;
            armor.owner = this;
            if (null != appearance)
            {
                appearance.changeArmor(armor.helmet_sprite, armor.clothes_sprite, armor.shoulder_sprite,
                                       armor.haircut_sprite, armor.glove_sprite, armor.shoes_sprite);
            }
            // Hard values are set again because they depend on the armour category.
            ResetHardValueByArmor();
            rectifyPropertiesInspector();
            ChangeheadPortrait();
        }

        /// <summary>
        /// The weapon gets its skill from its seed a frame after it starts, so Update calls this
        /// again when the weapon's ActionInfo turns up.
        /// </summary>
        void SetSkill(ActionInfo skill)
        {
            // Marking the skill ready here means the panel does not also get UpdateSkillCD(1) on
            // the next frame.
            m_skill = skill;
            isSkillReady = true;
            // The clip is only replaced when the animator runs an override controller, which is
            // the case after a weapon with CategoryInfo.
            if (null != m_skill && null != m_skill.anim_clip && GetComponent<Animator>().runtimeAnimatorController is AnimatorOverrideController)
            {
                GetComponent<HeroAnim>().ChangeStateClip("skill", m_skill.anim_clip);
            }
            rectifyPropertiesInspector();
            if (null != status)
            {
                // The panel is given 0 with no skill and 1 with a skill.
                status.ShowSkill(null == m_skill ? 0 : 1);
            }
        }

        void UpdateSkill()
        {
            // The weapon's skill is read again every frame, so a skill that appears after the
            // weapon was equipped is picked up here.
            ActionInfo skill = null == m_weapon ? null : m_weapon.GetComponent<ActionInfo>();
            if (skill != m_skill)
            {
                SetSkill(skill);
            }
            if (null == m_skill)
                return;

            // The cooldown ticks by frame time. CD_Factor from rectifyPropertiesInspector sets how
            // fast it runs out.
            m_skill.UpdateCoolingTime(Time.deltaTime);
            if (m_skill.IsCanUsed)
            {
                if (!isSkillReady && null != status)
                {
                    status.UpdateSkillCD(1);
                }
                isSkillReady = true;
            }
            else
            {
                isSkillReady = false;
                if (null != status)
                {
                    // The panel gets the fraction CDTimer / CDTime, for example 3 of 6 seconds
                    // gives 0.5.
                    status.ShowSkill(m_skill.CDTimer / m_skill.CDTime);
                }
            }
        }

        /// <summary>
        /// 护甲越重越不容易被打出硬直
        /// </summary>
        public void ResetHardValueByArmor()
        {
            // Armour categories other than NORMAL and HEAVY keep a factor of 1.
            float armor_factor = 1;
            if (null != m_armor)
            {
                switch (m_armor.category)
                {
                    case Equipment.EquipCategory.NORMAL:
                        armor_factor = 1.5f;
                        break;
                    case Equipment.EquipCategory.HEAVY:
                        // The factor is read when this runs, so changing isProHeavyArmour takes
                        // effect at the next call.
                        armor_factor = isProHeavyArmour ? 3 : 2;
                        break;
                }
            }
            // The result is truncated to an int. For example, a base of 7 with NORMAL armour (1.5)
            // and a factor of 1 gives 10.5, which becomes 10.
            m_beAttackedHardValue = (int)(m_beAttackedHardValueBase * armor_factor * beAttacked_hardValue_factor);
            m_FellDownHardValue = (int)(m_fellDownHadValueBase * armor_factor * fellDown_hardValue_factor);
        }

        /// <summary>
        /// 拾取了普通被动道具后重新计算属性
        /// </summary>
        public void PickUpRectfyProper()
        {
            // Props in the bag add their bonuses through GetAttrValue, so a recompute is enough.
            rectifyPropertiesInspector();
        }

        /// <summary>
        /// Properties are the base attributes plus the gear's and the common props' bonuses.
        /// </summary>
        protected override void rectifyPropertiesInspector()
        {
            base.rectifyPropertiesInspector();
            // Each property is its base value plus the summed gear and bag bonus, for example
            // attack 10 plus a +5 weapon gives 15.
            propertiesInspector.maxHp = basicAttribute.HP + GetAttrValue(Equipment.EquipAttributeType.HP);
            propertiesInspector.attack = basicAttribute.Attack + GetAttrValue(Equipment.EquipAttributeType.ATTACK);
            propertiesInspector.defence = basicAttribute.Defence + GetAttrValue(Equipment.EquipAttributeType.DEFENCE);
            propertiesInspector.critical = basicAttribute.Critical + GetAttrValue(Equipment.EquipAttributeType.CRITICAL);
            // Re-clamps the current hp to the new maximum.
            propertiesInspector.CurrentHp = propertiesInspector.CurrentHp;
            // The properties screen shows ten times the speed, so a Speed of 5 adds 0.5.
            MoveSpeed = move_speed + GetAttrValue(Equipment.EquipAttributeType.Speed) / 10f;
            // With ReductionOfCD 30 the factor is 0.7. With 95 it would be 0.05, which is raised
            // to 0.1.
            if (null != m_skill)
            {
                // ReductionOfCD is a percent; the cooldown never drops below a tenth.
                m_skill.CD_Factor = Mathf.Max(0.1f, 1f - GetAttrValue(Equipment.EquipAttributeType.ReductionOfCD) / 100f);
            }
        }

        /// <summary>
        /// Adds the bonus for one attribute from weapon, armour and bag. Any part that is missing
        /// adds 0.
        /// </summary>
        int GetAttrValue(Equipment.EquipAttributeType type)
        {
            int value = 0;
            if (null != m_weapon)
            {
                value += m_weapon.getValueForAttrType(type);
            }
            if (null != m_armor)
            {
                value += m_armor.getValueForAttrType(type);
            }
            // Before the bag is registered, GetBagSystem returns null and the bag adds nothing.
            if (null != ddSystem && null != GetBagSystem())
            {
                value += bag.getValueForAttrType(type);
            }
            return value;
        }

        /// <summary>
        /// HumanAppearance sends this when the look changes; the status panel copies the head.
        /// </summary>
        public void ChangeheadPortrait()
        {
            // The panel is only told after the hero is born, so gear from before that moment
            // leaves it as it is.
            if (null != status && isBorn)
            {
                status.ChangeheadPortrait();
            }
        }

        #endregion

        #region 动作

        /// <summary>
        /// Every client sets up the hit of the action the hero has just started: the skill's
        /// numbers for the skill clip, the hero's attack and the damage object's own values for
        /// the others. The clips switch the hit box on and off.
        /// </summary>
        protected override void DoAction(string clip_name)
        {
            // Runs on every client when the hero starts an action, so each client sets up the same
            // values on its own damage object.
            DamageInfo info = damageObject.GetComponent<DamageInfo>();
            Extra_DamageObject extra = GetComponent<Extra_DamageObject>();
            // A new name per action lets each action hit a creature once.
            action_times++;
            // For example, the third action overall, using clip "x", gets the name "x_3".
            info.action_name = clip_name + "_" + action_times;
            info.critical = propertiesInspector.critical;

            // The skill numbers are used only when the clip belongs to the state named skill.
            // Every other clip counts as a normal attack.
            if (null != m_skill && heroAnim.GetStateNameByClipName(clip_name).Equals("skill"))
            {
                // The damage is truncated, for example attack 20 × skill damage 1.5 × factor 1
                // gives 30.
                info.damage = (int)(propertiesInspector.attack * m_skill.damage * attack_damage_factor);
                info.hard_value = m_skill.hard_value;
                info.back_dis = m_skill.back_dis;
                info.fell_dowm_dis = m_skill.fell_dwon_dis;
                info.isEffectMoreThanOnce = m_skill.isEffectMoreThanOnce;
                if (null != extra)
                {
                    if (null != m_skill.fly_prefab)
                        extra.extra_damageObject = m_skill.fly_prefab;
                    if (null != m_skill.fly_prefab_inNet)
                        extra.Extra_damageObject_inNet = m_skill.fly_prefab_inNet;
                }
                // The skill is marked used here, when the action starts, and not when the key is
                // pressed.
                m_skill.UsedSkill();
            }
            else
            {
                // The doubling comes after truncation, for example attack 15 × 1.1 gives 16, which
                // doubles to 32. The flag is then cleared for later attacks.
                int damage = (int)(propertiesInspector.attack * attack_damage_factor);
                if (IsGainDemonStrength)
                {
                    damage *= 2;
                    IsGainDemonStrength = false;
                }
                info.damage = damage;
                // The damage object's own values are restored, because an earlier skill may have
                // overwritten them.
                info.hard_value = base_hard_value;
                info.back_dis = base_back_dis;
                info.fell_dowm_dis = base_fell_down_dis;
                info.isEffectMoreThanOnce = false;
                if (null != extra)
                {
                    extra.extra_damageObject = GetAttackFlyPrefab();
                }
            }

            // The imbue debuff is attached to skill and normal hits alike, and cleared when there
            // is no imbue.
            info.debuff_obj = IsImbueElement ? imbue_debuff : null;
            // Other listeners are told that this action of this hero has started.
            CharacterDoActionEndSub.GetInstance().DoActionEnd(netId, clip_name);
        }

        /// <summary>
        /// 远程武器的子弹，附魔时换成对应元素的箭或法球
        /// </summary>
        GameObject GetAttackFlyPrefab()
        {
            // Without a weapon there is no projectile. A weapon that is neither a bow nor a staff
            // always returns its own fly_prefab, which may be null.
            if (null == m_weapon)
                return null;
            PrefabsNotInNetwork prefabs = ddSystem.prefabsNotInNet;
            if (IsImbueElement && imbueTypes.Count > 0 && null != prefabs)
            {
                // Only the last listed element counts, even when several elements are active.
                WeaponImbue.WeaponImbueType type = imbueTypes[imbueTypes.Count - 1];
                GameObject imbue_prefab = null;
                if (m_weapon.category == Equipment.EquipCategory.Bow)
                {
                    switch (type)
                    {
                        case WeaponImbue.WeaponImbueType.fire: imbue_prefab = prefabs.ImbueFireArrow_prefab; break;
                        case WeaponImbue.WeaponImbueType.ice: imbue_prefab = prefabs.ImbueIceArrow_prefab; break;
                        case WeaponImbue.WeaponImbueType.poison: imbue_prefab = prefabs.ImbuePoisonArrow_prefab; break;
                        case WeaponImbue.WeaponImbueType.electricity: imbue_prefab = prefabs.ImbueElectricArrow_prefab; break;
                    }
                }
                else if (m_weapon.category == Equipment.EquipCategory.STAFF)
                {
                    switch (type)
                    {
                        case WeaponImbue.WeaponImbueType.fire: imbue_prefab = prefabs.ImbueFireBall_prefab; break;
                        case WeaponImbue.WeaponImbueType.ice: imbue_prefab = prefabs.ImbueIceBall_prefab; break;
                        case WeaponImbue.WeaponImbueType.poison: imbue_prefab = prefabs.ImbuePoisonBall_prefab; break;
                        case WeaponImbue.WeaponImbueType.electricity: imbue_prefab = prefabs.ImbueElectricBall_prefab; break;
                    }
                }
                // An element with no matching prefab falls back to the weapon's normal projectile.
                if (null != imbue_prefab)
                    return imbue_prefab;
            }
            return m_weapon.fly_prefab;
        }

        /// <summary>
        /// 跳起来，高度和时间用默认值，或SetOnceJumpHeightAndTime给的一次性的值
        /// </summary>
        public void Jump()
        {
            // An override is used only when it is greater than zero. Otherwise the inspector
            // default is used.
            cur_jump_height = once_jump_height > 0 ? once_jump_height : jump_height;
            cur_jump_time = once_jump_time > 0 ? once_jump_time : jump_time;
            // The override lasts for one jump, so it is cleared as soon as it has been read.
            once_jump_height = 0;
            once_jump_time = 0;
            jump_timer = 0;
            m_isJumping = true;
        }

        public void SetOnceJumpHeightAndTime(float height, float time)
        {
            once_jump_height = height;
            once_jump_time = time;
        }

        /// <summary>
        /// Only the body child is lifted. The hero's own transform keeps its ground position during
        /// the jump.
        /// </summary>
        void UpdateJump()
        {
            if (!m_isJumping)
                return;

            jump_timer += Time.deltaTime;
            Vector3 body_pos = m_BodyTransform.localPosition;
            // On landing, the body is set exactly back to bodyHeight, since the last frame of the
            // arc may have stopped above it.
            if (jump_timer >= cur_jump_time)
            {
                m_isJumping = false;
                // The body is put back before the animation change and any stomp.
                body_pos.y = bodyHeight;
                m_BodyTransform.localPosition = body_pos;
                // Landing goes on moving while a direction is still held.
                if (lastMoveFrame >= Time.frameCount - 1)
                    heroAnim.jump_to_move();
                else
                    heroAnim.jump_to_idle();

                // The stomp runs once on landing and clears its trigger.
                if (IsTitanStompTrigger && null != titanStomp)
                {
                    IsTitanStompTrigger = false;
                    titanStomp.Trigger();
                }
                return;
            }
            // For example, with jump_time 0.5 at 0.25 s, sin(π/2) = 1, so the body is the full 0.8
            // above bodyHeight.
            body_pos.y = bodyHeight + Mathf.Sin(jump_timer / cur_jump_time * Mathf.PI) * cur_jump_height;
            m_BodyTransform.localPosition = body_pos;
        }

        #endregion

        #region 受击与死亡

        public override void SetIsCanBeAttacked(bool isCan)
        {
            // While the lock runs the hero cannot be made hittable again, only by force.
            if (isCan && CanBeAtackedLockTimer > 0)
                return;
            base.SetIsCanBeAttacked(isCan);
        }

        /// <summary>
        /// Clears the lock and makes the hero hittable, whatever the lock held.
        /// </summary>
        public void SetCanBeAttacked_Force()
        {
            CanBeAtackedLockTimer = 0;
            base.SetIsCanBeAttacked(true);
        }

        /// <summary>
        /// The base class handles the debuff first. Then burned, freezing and poisoned debuffs go
        /// to the matching resistance, and any other type has no resistance.
        /// </summary>
        public override void DebuffTrigger(Debuff debuff)
        {
            base.DebuffTrigger(debuff);
            SourceOfResistance resistance = null;
            switch (debuff.getInfo().debuffType)
            {
                case Debuff.DebuffType.Burned:
                    resistance = burnedResistance;
                    break;
                case Debuff.DebuffType.Freezing:
                    resistance = freezingResistance;
                    break;
                case Debuff.DebuffType.Poisoned:
                    resistance = poisonedResistance;
                    break;
            }
            if (null != resistance)
            {
                resistance.Trigger(debuff);
            }
        }

        /// <summary>
        /// While alive, hits are ignored while m_isCalculHardValue is off, which is from FellDown
        /// until Lie restores it.
        /// </summary>
        public override void HardValueHandle(int hardValue, float backDis, Vector3 fellDownDir, float fellDownDis, int fellDownDamage = 10)
        {
            if (isAlive)
            {
                if (!m_isCalculHardValue)
                    return;
                // A positive hard value goes to both the base handling and HardValueCalculate.
                // Zero or less while standing calls ToJumping instead.
                if (hardValue > 0)
                {
                    base.HardValueHandle(hardValue, backDis, fellDownDir, fellDownDis, fellDownDamage);
                    HardValueCalculate(hardValue, backDis, fellDownDir, fellDownDis, fellDownDamage);
                }
                else if (!m_isFellDown)
                {
                    ToJumping();
                }
            }
            else if (!m_isDead && !m_isFellDown)
            {
                // The blow that kills knocks the hero over.
                FellDown(fellDownDir, fellDownDis, hardValue);
            }
        }

        /// <summary>
        /// Counts as hit while lying down or while either of the two hit states is playing.
        /// </summary>
        protected override bool IsBeAttackedOrFellDown()
        {
            return m_isFellDown || heroAnim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA")
                || heroAnim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB");
        }

        /// <summary>
        /// Being hit ends a jump and cancels a rescue in progress.
        /// </summary>
        protected override void BeAttacked()
        {
            base.BeAttacked();
            m_isJumping = false;
            CancelSaving();
            heroAnim.beAttacked(beAttackedTimes);
        }

        /// <summary>
        /// Falling stops further hard value counting until Lie restores it after the hero has lain
        /// for a second.
        /// </summary>
        protected override void FellDown(Vector3 fellDownDir, float fellDownDis, int hardValue)
        {
            base.FellDown(fellDownDir, fellDownDis, hardValue);
            m_isCalculHardValue = false;
            m_isFellDown = true;
            m_isJumping = false;
            flyTimer = 0;
            touchWall = false;
            CancelSaving();
            // IsDead steps through 0 when falling, 1 when standing again after a fall or a revive,
            // and 2 when dead.
            heroAnim.SetParament("IsDead", 0);
            heroAnim.fellDown();
        }

        /// <summary>
        /// The hero lies for one second before Lie decides whether to get up.
        /// </summary>
        protected override void LieOnGround()
        {
            base.LieOnGround();
            StartCoroutine(Lie());
        }

        IEnumerator Lie()
        {
            yield return new WaitForSeconds(1f);
            // A hero that died in the meantime stays down, with IsDead left at 2.
            if (isAlive)
            {
                heroAnim.SetParament("IsDead", 1);
                Vector3 pos = m_BodyTransform.localPosition;
                pos.y = bodyHeight;
                m_BodyTransform.localPosition = pos;
                m_isCalculHardValue = true;
            }
        }

        protected override void DieOnGround()
        {
            base.DieOnGround();
            heroAnim.SetParament("IsDead", 2);
        }

        /// <summary>
        /// Update calls this once isAlive turns false. m_isDead guards against running it twice.
        /// </summary>
        public override void die()
        {
            if (m_isDead)
                return;
            m_isDead = true;
            base.die();
            m_isJumping = false;
            CancelSaving();
            InterruptTalking();
            StopImbue();
            // A hero that is already lying down skips the standing death animation.
            if (!m_isFellDown)
            {
                heroAnim.die();
            }
            heroAnim.SetParament("IsDead", 2);

            // A prop that revives the hero clears isGameOver when it hears of the death.
            isGameOver = true;
            // Listeners hear of the death after isGameOver is set, so a prop that revives the hero
            // can clear the flag.
            CharacterDeadSub.GetInstance().CharacterDead(transform);
            // A teammate still standing can come and help.
            if (!ddSystem.isHerosDie() && null != uiMgr.reviveUI)
            {
                uiMgr.reviveUI.ShowTips(transform);
            }
        }

        /// <summary>
        /// 复活：RpcReborn（护臂、队友救起）在每个客户端调用
        /// </summary>
        void Revived(float hp_percent)
        {
            // hp_percent is a fraction of the maximum, at least 1 hp. For example, max 120 × 0.3
            // gives 36, and 120 × 0.001 truncates to 0 and is raised to 1.
            int revive_hp = (int)(propertiesInspector.maxHp * hp_percent);
            if (revive_hp < 1)
                revive_hp = 1;
            propertiesInspector.CurrentHp = revive_hp;
            // NetworkisAlive is set rather than the plain field, and the body collider is switched
            // back on so the hero can be hit again.
            NetworkisAlive = true;
            m_isDead = false;
            isGameOver = false;
            m_isCalculHardValue = true;
            m_BodyTransform.GetComponent<Collider2D>().enabled = true;
            heroAnim.SetParament("IsDead", 1);
            heroAnim.Revive();
            if (null != uiMgr.reviveUI)
            {
                uiMgr.reviveUI.ReviveOver();
            }
        }

        public void ShowReviveEffect(bool isShow)
        {
            // The effect is a child at a fixed path. Without it, nothing happens.
            Transform effect = transform.FindChild("noumenon/revive_effect");
            if (null != effect)
            {
                effect.gameObject.SetActive(isShow);
            }
        }

        Hero GetDyingHeroNearby()
        {
            // The first fallen, born teammate within range in ddSystem.heros wins, so when several
            // are near, list order decides.
            foreach (Hero h in ddSystem.heros)
            {
                if (null == h || h == this || h.isAlive || !h.isBorn)
                    continue;
                if (Vector3.Distance(h.transform.position, transform.position) < revive_distance)
                    return h;
            }
            return null;
        }

        /// <summary>
        /// 开始救队友：祈祷，复活条开始走
        /// </summary>
        void StartSaving(Hero dying_hero)
        {
            // Without the revive UI there is no progress bar, so the rescue does not start.
            if (null == uiMgr.reviveUI)
                return;
            ToIdleState();
            another_dying_hero = dying_hero;
            isSaving = true;
            heroAnim.Pray();
            uiMgr.reviveUI.StartRevive(dying_hero.transform.position, netId);
        }

        /// <summary>
        /// 第二次按拾取键：在复活范围里就救起
        /// </summary>
        void ReviveTeammate()
        {
            // The result and the teammate are read before SaveOver. A result of zero or less, or a
            // teammate already alive, only hides the bar.
            float result = uiMgr.reviveUI.GetReveiveResult();
            Hero dying_hero = another_dying_hero;
            SaveOver();
            dying_hero.ShowReviveEffect(false);
            if (result > 0 && !dying_hero.isAlive)
            {
                dying_hero.CallCmdReborn(result);
                uiMgr.reviveUI.ReviveOver();
            }
            else
            {
                uiMgr.reviveUI.HideRevive();
            }
        }

        void CancelSaving()
        {
            // Only a rescue in progress is cancelled. The teammate's effect and the bar are
            // hidden.
            if (!isSaving)
                return;
            SaveOver();
            if (null != another_dying_hero)
            {
                another_dying_hero.ShowReviveEffect(false);
            }
            uiMgr.reviveUI.HideRevive();
        }

        /// <summary>
        /// 救人结束（ReviveUI在时间走完时也会调用）
        /// </summary>
        public void SaveOver()
        {
            // Only clears the flag and the prayer animation. The UI is handled by whoever calls
            // this.
            isSaving = false;
            heroAnim.StopPray();
        }

        #endregion

        #region 武器附魔

        /// <summary>
        /// Turns on the imbue for one element, shows it on both hands, restarts the timer and sets
        /// the debuff that hits will carry.
        /// </summary>
        public void imbueWeapon(WeaponImbue.WeaponImbueType type)
        {
            IsImbueElement = true;
            // imbueTypes may be null, so it is made again before use.
            if (null == imbueTypes)
            {
                imbueTypes = new List<WeaponImbue.WeaponImbueType>();
            }
            if (!imbueTypes.Contains(type))
            {
                imbueTypes.Add(type);
            }
            if (null != weaponImbue_lHand)
            {
                weaponImbue_lHand.WeaponImbueOn(type);
            }
            if (null != weaponImbue_rHand)
            {
                weaponImbue_rHand.WeaponImbueOn(type);
            }
            // Any call restarts the full duration for all active elements.
            imbue_timer = imbue_duration;

            // The element's debuff rides on every hit until the imbue wears off.
            int damage = propertiesInspector.attack / 5 + 1;
            // The debuff follows the element of the latest call, while imbueTypes keeps the order
            // of first application. For example, attack 24 gives 24 / 5 + 1 = 5, and attack 0
            // still gives 1.
            switch (type)
            {
                case WeaponImbue.WeaponImbueType.fire:
                    imbue_debuff = Debuff.DebuffInfo.getBurnedInstance(damage);
                    break;
                case WeaponImbue.WeaponImbueType.ice:
                    imbue_debuff = Debuff.DebuffInfo.getFreezingInstance(damage);
                    break;
                case WeaponImbue.WeaponImbueType.poison:
                    imbue_debuff = Debuff.DebuffInfo.getPoisonedInstance(damage);
                    break;
                case WeaponImbue.WeaponImbueType.electricity:
                    imbue_debuff = Debuff.DebuffInfo.getElectricalInstance(damage);
                    break;
            }
        }

        /// <summary>
        /// The timer only runs while an imbue is on, and it ends the imbue at zero or below.
        /// </summary>
        void UpdateImbue()
        {
            if (!IsImbueElement)
                return;
            imbue_timer -= Time.deltaTime;
            if (imbue_timer <= 0)
            {
                StopImbue();
            }
        }

        void StopImbue()
        {
            // Every listed element is switched off on both hands before the list is cleared.
            if (null != imbueTypes)
            {
                foreach (WeaponImbue.WeaponImbueType type in imbueTypes)
                {
                    if (null != weaponImbue_lHand)
                        weaponImbue_lHand.WeaponImbueOff(type);
                    if (null != weaponImbue_rHand)
                        weaponImbue_rHand.WeaponImbueOff(type);
                }
                imbueTypes.Clear();
            }
            IsImbueElement = false;
            imbue_debuff = null;
        }

        #endregion

        #region 换场景

        /// <summary>
        /// 进入新的场景：从来的那个出口（或场景入口）走进来
        /// </summary>
        public void toNextStage()
        {
            // Clearing the focuses through the properties also hides the tip box. A talk from the
            // old stage is cut off.
            focusStageWay = null;
            FocusItemOnGround = null;
            FocusSceneItem = null;
            FocusNpc = null;
            FocusLockedGate = null;
            InterruptTalking();

            // The walk gives input back unless the stage is the start stage entered by its entry
            // way. For example, the way back into the start hall from a later stage has
            // lasted_activated_stageWay set, so input comes back here.
            Vector3 offset = Vector3.zero;
            GameStage stage = ddSystem.stageCtrl.cur_stage;
            if (null != stage)
            {
                // The hero comes in through the last way used, and the stage's entry way is used
                // only when there is none.
                StageWay way = null != stage.lasted_activated_stageWay ? stage.lasted_activated_stageWay : stage.entry_way;
                if (null != way)
                {
                    transform.position = way.transform.position;
                    // The way's direction leads out of the stage, so the hero walks the other way.
                    switch (way.inputToMove)
                    {
                        case DIR.LEFT:
                            offset.x = 1.4f;
                            break;
                        case DIR.RIGHT:
                            offset.x = -1.4f;
                            break;
                        case DIR.DOWN:
                            offset.y = 0.8f;
                            break;
                        case DIR.UP:
                            offset.y = -0.8f;
                            break;
                    }
                }
            }
            // The start stage gives the input back at the end of its intro (StartStageCtrl); the way back to its hall
            // gives it back here.
            setToNextStageParam(0.5f, offset, null == stage || null != stage.lasted_activated_stageWay || null == stage.GetComponent<GameStartStage>());
        }

        /// <summary>
        /// 自动走一段：time秒走offset；isRecoverInput为true时走完交还输入
        /// </summary>
        public void setToNextStageParam(float time, Vector3 offset, bool isRecoverInput = true)
        {
            // Starts the automatic walk. HandleInput ignores keys until UpdateToNextStage ends it.
            m_isToNextStage = true;
            to_next_stage_timer = 0;
            // A time of zero or less becomes 0.01 s, so the per-frame step never divides by zero.
            to_next_stage_time = time > 0 ? time : 0.01f;
            to_next_stage_offset = offset;
            isRecoverInputAtStage = isRecoverInput;
            m_isJumping = false;
            // The hero turns to face the direction of the walk. A purely vertical offset keeps the
            // current facing.
            if (offset.x > 0)
                changeDir(1);
            else if (offset.x < 0)
                changeDir(-1);
        }

        /// <summary>
        /// The offset is spread over the walk time, for example 1.4 over 0.5 s gives 2.8 units per
        /// second.
        /// </summary>
        void UpdateToNextStage()
        {
            if (!m_isToNextStage)
                return;

            to_next_stage_timer += Time.deltaTime;
            // Only the owning client moves the transform. The other copies get the position
            // through the network.
            if (isLocalPlayer)
            {
                transform.localPosition += to_next_stage_offset * (Time.deltaTime / to_next_stage_time);
            }
            // The move animation is restarted whenever the animator leaves it during the walk.
            if (!heroAnim.isMoving())
            {
                heroAnim.move();
            }

            if (to_next_stage_timer < to_next_stage_time)
                return;

            // At the end, the hero goes idle, and the shadow collider and NetworkTransform are
            // switched back on.
            m_isToNextStage = false;
            heroAnim.idle();
            // Switched off while the stage changed; back on once the hero is clear of the way.
            Transform shadow = transform.FindChild("shadow");
            if (null != shadow)
            {
                shadow.GetComponent<BoxCollider2D>().enabled = true;
            }
            NetworkTransform nt = GetComponent<NetworkTransform>();
            if (null != nt)
            {
                nt.enabled = true;
            }
            // Input is only released when the input controller is still in the IGNORE layer, so
            // another layer that was set meanwhile stays.
            if (isRecoverInputAtStage && isLocalPlayer && ddSystem.inputCtrl.inputLayer == InputController.InputLayer.IGNORE)
            {
                ddSystem.inputCtrl.IgnoreInput(false);
            }
        }

        #endregion

        #region 变身

        /// <summary>
        /// 变身：本地玩家向服务器加一个玩家对象，控制器号是自己的加上变身的类型
        /// (MyNetworkManager按号码的余数选预设，变身的角色减去类型找回英雄)
        /// </summary>
        void BecomeOther(PlayerType type)
        {
            // Only a living, untransformed local hero can transform. Being stopped first keeps it
            // from walking on underneath the form.
            if (!isLocalPlayer || !isAlive || null != other_character)
                return;
            ToIdleState();
            ClientScene.AddPlayer((short)(playerControllerId + (short)type));
        }

        public void becomeAnimal(PlayerType type)
        {
            BecomeOther(type);
        }

        public void becomeWerewolf()
        {
            BecomeOther(PlayerType.CharaWerewolf);
        }

        public void becomeCocoon()
        {
            BecomeOther(PlayerType.CharaCocoon);
        }

        /// <summary>
        /// The form's own scripts call these when they start. From then on, keys go to the form.
        /// </summary>
        public void SetCharacterAnimal(GameObject animal)
        {
            other_character = animal;
        }

        public void SetCharacterWerewolf(GameObject werewolf)
        {
            other_character = werewolf;
        }

        /// <summary>
        /// The cocoon also plays the trapped animation on the hero.
        /// </summary>
        public void SetCharacterCocoon(GameObject cocoon)
        {
            other_character = cocoon;
            heroAnim.Trapped();
        }

        /// <summary>
        /// 动物时间到（只在本地玩家调用）：动物对象由服务器销毁
        /// </summary>
        public void AnimalOver()
        {
            // The hero lets go of the animal before asking the server to destroy it, so keys stop
            // going to it at once.
            GameObject animal = other_character;
            other_character = null;
            if (null != animal)
            {
                CallCmdDestroyOtherCharacter(animal.GetComponent<NetworkIdentity>().netId);
            }
        }

        /// <summary>
        /// 狼人结束，狼自己销毁
        /// </summary>
        public void WerewolfOver()
        {
            // The wolf destroys itself, so only the reference is cleared.
            other_character = null;
        }

        /// <summary>
        /// 破茧而出：茧还要在下一帧把身体显示回来，晚一点再销毁
        /// </summary>
        public void CharacterCocoonBreak()
        {
            // The hero jumps straight to idle, and the cocoon object is removed a second later.
            GameObject cocoon = other_character;
            other_character = null;
            if (null != cocoon)
            {
                // Plays idle on layer 0 from the start, which replaces the trapped pose at once.
                GetComponent<Animator>().Play("idle", 0, 0f);
                StartCoroutine(DestroyOtherCharacterDelay(cocoon, 1f));
            }
        }

        /// <summary>
        /// The server destroys the object after the delay.
        /// </summary>
        IEnumerator DestroyOtherCharacterDelay(GameObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The object may already be gone when the delay ends. Then nothing is sent.
            if (null != obj)
            {
                CallCmdDestroyOtherCharacter(obj.GetComponent<NetworkIdentity>().netId);
            }
        }

        #endregion

        #region 其它

        /// <summary>
        /// normal_vec and turn_vec come from the tip's current scale, so the tip can mirror itself
        /// against the hero's turns.
        /// </summary>
        public void SetHeadTips(int index)
        {
            HeadTips head_tips = GetComponentInChildren<HeadTips>();
            if (null == head_tips)
                return;
            // The tip flips back when the hero turns, so its 1P/2P reads the right way round.
            Vector3 scale = head_tips.transform.localScale;
            head_tips.normal_vec = new Vector3(Mathf.Abs(scale.x), scale.y, scale.z);
            head_tips.turn_vec = new Vector3(-Mathf.Abs(scale.x), scale.y, scale.z);
            // Indexes above Player_3 are shown as Player_3.
            if (index > (int)HeadTips.PlayerNum.Player_3)
                index = (int)HeadTips.PlayerNum.Player_3;
            head_tips.SetTips((HeadTips.PlayerNum)index, transform);
        }

        /// <summary>
        /// The server changes the mode through a command, given as the enum's int value.
        /// </summary>
        public void ChangeDifficultyModeInGame(GameDifficultyMode.DifficultyMode mode)
        {
            CallCmdChangeDifficultyMode((int)mode);
        }

        protected override void OnDestroy()
        {
            // Ends any talk and removes the hero from ddSystem.heros, so rescues and hero loops no
            // longer see it.
            base.OnDestroy();
            InterruptTalking();
            if (null != ddSystem)
            {
                ddSystem.heros.Remove(this);
            }
        }

        #endregion
    }
}
