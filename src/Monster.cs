/*
 * Runs an enemy creature in a networked Unity game. It scales its stats from MonsterData by hero
 * count and difficulty, and turns hits into a stagger, a knock-down or death. On death it spawns
 * soul pickups on the server, unlocks items and records achievements. Per-action attack parameters
 * live in a list that the server keeps in step on clients through UNET RPC plumbing: each CallRpc
 * method writes a message, the static constructor registers a handler per key, and each InvokeRpc
 * method reads the arguments back in the same order. Start must run before the rest, because it
 * caches the animator and calls init; the knock-down coroutines end through MonsterDie.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{

    /// <summary>
    /// Overrides Creature's hit, fall and death hooks so that each drives MonsterAnim.
    /// </summary>
    public class Monster : Creature, Observer
    {
        private const float backDisHardValue = 2f;

        /// <summary>
        /// Hard values for HardValueHandle; Heavy knocks down, as CollideMakeHeroFly and PendantTrap do
        /// with 100.
        /// </summary>
        public static class hitType
        {
            public const int Heavy = 100;
        }

        /// <summary>
        /// Assigned in Start, so it is null until Start has run.
        /// </summary>
        protected MonsterAnim anim;
        /// <summary>
        /// Kill report handed to EnemyKilledSub in die; init fills name and equipDrop, and die
        /// fills position.
        /// </summary>
        private MonsterValue mv;
        /// <summary>
        /// Attack parameters keyed by action name. init replaces the whole list with
        /// data.Attack_Data, and since List is a reference type, later RPC edits also change
        /// MonsterData's list.
        /// </summary>
        private List<MonsterData.ActionData> m_attackData;
        private bool isInitData;
        /// <summary>
        /// Selects the stronger multiplayer and Nightmare scaling, a wider soul scatter, and
        /// BossAI.BossDie as the death path.
        /// </summary>
        public bool m_isBoss;

        /// <summary>
        /// Read only by KnockBack; it defaults to false, so the monster ignores knock-back unless
        /// this is set.
        /// </summary>
        public bool m_isCanKonckBack;
        public bool m_isEffectByDebuff = true;
        /// <summary>
        /// When false, a dead monster skips the knock-down and dies at once, and FellDown plays a
        /// normal hit instead.
        /// </summary>
        public bool m_isCanFellDown = true;

        public bool m_isDropThings = true;
        public int m_dropSoulNum;
        public int m_dropBigSoulNum;
        /// <summary>
        /// Compared against Random.Range(0, 100), which returns an integer from 0 to 99, so 100
        /// drops every small soul, 30 drops on rolls 0 to 29, and 0 drops none.
        /// </summary>
        public float m_dropSoulProb = 100;
        /// <summary>
        /// Guards SoulDrop so it runs at most once.
        /// </summary>
        bool isDropSoul = false;

        /// <summary>
        /// Loaded in born from saved data by transform name; true means the entity is already
        /// unlocked, so ItemUnLock skips the unlock.
        /// </summary>
        bool isUnLockItem = false;
        public GameObject unLockAnimPrefab;
        public List<Equipment> unLockEquipList;
        public List<Props> unLockPropsList;

        /// <summary>
        /// Fall distance passed to HardValueHandle when a flying entity hits this monster.
        /// </summary>
        private float beAttackedOtherMonsterFlyDis = 0.4f;

        /// <summary>
        /// The list is created here, so GetActionDataByAction works before init has run.
        /// </summary>
        public Monster()
        {
            mv = new MonsterValue();
            m_creatureType = CreatureType.Enemy;
            m_attackData = new List<MonsterData.ActionData>();
        }

        /// <summary>
        /// Works only on the server; on a client CallRpcAddActionData logs an error and sends
        /// nothing.
        /// </summary>
        public void addActionData(MonsterData.ActionData data)
        {
            CallRpcAddActionData(data.action, data.damage_factor, data.damage_width, data.hardValue, data.back_dis, data.fell_down_dis);
        }

        /// <summary>
        /// Upserts by action name: it removes the first entry with the same action, then appends
        /// the new one, so a replaced entry moves to the end of the list.
        /// </summary>
        [ClientRpc]
        private void RpcAddActionData(string action, float damage_factor, float damageWidth, int hard_value, float backDist, float fellDist)
        {
            for (int i = 0; i < m_attackData.Count; ++i)
            {
                if (m_attackData[i].action.Equals(action))
                {
                    m_attackData.RemoveAt(i);
                    break;
                }
            }
            MonsterData.ActionData actionData = new MonsterData.ActionData();
            actionData.action = action;
            actionData.damage_factor = damage_factor;
            actionData.damage_width = damageWidth;
            actionData.hardValue = hard_value;
            actionData.back_dis = backDist;
            actionData.fell_down_dis = fellDist;
            m_attackData.Add(actionData);
        }

        public bool IsInitData
        {
            get { return isInitData; }
        }

        /// <summary>
        /// Checks the saved unlock state and defers reparenting to a coroutine.
        /// </summary>
        public override void born()
        {
            base.born();

            isUnLockItem = ddSystem.gameDataMgr.GetIsHadUnLockEntity(transform.name);

            StartCoroutine(toMonsterLayerDelay());

            Extra_DamageObject obj = GetComponent<Extra_DamageObject>();
            if (null != obj)
            {
                // Copies AttackDis into the extra damage object's fly distance.
                obj.fly_Dist = AttackDis;
            }
        }

        /// <summary>
        /// Waits until the end of the frame and then 0.2 seconds before reparenting. Summoned
        /// monsters that carry AI_CharacterSummon_Monster go under the hero layer; all others go
        /// under the monster layer.
        /// </summary>
        IEnumerator toMonsterLayerDelay()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.2f);

            if (GetComponent<AI_CharacterSummon_Monster>() == null)
                transform.parent = ddSystem.stageCtrl.cur_stage.monster_layer;
            else
                transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
        }

        public override void die()
        {
            base.die();
            anim.die();
            // The position is recorded before the kill report, so EnemyKilledSub receives where
            // the monster died.
            mv.position = transform.position;

            if (m_isDropThings)
            {
                EnemyKilledSub.getSingleton().monsterKilled(mv);
            }
            // SoulDrop and ItemUnLock each guard themselves, so a repeated die call spawns no
            // extra souls and starts no second unlock.
            SoulDrop();
            ItemUnLock();
            if (m_BodyTransform != null)
            {
                BoxCollider2D box = m_BodyTransform.GetComponent<BoxCollider2D>();
                if (box != null)
                {
                    // Disables the body's box collider and clears its trigger flag.
                    box.enabled = false;
                    box.isTrigger = false;
                }
            }

            // Each kill adds 1 to these two achievements. It then adds 1 per hero by weapon
            // category, so two heroes carrying guns add 2 to Rifleman.
            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Purification_of_Evil, 1);
            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Embodiment_of_Justice, 1);

            var heroList = ddSystem.heros;
            for (int i = 0; i < heroList.Count; i++)
            {
                Hero hero = heroList[i];
                // Heroes without a weapon, or with a category not listed below, add nothing.
                if (hero.Weapon != null)
                {
                    switch (hero.Weapon.category)
                    {
                        case Equipment.EquipCategory.TWO_HANDED_MELEE:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Warrior, 1);
                            break;
                        case Equipment.EquipCategory.SINGLE_HANDED_MELEE:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Guardian, 1);
                            break;
                        case Equipment.EquipCategory.SPEAR:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Lancer, 1);
                            break;
                        case Equipment.EquipCategory.GUN:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Rifleman, 1);
                            break;
                        case Equipment.EquipCategory.STAFF:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Magician, 1);
                            break;
                        case Equipment.EquipCategory.Dual_Sword:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Assassin, 1);
                            break;
                        case Equipment.EquipCategory.Bow:
                            ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Ranger, 1);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The guard flag is set before the server check, so on a client the call uses up the flag
        /// without spawning anything.
        /// </summary>
        public void SoulDrop()
        {
            if (isDropSoul)
                return;

            isDropSoul = true;
            if (isServer)
            {
                if (m_dropSoulNum != 0)
                {
                    for (int i = 0; i < m_dropSoulNum; i++)
                    {
                        // One roll per small soul, so the chance applies to each soul on its own.
                        int nums = UnityEngine.Random.Range(0, 100);
                        if (nums < m_dropSoulProb)
                        {
                            Soul soul = ddSystem.soulMgr.GetSoul();
                            soul.transform.position = transform.position;
                            soul.gameObject.SetActive(true);
                            DropEntity drop = soul.GetComponent<DropEntity>();
                            float vx = UnityEngine.Random.Range(-3f, 3f);
                            float vy = UnityEngine.Random.Range(-2f, 2f);
                            // Bosses scatter souls faster and jitter the spawn point by up to 1
                            // unit in x and 0.5 in y.
                            if (m_isBoss)
                            {
                                vx = UnityEngine.Random.Range(-6f, 6f);
                                vy = UnityEngine.Random.Range(-3f, 3f);
                                Vector3 pos = soul.transform.position;
                                pos.x += UnityEngine.Random.Range(-1f, 1f);
                                pos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                                soul.transform.position = pos;
                            }
                            drop.SetSpeed(vx, vy);
                            // Spawned before CallRpcDrop so the object exists on clients when the
                            // drop call arrives.
                            NetworkServer.Spawn(soul.gameObject);
                            drop.CallRpcDrop();
                        }
                    }

                }
                if (m_dropBigSoulNum != 0)
                {
                  
                    // Big souls get no probability roll; m_dropBigSoulNum of them always spawn.
                    for (int i = 0; i < m_dropBigSoulNum; i++)
                    {
                        Soul soul = ddSystem.soulMgr.GetBigSoul();
                        soul.transform.position = transform.position;
                        soul.gameObject.SetActive(true);
                        DropEntity drop = soul.GetComponent<DropEntity>();
                        float vx = UnityEngine.Random.Range(-3f, 3f);
                        float vy = UnityEngine.Random.Range(-2f, 2f);
                        if (m_isBoss)
                        {
                            vx = UnityEngine.Random.Range(-6f, 6f);
                            vy = UnityEngine.Random.Range(-3f, 3f);
                            Vector3 pos = soul.transform.position;
                            pos.x += UnityEngine.Random.Range(-1f, 1f);
                            pos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
                            soul.transform.position = pos;
                        }
                        drop.SetSpeed(vx, vy);
                        NetworkServer.Spawn(soul.gameObject);
                        drop.CallRpcDrop();
                    }

                }


            }

        }
        /// <summary>
        /// Does nothing for entities already unlocked in save data; otherwise it marks them and
        /// starts a delayed unlock.
        /// </summary>
        public void ItemUnLock()
        {
            if (isUnLockItem)
                return;

            isUnLockItem = true;
            StartCoroutine(DelayShowAnim());
        }
        /// <summary>
        /// After 0.5 seconds it unlocks the listed props and equipment and saves the entity as
        /// unlocked, but only if at least one list is non-empty. Both lists must be non-null,
        /// because Count is read from each.
        /// </summary>
        IEnumerator DelayShowAnim()
        {
            yield return new WaitForSeconds(0.5f);
            if (unLockPropsList.Count > 0 || unLockEquipList.Count > 0)
            {
                ddSystem.propsMgr.UnLockProps(unLockPropsList);
                ddSystem.equipMgr.UnLockEquip(unLockEquipList);
                ddSystem.gameDataMgr.UnLockEntity(transform.name);
                if (unLockAnimPrefab != null)
                {
                    GameObject unLockAnimObj = Instantiate(unLockAnimPrefab);
                    // The unlock animation is placed at the camera's local position, pushed 10
                    // units along z.
                    Vector3 pos = Camera.main.transform.localPosition;
                    pos.z += 10;
                    unLockAnimObj.transform.localPosition = pos;
                    unLockAnimObj.GetComponent<Animator>().Play("unlock");
                }
            }
        }

        /// <summary>
        /// Both multipliers grow with addUp, which is the hero count minus one, floored at 0. With
        /// three heroes addUp is 2: a boss gets HP ×2.6 and Attack ×1.6, and a normal monster gets
        /// HP ×2 and Attack ×1.6. Each step truncates to int.
        /// </summary>
        public void init(MonsterData data)
        {

            name = data.Name;
            mv.equipDrop = data.Equip_Drop;
            mv.name = data.name;
            // Data values are in hundredths; for example Speed 250 becomes a MoveSpeed of 2.5.
            MoveSpeed = data.Speed / 100f;
            AttackDis = data.Attack_Dis / 100f;
            m_attackData = data.Attack_Data;

            int addUp = ddSystem.heros.Count - 1;
            if (addUp <= 0)
                addUp = 0;
            if (m_isBoss)
            {
                float ratio = addUp * 0.8f + 1;
                float ratio2 = addUp * 0.3f + 1;
                basicAttribute.HP = (int)(data.hp * ratio);
                basicAttribute.Attack = (int)(data.attack * ratio2);
                if (m_isHardValueAddUp)
                {
                    // For bosses with m_isHardValueAddUp, the base stagger threshold scales by the
                    // same 0.8 per extra hero as HP.
                    float ratio3 = addUp * 0.8f + 1;
                    m_beAttackedHardValueBase = (int)(m_beAttackedHardValueBase * ratio3);
                }
            }
            else
            {
                float ratio = addUp * 0.5f + 1;
                float ratio2 = addUp * 0.3f + 1;
                basicAttribute.HP = (int)(data.hp * ratio);
                basicAttribute.Attack = (int)(data.attack * ratio2);
            }
            basicAttribute.Defence = data.defence;
            // On Nightmare, monsters whose name does not contain that string get HP ×1.6 for
            // bosses or ×1.3 otherwise, plus Attack ×1.6 and speed ×1.3. Names containing it get
            // only Attack ×1.2.
            if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)
            {
                if (!transform.name.Contains("Beettarius"))
                {
                   if (m_isBoss)
                    {
                        basicAttribute.HP = (int)(basicAttribute.HP * 1.6f);
                    }
                    else
                    {
                        basicAttribute.HP = (int)(basicAttribute.HP * 1.3f);
                    }
                    basicAttribute.Attack = (int)(basicAttribute.Attack * 1.6f);
                    MoveSpeed = MoveSpeed * 1.3f;
                }
                else
                {
                    basicAttribute.HP = (int)(basicAttribute.HP * 1f);
                    basicAttribute.Attack = (int)(basicAttribute.Attack * 1.2f);
                }
            }
            // Must follow all scaling, because it copies the final values into the inspector; the
            // damageInfo below then reads propertiesInspector.attack.
            initPropertiesInspector();
            isInitData = true;
            if (damageObject != null)
            {
                DamageInfo damageInfo = damageObject.GetComponent<DamageInfo>();

                if (damageInfo != null)
                {
                    damageInfo.action_name = "attack0";
                    damageInfo.damage = propertiesInspector.attack;
                }
            }
            // With more than one hero, the stagger and knock-down thresholds double, whether or
            // not the monster is a boss. For bosses this adds to the ratio3 scaling of the base
            // value above.
            if (ddSystem.heros.Count > 1 && m_isHardValueAddUp)
            {
                    m_beAttackedHardValue *= 2;
                    m_FellDownHardValue *= 2;
            }
        }

        /// <summary>
        /// Sets current HP equal to max HP, so each init call also fully heals.
        /// </summary>
        protected override void initPropertiesInspector()
        {
            base.initPropertiesInspector();
            propertiesInspector.maxHp = basicAttribute.HP;
            propertiesInspector.CurrentHp = basicAttribute.HP;
            propertiesInspector.attack = basicAttribute.Attack;
            propertiesInspector.defence = basicAttribute.Defence;
        }

        protected override void Start()
        {
            base.Start();
            // anim is cached before init, so that die and the hit handlers find it.
            anim = GetComponent<MonsterAnim>();
            init(GetComponent<MonsterData>());
        }

       private void OnDisable()
        {
            // Only dead monsters are destroyed on disable; a living one keeps its GameObject.
            if (!isAlive)
            {
                Destroy(gameObject);
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        public void onNotify(ObEvent obEvent)
        {
        }

        public void ClearSelfFromSub()
        {
        }

        public bool IsUsingSkill()
        {
            return false;
        }

        /// <summary>
        /// Runs only on the server. A living monster with a positive hard value and hard-value
        /// calculation enabled goes through the base handler and HardValueCalculate; a non-positive
        /// value makes it jump unless it is already fallen. A dead monster either falls (when
        /// m_isCanFellDown is set) or is marked IsDead 2 and finished.
        /// </summary>
        public override void HardValueHandle(int hardValue, float backDis, Vector3 fellDownDir, float fellDownDis, int fellDownDamage = 10)
        {
            if (!isServer)
            {
                return;
            }
            if (isAlive)
            {
                // FellDown clears this flag and Lie restores it, so hits taken during a knock-down
                // are ignored.
                if (!m_isCalculHardValue)
                    return;
                if (hardValue > 0 && m_isCalculHardValue)
                {
                    base.HardValueHandle(hardValue, backDis, fellDownDir, fellDownDis, fellDownDamage);
                    HardValueCalculate(hardValue, backDis, fellDownDir, fellDownDis, fellDownDamage);
                }
                else if(!m_isFellDown)
                {
                    ToJumping();
                }
            }
            else if (m_isCanFellDown)
            {
                // A monster that is already knocked down when hit after death finishes dying
                // instead of falling again.
                if (anim.isBeKnockedDown())
                {
                    MonsterDie();
                    return;
                }
                if (hardValue <= 1)
                {
                    // Weak hits use a fixed fall distance scaled by mass; with a mass_base of 2
                    // that is 0.8.
                    fellDownDis = 0.4f * mass_base;
                }
                BreakableEntity breakableEntity = GetComponent<BreakableEntity>();
                // A breakable entity that can still be broken does not fall.
                if (breakableEntity == null || (breakableEntity != null && !breakableEntity.m_isCanBreaken))
                {
                    FellDown(fellDownDir, fellDownDis, hardValue);
                }
            }
            else
            {
                anim.SetParament("IsDead", 2);
                MonsterDie();
            }
        }

        protected override bool IsBeAttackedOrFellDown()
        {
            return anim.isBeAttacked() || m_isFellDown;
        }

        /// <summary>
        /// Falling turns off hard-value calculation and resets the fly timer and wall flag before
        /// the knock-down animation plays. The IsDead parameter is 0 for a knock-down and 1 for a
        /// plain hit.
        /// </summary>
        protected override void FellDown(Vector3 fellDownDir, float fellDownDis, int hardValue)
        {
            if (m_isCanFellDown)
            {
                base.FellDown(fellDownDir, fellDownDis, hardValue);
                m_isCalculHardValue = false;
                m_isFellDown = true;
                flyTimer = 0;
                touchWall = false;
                anim.SetParament("IsDead", 0);
                anim.beKnockedDown();
            }
            else
            {
                anim.SetParament("IsDead", 1);
                anim.beAttackedA(beAttackedTimes);
            }
        }

        /// <summary>
        /// Starts the delayed get-up or finish from Lie once the monster rests on the ground.
        /// </summary>
        protected override void LieOnGround()
        {
            base.LieOnGround();
            StartCoroutine(Lie());
        }

        /// <summary>
        /// Starts DieDelay, which finishes the death after floatTime.
        /// </summary>
        protected override void DieOnGround()
        {
            base.DieOnGround();
            StartCoroutine(DieDelay());
        }

        /// <summary>
        /// After 1 second, a dead monster is finished through MonsterDie. A living one gets its
        /// body height back and can be staggered again.
        /// </summary>
        IEnumerator Lie()
        {
            yield return new WaitForSeconds(1f);
            anim.SetParament("IsDead", isAlive == true ? 1 : 2);
            if (!isAlive)
            {
                MonsterDie();
            }
            else
            {
                var pos = m_BodyTransform.localPosition;
                pos.y = bodyHeight;
                m_BodyTransform.localPosition = pos;
                m_isCalculHardValue = true;
            }
        }

        /// <summary>
        /// Bosses skip the IsDead parameter here; every monster is then finished through
        /// MonsterDie.
        /// </summary>
        IEnumerator DieDelay()
        {
            yield return new WaitForSeconds(floatTime);
            if (!m_isBoss)
            {
                anim.SetParament("IsDead", isAlive == true ? 1 : 2);
            }
            MonsterDie();
        }

        protected override void BeAttackedByWall(int dir, Vector3 damage_pos)
        {
            base.BeAttackedByWall(dir, damage_pos);
            // Broadcasts to every component in this object's hierarchy; DontRequireReceiver means
            // none has to handle it.
            gameObject.BroadcastMessage("CreatureBeAttacked", dir, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Counts only one hit while isAttackWall stays set. Damage is percent × base ÷ 100 in
        /// integers; for example 50 and 40 give 20, and 50 and 3 give 1.
        /// </summary>
        public void AttackedOther(int dir, Vector3 damage_pos)
        {
            if (!isAlive)
                return;
            if (!m_isCanBeAttacked)
            {
                return;
            }
            if (isAttackWall)
                return;
            isAttackWall = true;
            int damage = attackByWallDamgePercent * attackByWallDamge / 100;
            DamageCalculate(damage, dir, false, damage_pos);
            gameObject.BroadcastMessage("CreatureBeAttacked", dir, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Ignored while the monster is fallen. The hit direction is the sign of dir.x, and 0
        /// counts as -1. After the damage it applies a hard value of 10 with a 0.7 knock-back.
        /// </summary>
        public void BeAttackedByFlyingEntity(int damage, Vector3 dir, Vector3 damage_pos)
        {
            if (!isAlive)
                return;
            if (!m_isCanBeAttacked)
            {
                return;
            }
            if (m_isFellDown)
                return;
            if (isAttackWall)
                return;
            isAttackWall = true;
            int true_damage = attackByWallDamgePercent * damage / 100;
            int movedir = dir.x > 0 ? 1 : -1;
            DamageCalculate(true_damage, movedir, false, damage_pos);
            HardValueHandle(10, 0.7f, dir, beAttackedOtherMonsterFlyDis, true_damage);
            gameObject.BroadcastMessage("CreatureBeAttacked", movedir, SendMessageOptions.DontRequireReceiver);
        }

        protected override void BeAttacked()
        {
            base.BeAttacked();
            anim.beAttackedA(beAttackedTimes);
        }

        /// <summary>
        /// Knock-back only happens when m_isCanKonckBack is set.
        /// </summary>
        protected override void KnockBack(float backDis)
        {
            if (!m_isCanKonckBack)
                return;
            base.KnockBack(backDis);
        }

        /// <summary>
        /// An AI_Bat component takes precedence over the boss flag. The boss path needs a BossAI
        /// component, and GetComponent returns null without one.
        /// </summary>
        void MonsterDie()
        {
            if (null != GetComponent<AI_Bat>())
            {
                GetComponent<AI_Bat>().bat_die();
            }
            else if (m_isBoss)
            {
                GetComponent<BossAI>().BossDie();
            }
            else
            {
                die();
            }
        }

        /// <summary>
        /// Fills the damage object from the action's data, with damage = attack × damage_factor ×
        /// attack_damage_factor truncated to int; for example 100 × 1.5 × 1 gives 150.
        /// attack_effect is copied only when it is non-empty; otherwise the previous effect stays.
        /// </summary>
        [ClientRpc]
        public void RpcDoAttack(string action_name)
        {
            DamageInfo damageInfo = damageObject.GetComponent<DamageInfo>();
            damageInfo.action_name = action_name;
            MonsterData.ActionData actionData = this.GetActionDataByAction(action_name);
            damageInfo.damage = (int)(propertiesInspector.attack * actionData.damage_factor * attack_damage_factor);
            damageInfo.critical = propertiesInspector.critical;
            damageInfo.hard_value = actionData.hardValue;
            damageInfo.back_dis = actionData.back_dis;
            damageInfo.fell_dowm_dis = actionData.fell_down_dis;
            damageInfo.damage_width = actionData.damage_width;
            if (!actionData.attack_effect.Equals(string.Empty))
            {
                damageInfo.attack_effect = actionData.attack_effect;
            }
        }

        /// <summary>
        /// Searches linearly and returns the first match. An unknown action returns a freshly
        /// constructed ActionData rather than null.
        /// </summary>
        public MonsterData.ActionData GetActionDataByAction(string action_name)
        {
            for (int i = 0; i < m_attackData.Count; ++i)
            {
                if (m_attackData[i].action.Equals(action_name))
                {
                    return m_attackData[i];
                }
            }
            MonsterData.ActionData empty = new MonsterData.ActionData();
            return empty;
        }

        private void UNetVersion()
        {
        }

        #region UNET

        /// <summary>
        /// Reads the arguments in the exact order CallRpcAddActionData writes them; hard_value is
        /// sent as a packed uint and cast back to int.
        /// </summary>
        protected static void InvokeRpcRpcAddActionData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAddActionData called on server.");
                return;
            }
            ((Monster)obj).RpcAddActionData(reader.ReadString(), reader.ReadSingle(), reader.ReadSingle(), (int)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadSingle());
        }

        protected static void InvokeRpcRpcDoAttack(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDoAttack called on server.");
                return;
            }
            ((Monster)obj).RpcDoAttack(reader.ReadString());
        }

        /// <summary>
        /// Builds the RPC message: a header of two shorts, the packed RPC key, the object's netId,
        /// then each argument. It is sent on channel 0.
        /// </summary>
        public void CallRpcAddActionData(string action, float damage_factor, float damageWidth, int hard_value, float backDist, float fellDist)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcAddActionData called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcAddActionData);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(action);
            networkWriter.Write(damage_factor);
            networkWriter.Write(damageWidth);
            // The cast from int to uint and back keeps negative hard values intact.
            networkWriter.WritePackedUInt32((uint)hard_value);
            networkWriter.Write(backDist);
            networkWriter.Write(fellDist);
            SendRPCInternal(networkWriter, 0, "RpcAddActionData");
        }

        public void CallRpcDoAttack(string action_name)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcDoAttack called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcDoAttack);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(action_name);
            SendRPCInternal(networkWriter, 0, "RpcDoAttack");
        }

        /// <summary>
        /// Registers each handler under the same key its CallRpc method writes; if the two differ,
        /// clients cannot match incoming messages to a handler.
        /// </summary>
        static Monster()
        {
            kRpcRpcAddActionData = -1367068271;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Monster), kRpcRpcAddActionData, InvokeRpcRpcAddActionData);
            kRpcRpcDoAttack = 1526975907;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Monster), kRpcRpcDoAttack, InvokeRpcRpcDoAttack);
            NetworkCRC.RegisterBehaviour("Monster", 0);
        }

        /// <summary>
        /// Monster adds no synced fields of its own, so the dirty result is just the base class's.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool value = false;
            bool value2 = base.OnSerialize(writer, forceAll);
            return value | value2;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
        #endregion

        private static int kRpcRpcAddActionData;
        private static int kRpcRpcDoAttack;
    }

    /// <summary>
    /// Kill report data: name, equipment-drop value and death position.
    /// </summary>
    public class MonsterValue
    {
        public string name;
        public Vector3 position;
        public int equipDrop;
    }
}
