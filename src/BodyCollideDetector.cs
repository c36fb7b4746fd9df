/*
 * Detects hits on a creature's body through Unity 2D trigger callbacks and turns each hit that
 * lands into damage, knockback, hit effects, a hit tint and debuffs on the parent Creature. Each
 * trigger callback filters the incoming collider by tag according to the creature's type and calls
 * BeAttacked, which runs a repeat-hit guard and a vertical-overlap test before doing any work. A
 * collider whose hit did not land is kept in other_damage_list, so OnTriggerStay2D retries it
 * every physics step until it lands or leaves. BeAttacked records the last landed hit in
 * lastAtk_collide, lastAtk_actionName and lastAtk_timer, Update advances the timer, and
 * checkIsCanEffectMoreThanOnce reads all three to block quick repeats. Nothing is processed during
 * the first 0.5 seconds after Start, and a body collider of a monster whose IsFellDown is set is
 * handled separately by BeAttackedByFlyMon.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Solvenex {
public class BodyCollideDetector : MonoBehaviour {

	/// <summary>
	/// Angle in degrees used by both direction helpers: an offset within 25 degrees of the
	/// attacker's axis (angle at most 25 or at least 155) keeps its own slope.
	/// </summary>
	private int fellDownAngle = 25;
    private Creature creature;
	private DDSystem ddSystem;
    /// <summary>
    /// Colliders that entered but whose hit was rejected; they are retried in OnTriggerStay2D and
    /// removed once the hit lands or the collider exits.
    /// </summary>
    private List<Collider2D> other_damage_list;
	/// <summary>
	/// Allocated once in Start and refilled on every "mDamage_collider" hit rather than recreated.
	/// </summary>
	private AttackInfo attackInfo;
    /// <summary>
    /// Collider of the last landed hit, compared by reference in checkIsCanEffectMoreThanOnce.
    /// </summary>
    private Collider2D lastAtk_collide;
    private string lastAtk_actionName;
    /// <summary>
    /// Seconds since the last landed hit: set to 0 in BeAttacked and increased by Time.deltaTime in
    /// Update.
    /// </summary>
    private float lastAtk_timer;
	
    /// <summary>
    /// When set, ShowEffect places effects around the attacker's damage collider instead of around
    /// this body.
    /// </summary>
    public bool isBigBoy;
    /// <summary>
    /// Effect name that ShowEffect uses in place of the requested one; for objects named with
    /// "character" this applies only to a frontal shield block.
    /// </summary>
    public string special_beAtkEffect;
	
	/// <summary>
	/// Read by ShowEffect to set the height of effect children.
	/// </summary>
	private BoxCollider2D m_body_collider;

    /// <summary>
    /// Stays false until StartCanBeAttackedDelay finishes; every trigger callback returns early
    /// while it is false.
    /// </summary>
    private bool isCanBeAttacked_forStartDelay;

	#region Unity_Method
	void Awake () {
		// Requires a scene object named "system" carrying DDSystem and a Creature on this object's
		// parent; the other methods use both without checking.
		ddSystem = (GameObject.Find("system")).GetComponent<DDSystem>();
        creature = transform.parent.GetComponent<Creature>();
        other_damage_list = new List<Collider2D>();
        m_body_collider = GetComponent<BoxCollider2D>();
	}
	
    void Start() {
        attackInfo = new AttackInfo();

        StartCoroutine(StartCanBeAttackedDelay());
    }

    /// <summary>
    /// Opens the 0.5 second grace period before this body accepts hits.
    /// </summary>
    private IEnumerator StartCanBeAttackedDelay() {
        yield return new WaitForSeconds(0.5f);
        isCanBeAttacked_forStartDelay = true;
    }
	void Update () {
        // Diagnostic only: the list should stay small because entries leave it on a landed hit or
        // on exit.
        if (other_damage_list.Count > 100) {
            Debug.LogError("BodyCollideDetector:  other_damage_list is too much obj. May be there is a bug!");
        }
        lastAtk_timer += Time.deltaTime;
	}
	
	/// <summary>
	/// Tags accepted per type: Enemy takes "mDamage_collider" and "damage_collider", Player takes
	/// "eDamage_collider" and "damage_collider", Neutral takes all three; an Enemy also passes
	/// "eBody_collider" to BeAttackedByFlyMon.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
        if (!isCanBeAttacked_forStartDelay) return;

		switch (creature.MyCreateureType) {
	        case Creature.CreatureType.Enemy: {
	            if (other.tag.Equals("mDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    // A collider already pending is left to OnTriggerStay2D, so it is never tried
                    // twice in the same step or added twice.
                    if (other_damage_list.Contains(other)) break;

	                bool result = this.BeAttacked(other);
	                // False means the guard or the vertical test rejected the hit, so the collider
	                // is remembered for retries.
	                if (!result) {
	                    other_damage_list.Add(other);
	                }
	            }
                else if (other.tag.Equals("eBody_collider")) {
                    BeAttackedByFlyMon(other);
                }
	            break;
	        } 
	        case Creature.CreatureType.Player: {
                if (other.tag.Equals("eDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    if (other_damage_list.Contains(other)) break;

                    bool result = this.BeAttacked(other);
                    if (!result) {
                        other_damage_list.Add(other);
                    }
                }
	            break;
	        }
	        case Creature.CreatureType.Neutral: {
	            if (other.tag.Equals("mDamage_collider") || 
                    other.tag.Equals("eDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    if (other_damage_list.Contains(other)) break;

	                bool result = this.BeAttacked(other);
	                if (!result) {
	                    other_damage_list.Add(other);
	                }
	            }
	            break;
	        }
	    }
	}
	
	/// <summary>
	/// Retries only pending colliders with the same tag rules as OnTriggerEnter2D; a collider whose
	/// hit already landed is not in the list, so one overlap cannot hit every frame.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
        if (!isCanBeAttacked_forStartDelay) return;

        // Colliders not in the list have either landed already or were never accepted.
        if (!other_damage_list.Contains(other)) return;
        switch (creature.MyCreateureType) {
	        case Creature.CreatureType.Enemy: {
	            if (other.tag.Equals("mDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    bool result = this.BeAttacked(other);
                    // Removal after a landed hit ends the retries for this overlap.
                    if (result) {
                        other_damage_list.Remove(other);
                    }
	            }
	            break;
	        } 
	        case Creature.CreatureType.Player: {
                if (other.tag.Equals("eDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    bool result = this.BeAttacked(other);
                    if (result) {
                        other_damage_list.Remove(other);
                    }
                }
	            break;
	        }
	        case Creature.CreatureType.Neutral: {
	            if (other.tag.Equals("mDamage_collider") || 
                    other.tag.Equals("eDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
                    bool result = this.BeAttacked(other);
                    if (result) {
                        other_damage_list.Remove(other);
                    }
	            }
	            break;
	        }
        }
	}
	
	void OnTriggerExit2D(Collider2D other) {
        if (!isCanBeAttacked_forStartDelay) return;

		// Leaving ends the pending state; the second Remove also drops at most one entry equal to
		// null, such as a collider destroyed while pending.
		if ( other_damage_list.Contains(other) ) {
			other_damage_list.Remove(other);
            other_damage_list.Remove(null);
		} 
	}
	#endregion

	#region public_API
	/**
     * 默认为 返回true 为长生命期
     * 返回 false 则其为短生命周期  该对象本身做好被攻击 检测逻辑 可延用
    */
	private bool BeAttacked(Collider2D other) {

		// Expects the damage collider to sit two levels below the attacker's root and to carry a
		// DamageInfo; returns false with no side effects when the guard or the vertical test
		// rejects, true once the hit landed.
		Entity other_entity = other.transform.parent.parent.GetComponent<Entity>();
        Transform other_transform = other.transform.parent.parent;
		DamageInfo damage_info = other.gameObject.GetComponent<DamageInfo>();
        // Blocks a repeat of the same collider's action within a short window.
        bool is_can_effect_more_than_once = checkIsCanEffectMoreThanOnce(other);
        if (!is_can_effect_more_than_once) {
            return false;
        }

		// Only a hit that overlaps vertically counts; it is then recorded as the last attack for
		// the repeat guard.
		if (IsAttacked(other_transform,damage_info.damage_width)) {
            lastAtk_actionName = damage_info.action_name;
            lastAtk_collide = other;
            lastAtk_timer = 0;

			//暴击概率
			int random_value_critical = UnityEngine.Random.Range(0, 100);
			bool isCritical = false;
			// Range(0, 100) yields 0 to 99, so critical acts as a percent: 30 gives a 30% chance,
			// 0 never crits, 100 or more always crits.
			if (random_value_critical < damage_info.critical) {
				isCritical = true;
			}
			//计算伤害
            int damageValue = 0;

            {
                // Chooses the knockback sign: the collider centre is moved 0.2 back against the
                // attacker's facing; a target within the collider's half width of that point is
                // pushed along the facing, otherwise away from the point. Example: centre 5.0,
                // facing 1, point 4.8, half width 0.5, target at 5.6: gap 0.8 > 0.5 and point <
                // target, so back_dis becomes positive.
                float extent_x = other.bounds.extents.x;
                float attackAreaX = other.bounds.center.x;
                int dir = 1;
                if (other_entity != null) {
                    dir = other_transform.GetComponent<Entity>().getDir();
                }
                attackAreaX = attackAreaX - dir * 0.2f;
                float atked_x = transform.parent.transform.localPosition.x;

                // Only the sign changes; the magnitude of back_dis is kept and written back to the
                // attacker's DamageInfo.
                float abs_backDis = Mathf.Abs(damage_info.back_dis);
                if (Mathf.Abs(attackAreaX - atked_x) <= extent_x) {
                    if (dir > 0) {
                        damage_info.back_dis = abs_backDis;
                    }
                    else {
                        damage_info.back_dis = -abs_backDis;
                    }
                }
                else if (attackAreaX > atked_x) {
                    damage_info.back_dis = -abs_backDis;
                }
                else {
                    damage_info.back_dis = abs_backDis;
                }
            }

            // Damage is attack minus defence, times 1.5 when critical (truncated), at least
            // damage/10 + 1, then scaled by damage_factor. Example: damage 40, defence 50 gives
            // -10, raised to 40/10 + 1 = 5, so 5 with a factor of 1.0.
            damageValue = damage_info.damage - creature.propertiesInspector.defence;
            if (isCritical)
                damageValue = (int)(damageValue * 1.5f);

            int value2 = damage_info.damage / 10 + 1;
            if (damageValue < value2)
                damageValue = value2;

            // This value only reaches attackInfo; creature.BeAttacked below receives the raw
            // damage and its return value replaces damageValue.
            damageValue = (int)(creature.damage_factor * damageValue); 

            // Only "mDamage_collider" hits fill attackInfo and pick a spark. attackInfo is reused,
            // and is not read for other tags.
            if (other.tag == "mDamage_collider") {
                attackInfo.damage = damageValue;
                attackInfo.isCritial = isCritical;
                attackInfo.attack_dir = (damage_info.back_dis > 0) ? DIR.RIGHT : DIR.LEFT;
                // A projectile credits its owner as the attacker; other attackers are credited
                // with their own root transform.
                if (other_transform.GetComponent<FlyingObj>() != null) {
                    if (other_transform.GetComponent<FlyingObj>().owner != null) {
                        attackInfo.attacker = other_transform.GetComponent<FlyingObj>().owner.transform;
                    }
                }
                else {
                    attackInfo.attacker = other_transform;
                }
                attackInfo.injurer = creature.transform;
                CharacterAttackSub.GetInstance().CharacterAttack(attackInfo);
                // A listener (the eyepatch) may have made the hit critical.
                isCritical = attackInfo.isCritial;

                // The critical spark is mirrored to face the knockback direction.
                if (attackInfo.isCritial) {
                    if (damage_info.back_dis > 0) {
                        ShowEffect(other, "SE_Ctital");
                    }
                    else {
                        ShowEffect(other, "SE_Ctital", -1);
                    }
                }
                else {
                    // A non-critical hit by a melee weapon rolls 0 to 99 once: below 15 shows
                    // "SE_Clank", 15 to 29 shows "SE_Crack", anything else no spark.
                    if (other.attachedRigidbody != null) {
                        Hero attacker = other.attachedRigidbody.GetComponent<Hero>();
                        if (attacker != null) {
                            if (attacker.Weapon != null) {
                                if (attacker.Weapon.category == Equipment.EquipCategory.SINGLE_HANDED_MELEE ||
                                    attacker.Weapon.category == Equipment.EquipCategory.TWO_HANDED_MELEE ||
                                    attacker.Weapon.category == Equipment.EquipCategory.SPEAR) {
                                    int random_value_8_2 = UnityEngine.Random.Range(0, 100);
                                    if (random_value_8_2 < 15) {
                                        if (damage_info.back_dis > 0) {
                                            ShowEffect(other, "SE_Clank");
                                        }
                                        else {
                                            ShowEffect(other, "SE_Clank", -1);
                                        }
                                    }
                                    else if (random_value_8_2 < 30) {
                                        if (damage_info.back_dis > 0) {
                                            ShowEffect(other, "SE_Crack");
                                        }
                                        else {
                                            ShowEffect(other, "SE_Crack", -1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns the final damage, which HardValueHandle then uses together with the hard
            // value and the fall distance.
            damageValue = creature.BeAttacked(damage_info.damage, damage_info.back_dis, isCritical,
                                                damage_info.hard_value, other_transform);

            // Computed after the knockback sign is set, because GetAttackDir takes its x sign from
            // back_dis.
            Vector3 attackDir = GetAttackDir(other_transform, damage_info.back_dis);
            creature.HardValueHandle(damage_info.hard_value, damage_info.back_dis, attackDir, damage_info.fell_dowm_dis, damageValue);

            // Receivers are optional: the attacker hears that the attack connected, the creature
            // gets the knockback sign (1 or -1) and the hard value.
            other_transform.BroadcastMessage("attackCollided", SendMessageOptions.DontRequireReceiver);
            creature.BroadcastMessage("CreatureBeAttacked", (damage_info.back_dis > 0) ? 1 : -1, SendMessageOptions.DontRequireReceiver);
            creature.BroadcastMessage("CreatureBeAttackedHardValue", damage_info.hard_value, SendMessageOptions.DontRequireReceiver);

            // An empty attack_effect means no extra effect.
            if (!damage_info.attack_effect.Equals(string.Empty)) {
                ShowEffect(other, damage_info.attack_effect, (damage_info.back_dis > 0) ? 1 : -1);
            }

            // Enemies and players get the hit tint; a Neutral creature does not.
            if (creature.MyCreateureType == Creature.CreatureType.Enemy) {
                ddSystem.beAttackedColorSys.ctrlBeAttackedColor(creature.transform, ddSystem.beAttackedColorSys.beAttackedColor,
                    ddSystem.beAttackedColorSys.beAttackedColor_duration);
            }
            else if (creature.MyCreateureType == Creature.CreatureType.Player) {
				ddSystem.beAttackedColorSys.ctrlBeAttackedColor(creature.transform, ddSystem.beAttackedColorSys.beAttackedColor, 
					ddSystem.beAttackedColorSys.beAttackedColor_duration);
            }

            // Player-only rules: an "attack0" hit from a rigidbody whose name contains
            // "spider_tumour_grume" turns the hero into a cocoon, and owning the IronCaliga
            // treasure clears the debuff of attackers whose root name starts with "sting".
            if (creature.MyCreateureType == Creature.CreatureType.Player) {
                Hero player = GetComponent<Collider2D>().attachedRigidbody.GetComponent<Hero>();
                if (player != null) {
                    if (other.attachedRigidbody != null && other.attachedRigidbody.transform.name.Contains("spider_tumour_grume") &&
                        damage_info.action_name.Equals("attack0") && player != null) {
                        player.becomeCocoon();
                    }
                    if (player != null) {
                        if (ddSystem.bagMgr.GetBagSystem(player.transform.name).GetTreasureByType(Props.TreasureCategory.IronCaliga) != null) {
                            if (other.transform.parent.parent.name.StartsWith("sting")) {
                                // This clears debuff_obj on the attacker's DamageInfo component
                                // itself, so the debuff block below is skipped.
                                damage_info.debuff_obj = null;
                            }
                        }
                    }
                }
            }

            // Takes a cached debuff of the preset's type and copies the preset's damage, duration
            // and interval into it.
            if (damage_info.debuff_obj != null) {
                var preset = damage_info.debuff_obj;
                Debuff debuff = null;
                switch (preset.debuffType) {
                    case Debuff.DebuffType.Burned:
                        debuff = ddSystem.debuffMgr.getDebuffBurnedInCache();
                        break;
                    case Debuff.DebuffType.Electrical:
                        debuff = ddSystem.debuffMgr.getDebuffElectricalInCache();
                        break;
                    case Debuff.DebuffType.Freezing:
                        debuff = ddSystem.debuffMgr.getDebuffFreezingInCache();
                        break;
                    case Debuff.DebuffType.Poisoned:
                        debuff = ddSystem.debuffMgr.getDebuffPoinsonedInCache();
                        break;
                }

                debuff.damage_value = preset.damage;
                debuff.duration_time = preset.duration_time;
                debuff.takeEffect_interval = preset.interval;

                // At most one debuff with a given name is parented here: an existing one is ended,
                // hidden and detached before the new one is attached, so it is replaced rather
                // than stacked.
                if (transform.FindChild(debuff.transform.name) == null) {
                    debuff.transform.parent = transform;
                    debuff.transform.position = transform.parent.position;
                    debuff.gameObject.SetActive(true);
                }
                else { 
                    Transform child = transform.FindChild(debuff.transform.name);
                    child.GetComponent<Debuff>().debuffOver();
                    child.gameObject.SetActive(false);
                    child.transform.parent = null;

                    debuff.transform.parent = transform;
                    debuff.transform.position = transform.parent.position;
                    debuff.gameObject.SetActive(true);
                }

                // Moves the debuff down by the creature's noumenon origin height plus 0.05 and 0.1
                // forward in z, shifting x by the origin's x against the facing.
                if (creature != null) {
                    Vector3 debuffPos = transform.position;
                    debuffPos.y = debuffPos.y - creature.M_noumenon_originLocalPos.y - 0.05f;
                    debuffPos.z = debuffPos.z - 0.1f;

                    if (creature.getDir() > 0) {
                        debuffPos.x -= creature.M_noumenon_originLocalPos.x;
                    }
                    else {
                        debuffPos.x += creature.M_noumenon_originLocalPos.x;
                    }

                    debuff.transform.position = debuffPos;
                }

                // Called last, after the values and position are set.
                debuff.PreInit();
            }
            return true;
		}
		
		// Vertical miss: the caller keeps the collider pending.
		return false;
	}
	#endregion

	#region Helper
    /// <summary>
    /// Called only for an Enemy; the monster body collider is a direct child of the monster root,
    /// one level up, unlike damage colliders.
    /// </summary>
    private void BeAttackedByFlyMon(Collider2D other) {
        // 如果自己是怪物 其他飞行怪物 碰撞体攻击我
        if (!creature.isAlive) {
            return;
        }
        Transform tf = other.transform.parent;
        Monster monster = tf.GetComponent<Monster>();
        if (null == monster) return;

        // 解决：通过 monster.isFellDown 这个怪物抛出时候设置的变量，判断伤害是否生效。
        if (monster.IsFellDown){
            // Damage applies only while the thrown monster has IsFellDown set and overlaps within
            // its own body width.
            if (creature.isAlive && IsAttackedByFlyMon(tf, monster.BodySize.z)) {
                ShowEffect(other, "beHit");

                // 解决： 通过 monster.isFellDown 方式确定伤害源。再通过 IsAttackedByFlyMon 方式判断是否伤害中。
                Vector3 lvCenter = other.bounds.center;
                Vector3 ImpactCenter = GetComponent<BoxCollider2D>().bounds.center;
                // Impact point is the midpoint of the two collider centres, made relative to this
                // creature's local position.
                Vector3 lvImpactPos = new Vector3((lvCenter.x + ImpactCenter.x) / 2.0f, (lvCenter.y + ImpactCenter.y) / 2.0f);
                lvImpactPos -= this.creature.transform.localPosition;

                Vector3 attackDir = GetAttackDirFromEntity(tf);
                (creature as Monster).BeAttackedByFlyingEntity(monster.AttackByWallDamge, attackDir, lvImpactPos);
                // The same point is then made relative to the thrown monster, so it can react to
                // the collision as well.
                lvImpactPos = lvCenter - tf.localPosition;
                monster.AttackedOther(attackDir.x > 0 ? 1 : -1, lvImpactPos);
            }
        }
    }

	/// <summary>
	/// Compares vertical bands: this body spans my_y ± BodySize.z/2 and the attack spans other_y ±
	/// attackWidth/2; touching bands count. Example: my_y 1.0, BodySize.z 0.4 gives 0.8 to 1.2;
	/// other_y 1.5 with width 0.4 gives 1.3 to 1.7, a miss, while width 0.8 gives 1.1 to 1.9, a
	/// hit.
	/// </summary>
	private bool IsAttacked(Transform other,float attackWidth) {
        float my_y = transform.parent.transform.localPosition.y;
        // A shadow collider, when present, gives the ground-level y used for the comparison.
        Transform my_shadow = transform.parent.transform.FindChild("shadow");
        if (my_shadow != null) {
            BoxCollider2D my_shadow_collider = my_shadow.GetComponent<BoxCollider2D>();
            if (my_shadow_collider != null) {
                my_y = my_shadow_collider.bounds.center.y;
            }
        }

        float my_width = creature.BodySize.z / 2;
        float other_y = other.position.y;
        Transform other_shadow = other.FindChild("shadow");
        // A BreakableEntity attacker always uses its own root position, even if it has a shadow.
        if (other_shadow != null && other.GetComponent<BreakableEntity>() == null) {
            BoxCollider2D other_shadow_collider = other_shadow.GetComponent<BoxCollider2D>();
            if (other_shadow_collider != null) {
                other_y = other_shadow_collider.bounds.center.y;
            }
        }
		
		if (my_y + my_width < other_y - attackWidth/2 ||
		    my_y - my_width > other_y + attackWidth/2) 
		    return false;
		return true;
	}

    /// <summary>
    /// Same vertical band test without shadows, plus a reach test along x: with length 0.3 ×
    /// BodySize.x, a monster whose mirrored facing points to negative x must be right of my_x -
    /// length, otherwise left of my_x + length. Example: BodySize.x 2 gives length 0.6; at -0.6 it
    /// misses, at -0.5 it hits.
    /// </summary>
    private bool IsAttackedByFlyMon(Transform other, float attackWidth) {
        Entity other_entity = other.GetComponent<Entity>();

        Vector3 my_localPos = transform.parent.transform.localPosition;
        float my_width = creature.BodySize.z * 0.5f;
        float my_length = creature.BodySize.x * 0.3f;

        Vector3 other_localPos = other_entity.transform.localPosition;
        Vector3 other_dir = other.right;
        // The monster's right vector is mirrored in x, so other_dir.x points the way the thrown
        // monster moves.
        other_dir.x *= -1;

        if (my_localPos.y + my_width < other_localPos.y - attackWidth / 2 ||
            my_localPos.y - my_width > other_localPos.y + attackWidth / 2) 
            return false;

        if (other_dir.x < 0) {
            if (other_localPos.x <= my_localPos.x - my_length)
                return false;
        }
        else {
            if (other_localPos.x >= my_localPos.x + my_length)
                return false;
        }

        return true;
    }
    
    /**
     * 暂时认为没有旋转角度 计算受伤方向; 
    */
    private Vector3 GetAttackDir(Transform other, float backDis) {
        
        // Angle between the offset from attacker to target and the attacker's right: 45 to 135
        // (exclusive) gives (1, 0, 0), at most 25 or at least 155 keeps the offset without z,
        // anything else gives (2.15·y, y, 0). Example: offset (1, 0.3, 0) is about 17 degrees, so
        // it is kept; with back_dis -2 it becomes (-1, 0.3, 0), normalized.
        Transform mAnchor = transform.parent;
        Vector3 myPos = mAnchor.transform.localPosition;
        Vector3 otherPos = other.localPosition;

        Vector3 dirVec = myPos - otherPos;

        float angle = Vector3.Angle(dirVec, other.right);
        if (angle > 45f && angle < 135f) {
            dirVec = new Vector3(1, 0, 0);
        }
        else if (angle <= fellDownAngle || angle >= (180 - fellDownAngle)) {
            dirVec.z = 0;
        }
        else {
            dirVec = new Vector3(2.15f * dirVec.y, dirVec.y, 0);
        }

        // A target further than 0.3 × BodySize.x away in x always gets a flat push.
        if (Mathf.Abs(myPos.x - otherPos.x) > creature.BodySize.x * 0.3f) {
            dirVec = new Vector3(1, 0, 0);
        }

        // The horizontal sign always follows the knockback sign chosen in BeAttacked.
        if (backDis > 0) {
            dirVec.x = Mathf.Abs(dirVec.x);
        }
        else {
            dirVec.x = -1 * Mathf.Abs(dirVec.x);
        }

        return Vector3.Normalize(dirVec);
    }

    /// <summary>
    /// Same banding as GetAttackDir but against the mirrored right vector, with no 45 to 135 band
    /// and no distance check; the x sign follows the monster's mirrored facing.
    /// </summary>
    private Vector3 GetAttackDirFromEntity(Transform other) {

        Transform mAnchor = transform.parent;
        Vector3 myPos = mAnchor.transform.localPosition;
        Vector3 otherPos = other.localPosition;

        Vector3 dirVec = myPos - otherPos;

        Vector3 right = other.right;
        right.x *= -1;

        float angle = Vector3.Angle(dirVec, right);
        if (angle <= fellDownAngle || angle >= (180 - fellDownAngle)) {
            dirVec.z = 0;
        }
        else {
            dirVec = new Vector3(2.15f * dirVec.y, dirVec.y, 0);
        }

        if (right.x < 0) {
            dirVec.x = -1 * Mathf.Abs(dirVec.x);
        }
        else {
            dirVec.x = Mathf.Abs(dirVec.x);
        }

        return Vector3.Normalize(dirVec);
    }
	
    private void ShowEffect(Collider2D other, string effectName, float dir = 1) {
        // For an object named with "character", the override applies only when the hero holds a
        // single-handed melee weapon, is shielding and the effect faces against the hero; any
        // other object always uses the override.
        if (!special_beAtkEffect.Equals(string.Empty)) {
            if (creature.transform.name.Contains("character")) {
                Hero player = creature.GetComponent<Hero>();
                if (player != null) {
                    if (player.Weapon != null) {
                        if (player.Weapon.category == Equipment.EquipCategory.SINGLE_HANDED_MELEE &&
                            player.isDefenseByShield &&
							dir * player.getDir() < 0) {
                            effectName = special_beAtkEffect;
                        }
                    }
                }
            }
            else {
                effectName = special_beAtkEffect;
            }
        }
        // Requires the attacker's collider to have an attached rigidbody carrying Entity.
        Entity other_entity = other.attachedRigidbody.GetComponent<Entity>();
        GameObject effectObj = ddSystem.effectsMgr.getEffectByName(effectName);
        // Large targets: the effect sits half a collider width beyond the attacker collider's
        // centre along the attacker's facing, 0.02 below the attacker root; non-shadow children
        // are raised to the collider centre height.
        if (isBigBoy) {
            Vector3 effectPos = other.bounds.center;
            effectPos.y = other_entity.transform.position.y;
            effectPos.y -= 0.02f;
            effectPos.x += other_entity.getDir() * other.bounds.size.x * 0.5f;
            effectObj.transform.position = effectPos;
            Vector3 effectPos_1 = effectPos;
            effectPos_1.y = other.bounds.center.y;
            for (int i = 0; i < effectObj.transform.childCount; i++) {
                Transform child = effectObj.transform.GetChild(i);
                if (!child.name.Equals("shadow")) {
                    child.position = effectPos_1;
                }
            }
        }
        else {
            //EffectPos
            Vector3 newPoint = Vector3.zero;
            // Ordinary targets: the effect sits 0.15 back from this creature's root against the
            // attacker's facing and 0.1 lower; non-shadow children are lifted to a tenth of the
            // body height above the body centre.
            newPoint.x = transform.parent.position.x;
            newPoint.x -= other_entity.getDir() * 0.15f;
            newPoint.y = transform.parent.position.y;
            newPoint.y -= 0.1f;

            //End EffectPos
            effectObj.transform.position = newPoint;
            Vector3 effectPos_1 = newPoint;
            effectPos_1.y = m_body_collider.bounds.center.y + m_body_collider.bounds.size.y / 10.0f;
            for (int i = 0; i < effectObj.transform.childCount; i++) {
                Transform child = effectObj.transform.GetChild(i);
                if (!child.name.Equals("shadow")) {
                    child.position = effectPos_1;
                }
            }
        }

        // Only exactly 1 keeps the default facing; any other value mirrors the effect through z
        // scale, a 180 degree y rotation and changeDir(-1).
        if (dir == 1f) {
            Vector3 localScale = effectObj.transform.localScale;
            localScale.z = 1;
            effectObj.transform.localScale = localScale;

            Quaternion localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            effectObj.transform.localRotation = localRotation;
			
            effectObj.GetComponent<Entity>().changeDir(1);
        }
        else {
            Vector3 localScale = effectObj.transform.localScale;
            localScale.z = -1;
            effectObj.transform.localScale = localScale;

            Quaternion localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            effectObj.transform.localRotation = localRotation;
            effectObj.GetComponent<Entity>().changeDir(-1);
        }

    }

    /**
     * 检测连续攻击
    */
    private bool checkIsCanEffectMoreThanOnce(Collider2D other) {
        // Rejects only a repeat by the same collider within 0.25 seconds that has no DamageInfo,
        // or repeats the same action without isEffectMoreThanOnce, or repeats it within 0.1
        // seconds. Example: same action with isEffectMoreThanOnce set is blocked at 0.05 seconds
        // and allowed at 0.15.
        if (lastAtk_collide == other) {
            if (lastAtk_timer < 0.25f) { // 如果连续攻击才有特效
                DamageInfo damage_info = other.GetComponent<DamageInfo>();
                if (damage_info == null) {
                    return false;
                }
                // A hit with no action name cannot match the recorded one, so it is allowed.
                if (damage_info.action_name == null) {
                    return true;
                }
                if (damage_info != null && damage_info.action_name != null && 
                    damage_info.action_name.Equals(lastAtk_actionName) && 
                    !damage_info.isEffectMoreThanOnce) {
                    return false;
                }
                if (lastAtk_timer < 0.1f && 
                    damage_info != null && damage_info.action_name != null &&
                    damage_info.action_name.Equals(lastAtk_actionName)) {
                    return false;
                }
                return true;
            }
            return true;
        }
        return true;
    }
	#endregion
}
}
