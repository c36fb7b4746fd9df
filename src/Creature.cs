/*
 * Shared base for networked characters that turns incoming hits into HP loss, stagger or a
 * knockdown flight, and plays the small body motions that go with them. Hits arrive through
 * BeAttacked or BeAttackedByDebuff and are reduced by defence, shields and factors.
 * DamageCalculate then spends white HP before current HP, while HardValueCalculate sums hit hard
 * values to choose knockback, stagger or FellDown. Knockback, flight and dash code never moves the
 * transform directly: it adds per-second offsets to moveHandler, which Update applies once per
 * frame, clipped by blocked directions, and then clears. HP and alive state live in
 * propertiesInspector on the owning peer and travel through three SyncVars and client commands.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solvenex;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Creature : Entity
    {
        //受击硬直值和摔倒硬直值增加
        [System.NonSerialized]
        public bool m_isCalculHardValue = true;
        //是否处于免疫伤害，不收攻击时的伤害和硬直值影响的状态
        protected bool m_isCanBeAttacked = true;
        //收击硬直参考值
        public int m_beAttackedHardValueBase = 1;
        //摔倒硬直参考值
        public int m_fellDownHadValueBase = 3;
        //收击硬直参考值
        protected int m_beAttackedHardValue = 2;
        //摔倒硬直参考值
        protected int m_FellDownHardValue = 4;
        //摔倒时间
        protected float flyTimeBase = 0.45f;
        //摔倒时间最大值
        protected float flyTimeMax = 0.55f;
        //摔倒时，飞行初始速度
        protected float flySpeedBase = 13;
        protected float flyHeightBase = 0.8f;
        protected float flyHeightMax = 1f;
        protected float floatHeight = 0.2f;
        protected float floatTime = 0.3f;
        /// <summary>
        /// Hits older than this many frames stop counting toward the summed hard value in
        /// HardValueCalculate; at 60 frames per second that is five seconds.
        /// </summary>
        protected const int hardValueFrameLimit = 300;
        //撞墙伤害参考值
        protected int attackByWallDamge = 50;
        //撞墙伤害比例系数
        protected int attackByWallDamgePercent = 100;
        protected UIMgr uiMgr;
        //受击震动与击退持续时间
        private float knockTime = 0.1f;
        /// <summary>
        /// ShakingOfJump lifts the body by this height and lands it again within jump_time seconds.
        /// </summary>
        private float jump_height = 0.12f;
        private float jump_time = 0.18f;
        /// <summary>
        /// Length of one half swing in Shaking; with MaxShakingTime at 4, a shake lasts about 0.16
        /// seconds.
        /// </summary>
        private float shakingTime = 0.04f;
        //受击震动x轴(左右)偏移量
        private float shakingOffsetX = 0.08f;
        private const int MaxShakingTime = 4;
        //怪物为此stage之前创建的，不需要再次计算
        [System.NonSerialized]
        public bool isBorn = false;
        /// <summary>
        /// Maps Time.frameCount to the hard value received in that frame, and several hits in one
        /// frame are summed under one key. Only the frame-window mode of HardValueCalculate reads
        /// it.
        /// </summary>
        protected Dictionary<int, int> frame_hardValuePair;
        /// <summary>
        /// Selects the counting mode: false uses the frame window in frame_hardValuePair, true uses
        /// the two running totals below, which reset only when they trigger.
        /// </summary>
        public bool m_isHardValueAddUp = false;
        protected int m_hardValueAddUp_beAttacked = 0;
        protected int m_hardValueAddUp_fellDown = 0;

        /// <summary>
        /// Counts stagger reactions; HardValueCalculate resets it whenever it clears the stored
        /// hard values.
        /// </summary>
        protected int beAttackedTimes = 0;
        public bool m_isClearHardValueWhenBeAttacked = false; 
        /// <summary>
        /// Resting x of the body, captured in Start; Shaking swings around it and snaps back to it.
        /// </summary>
        protected float m_body_startX; 
        /// <summary>
        /// 受击及摔倒系统相关
        /// </summary>
        protected Vector3 flyDir = new Vector3();
        protected float flyTime = 0;                         // 总时间
        protected float flyTimer = 0;                        // 进度时间
        protected float flySpeed = 0;                        // 速度
        protected float flyHeight = 0;                       // 飞行高度
        /// <summary>
        /// Body height when the knockdown began; the rising half of the flight arc starts from here
        /// and the falling half lands on bodyHeight.
        /// </summary>
        protected float startFellDownDeltaY = 0;
        [HideInInspector]
        public bool touchWall = false;                       // 摔倒中碰到墙壁
        /// <summary>
        /// Set by BeAttackedByWall and cleared only when FlyEndInertia finishes, so one knockdown
        /// deals wall damage at most once.
        /// </summary>
        protected bool isAttackWall = false;
        private float start_height = 0;
        /// <summary>
        /// Seconds left before Update re-enables the body BoxCollider2D; SetBodyColliderHideTime
        /// sets it.
        /// </summary>
        private float boxCollider_hideTimer = 0f;
        
        
        /// <summary>
        /// 基本移动
        /// </summary>
        public class MoveHandler
        {
            /// <summary>
            /// Movement requested for the current frame, in units per second. Update multiplies x
            /// by deltaTime and y by deltaTime * 0.6, so vertical motion is slower, and several
            /// sources may add into these during one frame.
            /// </summary>
            public float offset_x = 0;
            public float offset_y = 0;
            /// <summary>
            /// unableMoveDir clears these flags. They stay false across frames until needResetDir
            /// is set, after which the next reset restores all four.
            /// </summary>
            public bool canLeft = true;
            public bool canRight = true;
            public bool canUp = true;
            public bool canDown = true;
            /// <summary>
            /// Written in Update just before the move is applied, so it holds the position from
            /// before this frame's movement.
            /// </summary>
            public Vector3 lastFrame_pos = new Vector3();
            /// <summary>
            /// When true, Update mirrors the facing once and reset clears the flag again.
            /// </summary>
            public bool needTurn = false; 
            public bool needResetDir = false;

            public MoveHandler()
            { 
            }

            /// <summary>
            /// Runs at the end of every Update, so offsets and needTurn last for one frame only;
            /// direction flags survive unless a reset was requested.
            /// </summary>
            public void reset()
            {
                offset_x = 0;
                offset_y = 0;
                needTurn = false;

                if (needResetDir)
                {
                    canLeft = true;
                    canRight = true;
                    canUp = true;
                    canDown = true;
                    needResetDir = false;
                }
            }

            /// <summary>
            /// True as soon as any one of the four directions is blocked.
            /// </summary>
            public bool isBlock()
            {
                return !(canLeft && canRight && canUp && canDown);
            }

        }

        public MoveHandler moveHandler;
        protected Transform damageObject;

        /// <summary>
        /// FellDown divides the knockdown distance by this, so a mass of 2 halves both the distance
        /// and its effect on flight speed and time.
        /// </summary>
        public float mass_base = 1;
        [System.NonSerialized]
        public float attack_damage_factor = 1;
        [System.NonSerialized]
        public float beAttacked_hardValue_factor = 1;
        [System.NonSerialized]
        public float fellDown_hardValue_factor = 1;

        /// <summary>
        /// While set, the IsCanRun setter ignores every write; LockIsCanRun and UnLockIsCanRun
        /// toggle it.
        /// </summary>
        private bool m_isCanRunLock;
        protected bool m_isCanRun = true;
        protected bool m_isCanMove = true;
        /// <summary>
        /// Every setter stores at least 1: a value of 1 or less, including 0 and negatives, becomes
        /// 1, so these stats never reach zero.
        /// </summary>
        public class BasicAttribute
        {
            private int hp = 0;     //血量
            private int attack = 0;     //攻击力
            private int defence = 0;    //防御力
            private int critical = 0;   //暴击率

            public BasicAttribute()
            {
            }

            public int HP
            {
                get { return hp; }
                set
                {
                    if (value <= 1)
                    {
                        hp = 1;
                    }
                    else
                    {
                        hp = value;
                    }
                }
            }

            public int Attack
            {
                get { return attack; }
                set
                {
                    if (value <= 1)
                    {
                        attack = 1;
                    }
                    else
                    {
                        attack = value;
                    }
                }
            }

            public int Defence
            {
                get { return defence; }
                set
                {
                    if (value <= 1)
                    {
                        defence = 1;
                    }
                    else
                    {
                        defence = value;
                    }
                }
            }

            public int Critical
            {
                get { return critical; }
                set
                {
                    if (value <= 1)
                    {
                        critical = 1;
                    }
                    else
                    {
                        critical = value;
                    }
                }
            }
        }
        protected BasicAttribute basicAttribute;
        protected Animator m_Animator;
        protected float m_attackDis = 0;
        public enum CreatureType
        {
            Player,
            Enemy,
            Neutral
        }

        protected CreatureType m_creatureType;
        protected bool m_isFellDown;
        protected float bodyHeight = 0;
        /// <summary>
        /// Alive flag shared over the network. Writing it through NetworkisAlive, not the field,
        /// marks it dirty so OnSerialize sends it.
        /// </summary>
        [SyncVar]
        public bool isAlive = true;
        //角色生命值，在网路上同步用
        [SyncVar]
        private int syncCurrentHp=1;
        //角色剩余白血量，在网路上同步速度
        [SyncVar]
        private int syncWhiteHp = 0;
        //基本速度
        protected float moveSpeed=5;

        /// <summary>
        /// Buff、Debuff将这些因子乘到对应属性上
        /// </summary>
        [System.NonSerialized]
        public float moveSpeed_factor = 1;
        /// <summary>
        /// Read through AnimatorSpeed, which caps it at 1.3 before Update copies it into the
        /// Animator.
        /// </summary>
        [System.NonSerialized]
        public float anim_speed_factor = 1;
        [System.NonSerialized]
        public float damage_factor = 1;
        /// <summary>
        /// The setters clamp CurrentHp into 0..maxHp and WhiteHp into 0..MaxWhiteHp, so the maxima
        /// must be set first. With maxHp 100, setting 130 stores 100 and setting -5 stores 0; while
        /// maxHp is still 0, any CurrentHp becomes 0.
        /// </summary>
        public class PropertiesInspector
        { 
            public int maxHp = 0;
            private int currentHp = 0;
            public int attack = 0;
            public int defence = 0;
            public int critical = 0;
            private int whiteHp = 0;
            public int MaxWhiteHp = 0;
            public PropertiesInspector()
            {
                 
            }
            public int CurrentHp 
            {
                get { return currentHp;}
                set 
                {
                    if(value <=0)
                    {
                        currentHp = 0;
                    }
                    else if(value > maxHp)
                    {
                        currentHp = maxHp;
                    }
                    else
                    {
                        currentHp = value;
                    }
                }
            }
            public int WhiteHp
            {
                get { return whiteHp; }
                set
                {
                    if (value <= 0)
                    {
                        whiteHp = 0;
                    }
                    else if (value > MaxWhiteHp)
                    {
                        whiteHp = MaxWhiteHp;
                    }
                    else
                    {
                        whiteHp = value;
                    }
                }
            }
        }
        public PropertiesInspector propertiesInspector;

        /// <summary>
        /// Dash state written by DashFront and read by UpdateDashFront; a zero dash_dir means the
        /// dash runs along the current facing only.
        /// </summary>
        [System.NonSerialized]
        public bool isDashFont = false;
        [System.NonSerialized]
        public float dashFront_speed = 0;
        [System.NonSerialized]
        public float dashFront_duration = 0;
        /// <summary>
        /// Seconds elapsed since DashFront started the current dash.
        /// </summary>
        private float dashFront_timer = 0;
        [System.NonSerialized]
        public Vector2 dash_dir = Vector2.zero;

        /// <summary>
        /// 弹窗预制体
        /// </summary>
        [HideInInspector]
        public DialogBox dialogBox;
        [HideInInspector]
        public Transform tip;

        [System.NonSerialized]
        public bool m_isTalking = false;

        /// <summary>
        /// Command ids set and registered in the static constructor; CallCmd methods write them
        /// into the message and the server dispatches on the same value to the matching InvokeCmd
        /// method.
        /// </summary>
        private static int kCmdCmdSetIsAlive;
        private static int kCmdCmdSetCurrentHp;
        private static int kCmdCmdSetWhiteHp;

        /// <summary>
        /// Only allocates helper objects; everything that reads transforms or components waits for
        /// Start and born.
        /// </summary>
        public Creature()
        { 
            basicAttribute = new BasicAttribute();
            propertiesInspector = new PropertiesInspector();

            moveHandler = new MoveHandler();
            moveHandler.reset();
			
            m_isFellDown = false;
            frame_hardValuePair = new Dictionary<int, int>();
        }

        /// <summary>
        /// Runs from the first Update in which isBorn is false. bodyHeight captured here is the
        /// rest height that every arc and bounce returns to, so the body must be at rest at that
        /// moment. The hard-value thresholds are reset to their base values, replacing the initial
        /// 2 and 4.
        /// </summary>
        public virtual void born()
        {
            isBorn = true;
            NetworkisAlive = true;
            bodyHeight = m_BodyTransform.localPosition.y;
            m_beAttackedHardValue = m_beAttackedHardValueBase;
            m_FellDownHardValue = m_fellDownHadValueBase;  
        }

        /// <summary>
        /// Loops over children from the last index down because clearing a child's parent removes
        /// it from the list and shifts later indices; counting down keeps the remaining indices
        /// valid. Debuff children are ended and detached, and disabling the collider also makes
        /// GetIsCanBeAttacked return false.
        /// </summary>
        public virtual void die()
        {
            NetworkisAlive = false;

            for (int i = m_BodyTransform.childCount - 1; i >= 0; --i)
            {
                Transform child = m_BodyTransform.GetChild(i);
                if (child.name.StartsWith("Debuff"))
                {
                    Debuff debuff = child.GetComponent<Debuff>();
                    if (debuff != null)
                    {
                        debuff.debuffOver();
                        debuff.transform.parent = null;
                    }
                }
            }
            m_isCalculHardValue = false;
            m_BodyTransform.GetComponent<Collider2D>().enabled = false;
        }

        /// <summary>
        /// Expects children at noumenon/damageObject and noumenon/dialogBox, and an object named
        /// UI_Root carrying UIMgr in the scene.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            damageObject = transform.FindChild("noumenon").FindChild("damageObject");
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            tip = transform.FindChild("noumenon/dialogBox");
            m_body_startX = m_BodyTransform.transform.localPosition.x;
			m_Animator = GetComponent<Animator>();
        }

        protected override void Update()
        {
            base.Update();
            
            // born runs lazily here instead of in Start, so a creature marked isBorn beforehand
            // skips it.
            if (!isBorn)
            {
                born();
            }

			// Dash and movement run only on the peer that owns the motion: the local player for
			// objects with local authority, the server for the rest.
			if (localPlayerAuthority && isLocalPlayer)
			{
				UpdateDashFront ();
			} else if (!localPlayerAuthority && isServer){
				UpdateDashFront ();
			}

            // When the timer runs out, the body collider comes back on even if something else
            // disabled it during the wait.
            if (boxCollider_hideTimer > 0)
            {
                boxCollider_hideTimer -= Time.deltaTime;
                if (boxCollider_hideTimer <= 0f)
                    m_BodyTransform.GetComponent<BoxCollider2D>().enabled = true;
            }

            // Flying runs before the movement step so the offsets it adds are applied in the same
            // frame.
            if (m_isFellDown)
                Flying(Time.deltaTime);

            moveHandler.lastFrame_pos = transform.localPosition;
            // Each axis is zeroed only when it pushes into a blocked side, then scaled by
            // deltaTime. For example, an offset_x of 6 at 0.02 s moves 0.12 and an offset_y of 6
            // moves 0.072.
            if (m_isCanMove)
            {
                if (isLocalPlayer || (isServer && !localPlayerAuthority))
                {
                    if (!moveHandler.canLeft && moveHandler.offset_x < 0)
                    {
                        moveHandler.offset_x = 0;
                    }
                    else if (!moveHandler.canRight && moveHandler.offset_x > 0)
                    {
                        moveHandler.offset_x = 0;
                    }

                    if (!moveHandler.canUp && moveHandler.offset_y > 0)
                    {
                        moveHandler.offset_y = 0;
                    }
                    else if (!moveHandler.canDown && moveHandler.offset_y < 0)
                    {
                        moveHandler.offset_y = 0;
                    }

                    Vector3 pos = transform.localPosition;
                    pos.x += moveHandler.offset_x * Time.deltaTime;
                    pos.y += moveHandler.offset_y * Time.deltaTime * 0.6f;
                    transform.localPosition = pos;

                    // A turn negates scale.z and derives the facing from its sign, then sets the y
                    // rotation to 0 or 180 degrees to match rootDir.
                    if (moveHandler.needTurn)
                    {
                        Vector3 scale = transform.localScale;
                        scale.z *= -1;
                        transform.localScale = scale;
                        //相当于镜头左右转
                        if (transform.localScale.z > 0)
                            NetworkrootDir = 1;
                        else
                            NetworkrootDir = -1;
                        if (rootDir > 0)
                        {
                            Quaternion rot = Quaternion.Euler(new Vector3(0, 0, 0));
                            transform.localRotation = rot;
                        }
                        else
                        {
                            Quaternion rot = Quaternion.Euler(new Vector3(0, 180, 0));
                            transform.localRotation = rot;
                        }
                        if (isLocalPlayer)
                        {
                            if (transform.localScale.z > 0)
                                TestChangeRootDir(1);
                            else
                                TestChangeRootDir(-1);
                        }
                    }
                }
            }
            // Runs even when m_isCanMove is false, so offsets requested while movement is disabled
            // are discarded, not saved for later.
            moveHandler.reset();
            //更新血量
            if(isServer)
            {
                // The server publishes its inspector values; clients copy the synced values back,
                // where the setters clamp them against the client's own maxHp and MaxWhiteHp.
                NetworksyncCurrentHp = propertiesInspector.CurrentHp;
                NetworksyncWhiteHp = propertiesInspector.WhiteHp;
            }
            else
            {
                propertiesInspector.CurrentHp = syncCurrentHp;
                propertiesInspector.WhiteHp = syncWhiteHp;
            }
            // The Animator's speed is only written when it differs from AnimatorSpeed.
            if (m_Animator != null && m_Animator.speed != AnimatorSpeed)
            {
                m_Animator.speed = AnimatorSpeed;
            }
        }

        public virtual void DebuffTrigger(Debuff debuff)
        {

        }

        public virtual void SetIsCanBeAttacked(bool isCan) {
            m_isCanBeAttacked = isCan;
        }

        /// <summary>
        /// Needs both the immunity flag and an enabled body collider, so SetBodyColliderHideTime
        /// also makes the creature unattackable for that time.
        /// </summary>
        public bool GetIsCanBeAttacked() {
            return m_isCanBeAttacked && BodyTransform.GetComponent<BoxCollider2D>().enabled;
        }

        /// <summary>
        /// Debuff damage skips defence, criticals and shields; only damage_factor scales it, so 40
        /// with a factor of 0.5 deals 20. It returns 0 when dead or immune, and an immune hit still
        /// shows a 0.
        /// </summary>
        public virtual int BeAttackedByDebuff(int damage, Debuff.DebuffType debuffType)
        {
            if (!isAlive) return 0;

            int total_damage = damage;
            total_damage = (int)(damage_factor * total_damage);

            Vector3 pos = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.center - transform.position;
            // Moves the damage number 0.3 against the facing so it appears beside the body centre.
            pos.x += getDir() > 0 ? -0.3f : 0.3f;
            //免疫伤害
            if(!m_isCanBeAttacked){
                DamageValueShow(0, -getDir(), false, pos, debuffType);
                return 0;
            }
            //显示伤害
            DamageValueShow(-total_damage, -getDir(), false, pos, debuffType);
            //计算伤害并判断是否死亡
            DamageCalculate(total_damage);
            // Tells this object and its children about the hit, passing the side opposite the
            // facing.
            BroadcastMessage("CreatureBeAttacked", -getDir(), SendMessageOptions.DontRequireReceiver);

            return total_damage;
        }

        //伤害计算
        public virtual int BeAttacked(int damage, float back_dis, bool isCritical = false, int hard_value = 0, Transform attacker = null)
        {
            // Dead creatures take nothing and show nothing.
            if (!isAlive) return 0;

            // Defence divides damage by 1 + defence/30: 100 damage against 30 defence gives 50,
            // and 75 if critical.
            int total_damage = (int)(damage / (1 + (float)propertiesInspector.defence / 30));
            if (isCritical)
            {
                total_damage = (int)(1.5f * total_damage);
            }

            // Integer floor of damage/7 + 2, applied after the critical bonus and before
            // damage_factor. For 100 damage the floor is 16, so against 300 defence the 9 from
            // above is raised to 16.
            int limit = damage / 7 + 2;
            if (total_damage < limit)
            {
                total_damage = limit;
            }
            
            total_damage = (int)(damage_factor * total_damage);
            AttackInfo info = new AttackInfo();
            // For heroes, the hit is handed to CharacterBeAttackedSub, whose handlers may change
            // info.damage, and the result is read back. This happens before the immunity check, so
            // handlers hear about hits that then deal 0.
            if (this is HeroBase)
            {
                info.damage = total_damage;
                info.isCritial = isCritical;
                info.attack_dir = (back_dis > 0) ? DIR.LEFT : DIR.RIGHT;
                info.injurer = transform;
                info.attacker = attacker;

                CharacterBeAttackedSub.GetInstance().CharacterBeAttacked(info);

                total_damage = info.damage;

                // Shield tiers apply when back_dis has the opposite sign to the facing. Hard
                // values up to 20 keep 20% plus 1 (75 becomes 16) and may stagger a non-boss
                // monster attacker whose m_beAttackedHardValue is below 100; hard values 21 to 49
                // keep 60% plus 1 (75 becomes 46); 50 and above are not reduced.
                if (back_dis * getDir() < 0 && GetComponent<Hero>().isDefenseByShield)
                {
                    if (hard_value <= 20)
                    {
                        ddSystem.joystickCtrl.ShakeJoystick(0.3f, hard_value);
                        total_damage = (int)(total_damage * 0.2f) + 1;

                        //盾牌反伤对方
                        if(attacker != null){
                            Monster monster = attacker.GetComponent<Monster>();
                            if(monster != null && monster.m_isBoss == false && monster.m_beAttackedHardValue < 100)
                            {
                                monster.AntiInjuryByShield();
                            }
                        }
                    }
                    else if (hard_value < 50)
                    {
                        ddSystem.joystickCtrl.ShakeJoystick(0.3f, hard_value);
                        total_damage = (int)(total_damage * 0.6f) + 1;
                    }
                }
            }

            Vector3 pos;
            // For bosses the number sits midway between the attacker's noumenon/damageObject
            // collider and the boss body, so attacker must be non-null here. For others it sits at
            // the body centre, moved 0.3 toward the knockback side.
            if (this is Monster && GetComponent<Monster>().m_isBoss)
            {
                Collider2D heroDamageColl = attacker.FindChild("noumenon/damageObject").GetComponent<BoxCollider2D>();
                Collider2D bossBodyColl = m_BodyTransform.GetComponent<BoxCollider2D>();
                Vector3 heroCenter = heroDamageColl.bounds.center;
                Vector3 bossBodyCenter = bossBodyColl.bounds.center;

                pos = new Vector3((heroCenter.x + bossBodyCenter.x) / 2, (heroCenter.y + bossBodyCenter.y) / 2, 0);
                pos = pos - transform.localPosition;
            }
            else
            {
                pos = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.center - transform.position;
                pos.x += back_dis > 0 ? 0.3f : -0.3f;
            }
            //免疫伤害
            if(!m_isCanBeAttacked){
                // Immune hits show a 0 and return without touching HP or notifying the after-hit
                // subscribers.
                DamageValueShow(0, back_dis > 0 ? 1 : -1, isCritical, pos);
                return 0;
            }
            //显示伤害
            DamageValueShow(-total_damage, back_dis > 0 ? 1 : -1, isCritical, pos);
            //计算伤害并判断是否死亡
            DamageCalculate(total_damage);

            // After-hit subscribers receive the same info object the earlier handlers saw.
            if (this is HeroBase)
                CharacterBeAttackedAfterSub.GetInstance().CharacterBeAttackedAfter(info);

            return total_damage;
        }

        /// <summary>
        /// Turns a hit's hard value into exactly one reaction: plain knockback and shake, a stagger
        /// through BeAttacked, or a knockdown through FellDown. Only hits that do not take one of
        /// the hero shield returns are recorded toward later thresholds.
        /// </summary>
        protected void HardValueCalculate(int hardValue, float backDis, Vector3 fellDownDir, float fellDownDis, int fellDownDamage)
        {
            if (!isAlive) return;

            // When cleared, this only blocks the stagger tier of the frame-window mode; a
            // knockdown can still happen.
            bool canBeAttacked = true;
            if (this is Hero)
            {
                // Same shield tiers as in BeAttacked. These returns come before any hard value is
                // recorded, so blocked hits never build toward a knockdown.
                if (backDis * getDir() < 0 && GetComponent<Hero>().isDefenseByShield)
                {
                    if (hardValue <= 20)
                    {
                        KnockBack(backDis);
                        ToShaking();
                        return;
                    }
                    else if (hardValue < 50)
                    {
                        KnockBack(backDis);
                        ToShaking();
                        BeAttacked();
                        ++beAttackedTimes;
                        return;
                    }
                }

                // A melee hero in the middle of a common attack or special action does not
                // stagger.
                if (((Hero)this).Weapon.category == Equipment.EquipCategory.SINGLE_HANDED_MELEE || ((Hero)this).Weapon.category == Equipment.EquipCategory.TWO_HANDED_MELEE)
                {
                    HeroAnim heroAnim = GetComponent<HeroAnim>();
                    if (heroAnim.isCommonAttack() || heroAnim.isSpecialAction())
                        canBeAttacked = false;
                }
            }

            // Frame-window mode: the new hardValue plus every stored entry within 300 frames. With
            // the base thresholds 1 and 3, a hit of 2 at frame 100 totals 2 and staggers, and a
            // hit of 2 at frame 150 totals 4 and knocks down, clearing the store. A hit at frame
            // 450 would drop the frame-100 entry, since 350 > 300.
            if (!m_isHardValueAddUp)
            {
                int frame = Time.frameCount;
                int remainValue = hardValue;
                List<int> erasefFrame = new List<int>();
                bool clear = false;
                // Expired keys are collected and removed after the loop because a Dictionary
                // cannot be changed while it is being enumerated.
                foreach (int f in frame_hardValuePair.Keys)
                {
                    if ((frame - f) <= hardValueFrameLimit)
                    {
                        remainValue += frame_hardValuePair[f];
                    }
                    else
                    {
                        erasefFrame.Add(f);
                    }
                }

                if (remainValue >= m_FellDownHardValue)
                {
                    clear = true;
                    attackByWallDamge = fellDownDamage;
                    FellDown(fellDownDir, fellDownDis, hardValue);
                }
                else if (remainValue >= m_beAttackedHardValue && canBeAttacked)
                {
                    BeAttacked();
                    KnockBack(backDis);
                    ToShaking();
                    ++beAttackedTimes;
                    // On the second stagger with clearing enabled, the counts are wiped and
                    // BeAttackedManyTimes is broadcast 0.6 s later.
                    if (beAttackedTimes >= 2 && m_isClearHardValueWhenBeAttacked)
                    {
                        clear = true;
                        StartCoroutine(BeAttackedManyTimesDelay());
                    }
                }
                else
                {
                    KnockBack(backDis);
                    ToShaking();
                }

                // A knockdown or many-hits clear records nothing; otherwise this hit is stored
                // under the current frame and expired frames are pruned.
                if (clear)
                {
                    beAttackedTimes = 0;
                    frame_hardValuePair.Clear();
                }
                else
                {
                    if (frame_hardValuePair.ContainsKey(frame))
                    {
                        frame_hardValuePair[frame] += hardValue;
                    }
                    else
                    {
                        frame_hardValuePair.Add(frame, hardValue);
                    }

                    foreach (int f in erasefFrame)
                    {
                        frame_hardValuePair.Remove(f);
                    }
                }
            }
            else
            {
                //正在受击中，或正在摔倒中，不能保持连续不断受击
                if (IsBeAttackedOrFellDown())
                    return;

                // Running-total mode: hits that arrive during a reaction return above without
                // being added. The comparisons are strict and use the base fields, so with a
                // knockdown base of 3, four hits of 1 reach 4 and cause FellDown. The stagger
                // total resets when either reaction fires; the knockdown total resets only on a
                // knockdown.
                m_hardValueAddUp_beAttacked += hardValue;
                m_hardValueAddUp_fellDown += hardValue;

                if (m_hardValueAddUp_fellDown > m_fellDownHadValueBase)
                {
                    m_hardValueAddUp_fellDown = 0;
                    m_hardValueAddUp_beAttacked = 0;
                    attackByWallDamge = fellDownDamage;
                    FellDown(fellDownDir, fellDownDis, hardValue);
                }
                else if (m_hardValueAddUp_beAttacked > m_beAttackedHardValueBase)
                {
                    m_hardValueAddUp_beAttacked = 0;
                    BeAttacked();
                    KnockBack(backDis);
                    ToShaking();
                    ++beAttackedTimes;
                }
                else
                {
                    KnockBack(backDis);
                    ToShaking();
                }
            }

        }

        /// <summary>
        /// Hook for subclasses; the base returns false, so the running-total mode never skips a
        /// hit.
        /// </summary>
        protected virtual bool IsBeAttackedOrFellDown()
        {
            return false;
        }

        /// <summary>
        /// Waits 0.6 s before broadcasting, so the reaction starts after the stagger that triggered
        /// it.
        /// </summary>
        IEnumerator BeAttackedManyTimesDelay()
        {
            yield return new WaitForSeconds(0.6f);
            BroadcastMessage("BeAttackedManyTimes", SendMessageOptions.DontRequireReceiver);
        }
        

        /// <summary>
        /// Forced stagger with zero-distance knockback, used when a hero's shield blocks a light
        /// hit. It bypasses the hard-value bookkeeping and only bumps beAttackedTimes.
        /// </summary>
        public void AntiInjuryByShield()
        {
            ++beAttackedTimes;
            BeAttacked();
            KnockBack(0);
            ToShaking();
        }
        

        /// <summary>
        /// Hook for subclasses to route hard values; the base does nothing.
        /// </summary>
        public virtual void HardValueHandle(int hardValue, float backDis, Vector3 fellDownDir, float flellDownDis, int fellDownDamage = 10)
        {

        }

        /// <summary>
        /// Takes a number from the pool and starts it on this transform. Damage is negative for HP
        /// loss and 0 for immune hits, and dir picks the side it drifts toward.
        /// </summary>
        public virtual void DamageValueShow(int damage, int dir, bool isCritical = false, Vector3 pos = default(Vector3), Debuff.DebuffType debuffType = Debuff.DebuffType.None)
        {
            DamageValue.DamageValueInfo damageValueInfo = new DamageValue.DamageValueInfo();
            damageValueInfo.offset = pos; 
            damageValueInfo.dir = dir;
            damageValueInfo.isCritial = isCritical;
            damageValueInfo.debuffType = debuffType;

            DamageValue damageValue = ddSystem.damageValueMgr.GetDamageValue();

            damageValue.Init(damage, transform, damageValueInfo);
        }

        /// <summary>
        /// Shows the number, then applies the damage; wall hits take this path.
        /// </summary>
        public virtual void DamageCalculate(int damage, int dir, bool isCritical, Vector3 damage_pos)
        {
            DamageValueShow(-damage, dir, isCritical, damage_pos);
            DamageCalculate(damage);
        }

        /// <summary>
        /// White HP absorbs damage first. Damage 30 against 10 white HP removes 20 current HP and
        /// empties white HP, while damage 5 leaves 5 white HP. Only the server, for objects without
        /// local authority, and the owning client, for objects with it, apply damage; other peers
        /// change nothing here.
        /// </summary>
        public virtual void DamageCalculate(int damage)
        {
            if(!localPlayerAuthority && isServer)
            {
                int different_hp=damage-propertiesInspector.WhiteHp;
                if(different_hp>0)
                {
                    propertiesInspector.CurrentHp-=different_hp;
                    propertiesInspector.WhiteHp=0;
                }
                else
                {
                    propertiesInspector.WhiteHp-=damage;
                }
                if (propertiesInspector.CurrentHp <= 0)
                {
                    NetworkisAlive =  false;
                }
            }
            else if(localPlayerAuthority && isLocalPlayer)
            {
                int different_hp=damage-propertiesInspector.WhiteHp;
                if(different_hp>0)
                {
                    propertiesInspector.CurrentHp-=different_hp;
                    propertiesInspector.WhiteHp=0;
                }
                else
                {
                    propertiesInspector.WhiteHp-=damage;
                }
                // The owning client pushes both values to the server, whose Update would otherwise
                // keep publishing its own older inspector values.
                CallCmdSetCurrentHp(propertiesInspector.CurrentHp);
                CallCmdSetWhiteHp(propertiesInspector.WhiteHp);
                if (propertiesInspector.CurrentHp <= 0)
                {
                    NetworkisAlive = false;
                    CallCmdSetIsAlive(false);
                }
            }
        }

        /// <summary>
        /// Fills flyDir, flyHeight, flySpeed and flyTime for Flying.
        /// </summary>
        protected virtual void FellDown(Vector3 fellDownDir, float fellDownDis, int hardValue)
        {
            flyDir = fellDownDir;

            // When the creature already faces the flight direction, it is turned so it faces back
            // against the flight.
            if (getDir() * flyDir.x > 0)
            {
                moveHandler.needTurn = true;
            }

            startFellDownDeltaY = m_BodyTransform.localPosition.y;
            // (hardValue - 1) / 5 is integer division: hard values 1 to 5 give 0.8, and 6 to 10
            // give 1.6, which the cap lowers to 1.
            flyHeight = flyHeightBase * ((hardValue - 1) / 5 + 1);
            if (flyHeight >= flyHeightMax)
                flyHeight = flyHeightMax;

            // With mass 1, a distance of 5 gives speed 13 * 2 = 26 and a flyTime from the height
            // formula, capped at 0.55. A distance of 0.5 keeps speed 13 and gives 0.45 * 0.5 =
            // 0.225 s.
            fellDownDis /= mass_base;
            if (fellDownDis > 1f)
            {
                flySpeed = flySpeedBase * ((fellDownDis - 1) / 4 + 1);
                flyTime = flyTimeBase * ((flyHeight + startFellDownDeltaY - bodyHeight - flyHeightBase) / 5 + 1);
                if (flyTime > flyTimeMax)
                    flyTime = flyTimeMax;
            }
            else
            {
                flySpeed = flySpeedBase;
                flyTime = flyTimeBase * fellDownDis;
            }
        }

        /// <summary>
        /// Advances the knockdown each frame while m_isFellDown is set: it lifts the body along a
        /// sine arc and pushes the root along flyDir, or handles hitting a wall when that way is
        /// blocked.
        /// </summary>
        protected virtual void Flying(float deltaTime)
        {
            flyTimer += deltaTime;

            Vector3 body_pos = m_BodyTransform.localPosition;
            // 摔倒结束，将人物拉回来
            if (flyTimer >= flyTime)
            {
                // Landing snaps the body to bodyHeight, shows dust, starts the end bounce and
                // calls the lie or die hook; heroes also shake the camera.
                m_isFellDown = false;
                ShowFog(12, transform.localPosition);
                FellDownTransion();
                if(this is HeroBase)
                    ddSystem.camCtrl.Shake();
                body_pos.y = bodyHeight;
                m_BodyTransform.localPosition = body_pos;
                return;
            }

            if (IsCanFly())
            {
                float height = 0;
                // Both halves give flyHeight + startFellDownDeltaY at the midpoint, and the second
                // gives bodyHeight at the end, so the arc has no jumps while landing on the normal
                // rest height.
                if (flyTimer <= flyTime * 0.5f)
                {
                    height = (Mathf.Sin(flyTimer / flyTime * Mathf.PI)) * flyHeight + startFellDownDeltaY;
                }
                else {
                    height = (Mathf.Sin(flyTimer / flyTime * Mathf.PI)) * (flyHeight + startFellDownDeltaY - bodyHeight) + bodyHeight;
                }
                body_pos.y = height;
                m_BodyTransform.localPosition = body_pos;

                // Horizontal speed falls along a cosine from flySpeed to 0 but is kept at a
                // magnitude of at least 6. With speed 13 at 90% of the flight, 13 * cos(0.45π) is
                // about 2.03, so 6 is used.
                Vector3 offset = flyDir * flySpeed * Mathf.Cos((Mathf.PI / 2) * (flyTimer / flyTime));
                
                offset.x = Mathf.Abs(offset.x) < 6 ? 6 * flyDir.x : offset.x; 
                moveHandler.offset_x += offset.x;
                moveHandler.offset_y += offset.y;
            }
            else if (!touchWall)
            {
                // The first blocked frame deals wall damage and jumps the timer to 60% if it is
                // earlier, so a blocked fall lands sooner.
                touchWall = true;
                Vector3 pos = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.center - transform.position;
                BeAttackedByWall(flyDir.x > 0 ? 1 : -1, pos);
                if (flyTimer <= flyTime * 0.6f)
                {
                    flyTimer = flyTime * 0.6f;
                }
            }
        }

        //判断是否障碍，可以进入飞行状态
        private bool IsCanFly()
        {
            // Blocked when any axis the flight moves along has its direction flag cleared; a zero
            // component never blocks.
            if (!moveHandler.canLeft && flyDir.x < 0)
                return false;
            if (!moveHandler.canRight && flyDir.x > 0)
                return false;
            if (!moveHandler.canUp && flyDir.y > 0)
                return false;
            if (!moveHandler.canDown && flyDir.y < 0)
                return false;
            return true;
        }
        
        /// <summary>
        /// Starts the landing bounce, then hands over to LieOnGround or DieOnGround depending on
        /// isAlive.
        /// </summary>
        protected void FellDownTransion()
        {
            StartCoroutine(FlyEndInertia());
            if (isAlive)
            {
                LieOnGround();
            }
            else
            {
                DieOnGround();
            }
        }

        protected virtual void LieOnGround()
        {
        }

        protected virtual void DieOnGround()
        {
        }

        /// <summary>
        /// A 0.2 bounce over floatTime seconds that keeps pushing 3 units per second along flyDir
        /// while unblocked. After each yield the offset is added at the end of the frame and
        /// applied by the next Update.
        /// </summary>
        IEnumerator FlyEndInertia()
        {
            float floatTimer = 0;
            while (true)
            {
                floatTimer += Time.deltaTime;
                Vector3 body_pos = m_BodyTransform.localPosition;
                if (floatTimer >= floatTime)
                {
                    body_pos.y = bodyHeight;
                    m_BodyTransform.localPosition = body_pos;
                    ShowFog(12, transform.localPosition);
                    isAttackWall = false;
                    break;
                }

                float curHeight = Mathf.Sin(floatTimer / floatTime * Mathf.PI) * floatHeight + bodyHeight;
                body_pos.y = curHeight;
                m_BodyTransform.localPosition = body_pos;

                if (IsCanFly())
                {
                    Vector3 offset = 3.0f * flyDir;
                    moveHandler.offset_x += offset.x;
                    moveHandler.offset_y += offset.y;
                }

                yield return new WaitForEndOfFrame();
            }

        }

        public int AttackByWallDamge
        {
            get { return attackByWallDamge; }
        }

        //撞墙受击判定，没什么东西接收受击消息，就把伤害计算，伤害显示，和跳动画效果嵌在里面
        protected virtual void BeAttackedByWall(int dir, Vector3 damage_pos)
        {
            // Dead, already-hit or immune creatures take no wall damage; isAttackWall stays set
            // until FlyEndInertia ends.
            if (!isAlive) return;
            if (isAttackWall) return;
            if (!m_isCanBeAttacked) return;
            isAttackWall = true;
            int damage = attackByWallDamgePercent * attackByWallDamge / 100;

            DamageCalculate(damage, dir, false, damage_pos);
            // Dust appears 0.2 behind the body on the wall side given by dir.
            Vector3 pos = m_BodyTransform.position - new Vector3(dir * 0.2f, 0, 0);
            ShowFog(12, pos);
            ddSystem.camCtrl.Shake();
        }

        //受击一次的特殊判定
        protected virtual void BeAttacked()
        {

        }

        //击退（知道播放受击动画的不应该适用了）
        protected virtual void KnockBack(float backDis)
        {
            // Each call starts its own coroutine, so overlapping knockbacks add their speeds.
            StartCoroutine(KnockBackUpdate(backDis)); 
        }
        
        //击退位移
        IEnumerator KnockBackUpdate(float backDis)
        {
            // Speed is backDis / knockTime: a backDis of 0.5 gives 5 per second for 0.1 s, about
            // 0.5 in total, with a 0.1 hop. The push is skipped while the knockback side is
            // blocked, and the body y is snapped back at the end.
            float knockTimer = 0;
            float speed = backDis / knockTime;

            while (true)
            {
                knockTimer += Time.deltaTime;
                Vector3 body_pos = m_BodyTransform.localPosition;
                if (knockTimer >= knockTime)
                {
                    body_pos.y = bodyHeight;
                    m_BodyTransform.localPosition = body_pos;
                    break;
                }


                float height = Mathf.Sin(knockTimer / knockTime * Mathf.PI) * 0.1f;
                body_pos.y = height + bodyHeight;
                m_BodyTransform.localPosition = body_pos;

                if ((backDis > 0 && moveHandler.canRight) || (backDis < 0 && moveHandler.canLeft))
                {
                    moveHandler.offset_x += speed;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        protected virtual void ToShaking()
        {
            // Each call starts its own shake, and overlapping shakes both write the body x.
            StartCoroutine(Shaking());
        }

        protected virtual void ToJumping()
        {
            StartCoroutine(ShakingOfJump());
        }
        
        /// <summary>
        /// The timer is clamped to jump_time, so the last frame has sin(π) = 0 and leaves the body
        /// exactly at bodyHeight before the loop breaks.
        /// </summary>
        IEnumerator ShakingOfJump()
        {
            float jump_timer = 0;
            while (true)
            {
                jump_timer += Time.deltaTime;

                if (jump_timer >= jump_time)
                {
                    jump_timer = jump_time;
                }

                float height = jump_height * Mathf.Sin(jump_timer / jump_time * Mathf.PI);
                Vector3 oldPos = m_BodyTransform.localPosition;
                oldPos.y = height + bodyHeight;
                m_BodyTransform.localPosition = oldPos;

                if (jump_timer >= jump_time)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        //受击震动 
        IEnumerator Shaking()
        {
            // Every shakingTime the swing flips sides and counts one; after MaxShakingTime swings
            // the body x snaps to m_body_startX. Each frame also sets the body z to 0.
            float shakingTimer = 0;
            int times = 0;
            int dir = 1;

            while (true)
            {
                shakingTimer += Time.deltaTime;

                if (shakingTimer >= shakingTime)
                {
                    shakingTimer = 0;
                    ++times;
                    dir *= -1;
                }

                float offset_x = dir * Mathf.Sin(shakingTimer / shakingTime * Mathf.PI) * shakingOffsetX + m_body_startX;
                m_BodyTransform.localPosition = new Vector3(offset_x, m_BodyTransform.localPosition.y, 0);

                if (times >= MaxShakingTime)
                {
                    Vector3 pos = m_BodyTransform.localPosition;
                    pos.x = m_body_startX;
                    m_BodyTransform.localPosition = pos;
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Spawns num dust effects, each scattered within ±0.8 in x and -0.3 to 0.2 in y around
        /// pos.
        /// </summary>
        protected void ShowFog(int num, Vector3 pos)
        {
            for (int i = 0; i < num; ++i)
            {
                GameObject obj = ddSystem.effectsMgr.getEffectByName("JumpOnGroundEffect");
                float x = Random.Range(-0.8f, 0.8f);
                float y = Random.Range(-0.3f, 0.2f);
                Vector3 pos_tmp = pos;
                pos_tmp.x = pos.x + x;
                pos_tmp.y = pos.y + y;

                obj.transform.localPosition = pos_tmp;
            }
        }

        /// <summary>
        /// The longer hide time wins: with 0.5 s left, a call with 0.3 keeps 0.5, and the collider
        /// is disabled at once either way.
        /// </summary>
        private void SetBodyColliderHideTime(float time)
        {
            m_BodyTransform.GetComponent<BoxCollider2D>().enabled = false;
            if (time > boxCollider_hideTimer)
                boxCollider_hideTimer = time;
        }

        /// <summary>
        /// Asks the next MoveHandler.reset to unblock all four directions.
        /// </summary>
        protected void needResetDir()
        {
            moveHandler.needResetDir = true;
        }

        /// <summary>
        /// Clears a single direction until a reset is requested; DIR values other than the four
        /// listed are ignored.
        /// </summary>
        protected void unableMoveDir(DIR dir)
        {
            switch (dir)
            {
                case DIR.LEFT:
                    moveHandler.canLeft = false;
                    break;
                case DIR.RIGHT:
                    moveHandler.canRight = false;
                    break;
                case DIR.UP:
                    moveHandler.canUp = false;
                    break;
                case DIR.DOWN:
                    moveHandler.canDown = false;
                    break;
            }
        }

        //角色可以移动
        public void CanMove()
        {
            m_isCanMove = true;
        }

        //角色不能移动
        public void CanNotMove()
        {
            m_isCanMove = false;
        }

        /// <summary>
        /// 当角色死了之后，应该不能跑了，需要的话用这组方法吧
        /// </summary>

        public bool IsCanRun
        {
            get
            {
                return m_isCanRun;
            }
            // Writes are dropped while the lock is held.
            set
            {
                if (!m_isCanRunLock)
                {
                    m_isCanRun = value;
                }
            }
        }

        /// <summary>
        /// Returns true only to the caller that takes the lock; while it is held, later callers get
        /// false. UnLockIsCanRun releases it no matter who took it.
        /// </summary>
        public bool LockIsCanRun()
        {
            if (!m_isCanRunLock)
            {
                m_isCanRunLock = true;
                return true;
            }
            else
                return false;
        }

        public void UnLockIsCanRun()
        {
            m_isCanRunLock = false;
        }

        public BasicAttribute Attribute
        {
            get { return basicAttribute; }
        }

        //角色存活状态，在网路上同步用
        [Command]
        void CmdSetIsAlive(bool alive)
        {
            // Runs on the server and goes through NetworkisAlive so clients receive the change.
            NetworkisAlive = alive;
        }

        /// <summary>
        /// The factor is capped at 1.4 but has no lower limit: a base of 5 with factor 2 gives 7,
        /// and with factor 0.5 gives 2.5.
        /// </summary>
        public float MoveSpeed
        {
            get {
                //改成安全点，每帧加速必要度最大限制
                if(moveSpeed_factor>1.4f)
                    return moveSpeed*1.4f;
                else
                    return moveSpeed * moveSpeed_factor;
            }
            set
            {
                moveSpeed = value;
            }
        }

        /// <summary>
        /// Returns the factor itself, capped at 1.3, without applying it to any base speed.
        /// </summary>
        public float AnimatorSpeed
        {
            get 
            {
                //改成安全点，每帧加速必要度最大限制
                if(anim_speed_factor>1.3f)
                return 1.3f;
                else
                return anim_speed_factor; 
            }
        }

        public float AttackDis
        {
            get { return m_attackDis; }
            set { m_attackDis = value; }
        }

        public CreatureType MyCreateureType
        {
            get { return m_creatureType; }
            set { m_creatureType = value; }
        }

        public bool IsFellDown
        {
            get { return m_isFellDown; }
        }

        public float BodyHeight
        {
            get { return bodyHeight; }
        }

        //命令设置角色生命值
        [Command]
        void CmdSetCurrentHp(int hp)
        {
            // Also stores the value in the server's inspector, because the server's Update
            // republishes the inspector every frame and would overwrite the SyncVar otherwise. The
            // inspector clamps the value, so the clamped value is what gets published next.
            NetworksyncCurrentHp = hp;
            propertiesInspector.CurrentHp = hp;
        }

        //命令设置角色白血值
        [Command]
        void CmdSetWhiteHp(int hp)
        {
            // Same pattern as CmdSetCurrentHp, clamped against MaxWhiteHp.
            NetworksyncWhiteHp = hp;
            propertiesInspector.WhiteHp = hp;
        }

        /// <summary>
        /// Hooks for subclasses; the base does nothing.
        /// </summary>
        protected virtual void initPropertiesInspector()
        { 
        }

        protected virtual void rectifyPropertiesInspector()
        {
        }

        //加个rush，特别处理
        public void DashFront(string speed_duration)
        {
            // Expects "speed_duration", for example "8_0.3" for speed 8 over 0.3 s. Fewer than two
            // parts or a non-number throws. dash_dir is cleared, so a caller wanting a set
            // direction assigns it afterwards.
            string[] tmp = speed_duration.Split('_');
            isDashFont = true;
            dashFront_timer = 0;
            dashFront_speed = float.Parse(tmp[0]);
            dashFront_duration = float.Parse(tmp[1]);
            dash_dir = Vector2.zero;
        }

        protected virtual void UpdateDashFront()
        {
            if (isDashFont)
            {
                // The timer keeps running while a hit or fall animation plays, so interrupted time
                // still counts toward the duration. The dash ends early on death or a knockdown,
                // and its offsets replace, rather than add to, this frame's other requests.
                dashFront_timer += Time.deltaTime;

                if (dashFront_timer > dashFront_duration)
                {
                    isDashFont = false;
                } 
                else
                { 
                    //受击或倒地都打断
                    if (m_Animator != null)
                    {
                        AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
                        if (info.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA") || info.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB") || info.fullPathHash == Animator.StringToHash("Base Layer.beKnockedDown") || info.fullPathHash == Animator.StringToHash("Base Layer.fellDown"))
                            return;
                    }

                    if (isAlive && !IsFellDown)
                    {
                        if (dash_dir == Vector2.zero)
                        {
                            int dir = getDir();
                            // Progress runs from 0 to 1 as the timer goes from 0 to the duration.
                            Vector3 offset = MyAI.dashX_sin_0_pi(dir, dashFront_speed, dashFront_timer / dashFront_duration);
                            moveHandler.offset_x = offset.x;
                        }
                        else
                        {
                            Vector3 offset = MyAI.dashDir_sin_0_pi(dash_dir, dashFront_speed, dashFront_timer / dashFront_duration);
                            moveHandler.offset_x = offset.x;
                            moveHandler.offset_y = offset.y;
                        }
                    }
                    else
                    {
                        isDashFont = false;
                    }
                }
            }
        }

        
        /// <summary>
        /// 角色头上弹窗,isNeedHide判断是否需要执行自我消失，isUseJoystick相反，不从摇杆输入内容
        /// </summary>
        public virtual void Talking(string content, bool isNeedHide = true, bool isUseJoystick = false,bool isNeedTurn = false)
        {
            // An empty string shows nothing; the dialog box is created on first use and reused
            // afterwards.
            if (content.Equals(string.Empty)) return;
            if (null == uiMgr)
                uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            if (dialogBox == null)
            {
                GameObject obj = (GameObject)Resources.Load("UI/DialogBox");
                GameObject dialogBoxObj = Instantiate(obj);
                dialogBoxObj.transform.SetParent(uiMgr.dialog_layer);
                // Strips the "(Clone)" suffix that Instantiate adds to the name.
                dialogBoxObj.transform.name = dialogBoxObj.transform.name.Replace("(Clone)", "");
                dialogBoxObj.transform.localScale = Vector3.one;
                dialogBox = dialogBoxObj.GetComponent<DialogBox>();
            }
            // Takes the sorting order of the first SpriteRenderer found in the children.
            dialogBox.index = GetComponentInChildren<SpriteRenderer>().sortingOrder;
            dialogBox.ShowContent(this, content, isNeedHide, isUseJoystick, isNeedTurn);

        }

        /// <summary>
        /// 结束弹窗
        /// </summary>
        public virtual void EndTalking()
        {
            if (null != dialogBox)
            {
                dialogBox.HideDialog();
            }
        }


       

        /// <summary>
        /// The dialog box is parented under the UI layer, not under this creature, so it has to be
        /// destroyed explicitly.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (null != dialogBox)
            {
                Destroy(dialogBox.gameObject);
            }
        } 

        /// <summary>
        /// Writes the base fields first, then this class's three SyncVars. A full write sends all
        /// three in fixed order; a delta write sends the dirty mask once, followed only by the
        /// dirty fields in bit order.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool baseWrote = base.OnSerialize(writer, forceAll);
            if (forceAll)
            {
                writer.Write(isAlive);
                writer.WritePackedUInt32((uint)syncCurrentHp);
                writer.WritePackedUInt32((uint)syncWhiteHp);
                return true;
            }
            bool wroteSyncVar = false;
            // Bits 4, 8 and 16 match the masks that NetworkisAlive, NetworksyncCurrentHp and
            // NetworksyncWhiteHp pass to SetSyncVar.
            if ((base.syncVarDirtyBits & 4L) != 0L)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.Write(this.isAlive);
            }
            if ((base.syncVarDirtyBits & 8L) != 0L)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.WritePackedUInt32((uint)this.syncCurrentHp);
            }
            if ((base.syncVarDirtyBits & 16L) != 0L)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.WritePackedUInt32((uint)this.syncWhiteHp);
            }
            // With nothing dirty the mask is still written, so the reader always finds one.
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            return wroteSyncVar | baseWrote;
        }
        /// <summary>
        /// Must read in exactly the order OnSerialize writes: base fields, then either all three
        /// values or a mask followed by the flagged ones.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
            if (initialState)
            {
                this.isAlive = reader.ReadBoolean();
                this.syncCurrentHp = (int)reader.ReadPackedUInt32();
                this.syncWhiteHp = (int)reader.ReadPackedUInt32();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 4) != 0)
            {
                this.isAlive = reader.ReadBoolean();
            }
            if ((num & 8) != 0)
            {
                this.syncCurrentHp = (int)reader.ReadPackedUInt32();
            }
            if ((num & 16) != 0)
            {
                this.syncWhiteHp = (int)reader.ReadPackedUInt32();
            }
        }
        /// <summary>
        /// These setters go through SetSyncVar with the bit that OnSerialize checks; assigning the
        /// fields directly would not mark them for sending.
        /// </summary>
        public bool NetworkisAlive
        {
            get
            {
                return this.isAlive;
            }
            [param: In]
            set
            {
                base.SetSyncVar<bool>(value, ref this.isAlive, 4u);
            }
        }
        public int NetworksyncCurrentHp
        {
            get
            {
                return this.syncCurrentHp;
            }
            [param: In]
            set
            {
                base.SetSyncVar<int>(value, ref this.syncCurrentHp, 8u);
            }
        }
        public int NetworksyncWhiteHp
        {
            get
            {
                return this.syncWhiteHp;
            }
            [param: In]
            set
            {
                base.SetSyncVar<int>(value, ref this.syncWhiteHp, 16u);
            }
        }
        /// <summary>
        /// Server-side entry for CmdSetIsAlive; it reads the argument back and refuses to run when
        /// no server is active.
        /// </summary>
        protected static void InvokeCmdCmdSetIsAlive(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetIsAlive called on client.");
                return;
            }
            ((Creature)obj).CmdSetIsAlive(reader.ReadBoolean());
        }
        protected static void InvokeCmdCmdSetCurrentHp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetCurrentHp called on client.");
                return;
            }
            ((Creature)obj).CmdSetCurrentHp((int)reader.ReadPackedUInt32());
        }
        protected static void InvokeCmdCmdSetWhiteHp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetWhiteHp called on client.");
                return;
            }
            ((Creature)obj).CmdSetWhiteHp((int)reader.ReadPackedUInt32());
        }
        /// <summary>
        /// Client entry. It logs and drops the call when no client is active, and on a host it
        /// calls the command directly. Otherwise it writes a header, the command id, the netId and
        /// the argument, in the order InvokeCmdCmdSetIsAlive reads them.
        /// </summary>
        public void CallCmdSetIsAlive(bool alive)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetIsAlive called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSetIsAlive(alive);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)Creature.kCmdCmdSetIsAlive);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(alive);
            base.SendCommandInternal(networkWriter, 0, "CmdSetIsAlive");
        }
        /// <summary>
        /// Same pattern as CallCmdSetIsAlive, writing hp as a packed unsigned value.
        /// </summary>
        public void CallCmdSetCurrentHp(int hp)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetCurrentHp called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSetCurrentHp(hp);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)Creature.kCmdCmdSetCurrentHp);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)hp);
            base.SendCommandInternal(networkWriter, 0, "CmdSetCurrentHp");
        }
        /// <summary>
        /// Same pattern again, for white HP.
        /// </summary>
        public void CallCmdSetWhiteHp(int hp)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetWhiteHp called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSetWhiteHp(hp);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)Creature.kCmdCmdSetWhiteHp);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)hp);
            base.SendCommandInternal(networkWriter, 0, "CmdSetWhiteHp");
        }
        /// <summary>
        /// Registers each command id with its InvokeCmd method for this type; the ids written by
        /// the CallCmd methods must match these values on every peer.
        /// </summary>
        static Creature()
        {
            Creature.kCmdCmdSetIsAlive = 1492115200;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Creature), Creature.kCmdCmdSetIsAlive, new NetworkBehaviour.CmdDelegate(Creature.InvokeCmdCmdSetIsAlive));
            Creature.kCmdCmdSetCurrentHp = 1554942558;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Creature), Creature.kCmdCmdSetCurrentHp, new NetworkBehaviour.CmdDelegate(Creature.InvokeCmdCmdSetCurrentHp));
            Creature.kCmdCmdSetWhiteHp = 754518094;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Creature), Creature.kCmdCmdSetWhiteHp, new NetworkBehaviour.CmdDelegate(Creature.InvokeCmdCmdSetWhiteHp));
            NetworkCRC.RegisterBehaviour("Creature", 0);
        }

        private void UNetVersion()
        {

        }

        
    }

}
