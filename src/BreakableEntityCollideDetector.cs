/*
 * Detects hits on a breakable scene object through Unity 2D trigger callbacks, which do nothing
 * before Start or while the BreakableEntity's m_isCreature is set. Thrown monster bodies and
 * "draggbale_entity" colliders go to BeAttackedByEntity, and damage colliders with any of three
 * tags go to BeAttacked. As in the creature detector, a missed damage collider stays in
 * other_damage_list and is retried in OnTriggerStay2D until it lands or leaves. A landed hit shows
 * effects, then either detonates a BombBarrel and breaks the object, or passes the damage and the
 * impact point to BreakableEntity.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
public class BreakableEntityCollideDetector : MonoBehaviour {
    private BreakableEntity breakableEntity;
    private DDSystem ddSystem;
    private List<Collider2D> other_damage_list;
    /// <summary>
    /// All other fields are set in Start, so this keeps trigger callbacks from running before them.
    /// </summary>
    private bool isStart;

    void Start() {
        isStart = true;
        other_damage_list = new List<Collider2D>();
        breakableEntity = transform.parent.GetComponent<BreakableEntity>();
        ddSystem = (GameObject.Find("system")).GetComponent<DDSystem>();
    }
	
	void OnTriggerEnter2D(Collider2D other) {
        if (!isStart) return;
		// OnTriggerEnter2D also requires an attached rigidbody, since ShowEffect reads the Entity
		// from it.
		if (other.attachedRigidbody == null) return;
        if (breakableEntity.m_isCreature) return;

        if (other.tag.Equals("eBody_collider") || other.tag.Equals("draggbale_entity")) {
            BeAttackedByEntity(other);
        }
        else if (other.tag.Equals("mDamage_collider") || 
                    other.tag.Equals("eDamage_collider") ||
                    other.tag.Equals("damage_collider")) {
            // A collider already pending is left to OnTriggerStay2D.
            if (other_damage_list.Contains(other)) return;

            bool result = this.BeAttacked(other);
            if (!result) {
                other_damage_list.Add(other);
            }
        }
	}

    void OnTriggerStay2D(Collider2D other) {
        if (!isStart) return;
        if (breakableEntity.m_isCreature) return;

        if (!other_damage_list.Contains(other)) return;
        if (other.tag.Equals("mDamage_collider") ||
            other.tag.Equals("eDamage_collider") ||
            other.tag.Equals("damage_collider")) {
            bool result = this.BeAttacked(other);
            if (result) {
                other_damage_list.Remove(other);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (!isStart) return;
        if (breakableEntity.m_isCreature) return;
        if (other_damage_list.Contains(other)) {
            other_damage_list.Remove(other);
            other_damage_list.Remove(null);
        }
    }

    /// <summary>
    /// An "eDamage_collider" on a FlyingObj is always rejected, so it stays pending until it exits.
    /// </summary>
    private bool BeAttacked(Collider2D other) {
        if (other.tag.Equals("eDamage_collider")) {
            FlyingObj flyingObj = other.attachedRigidbody.GetComponent<FlyingObj>();
            if (flyingObj != null) {
                return false;
            }
        }

        DamageInfo damage_info = other.gameObject.GetComponent<DamageInfo>();
        Transform other_transform = other.transform.parent.parent;

        // Without a named attack effect it shows "beHit", plus "attackImpact" when hard_value is 2
        // or more.
        if (IsAttacked(other_transform, damage_info.damage_width)) {
            if (!damage_info.attack_effect.Equals(string.Empty)) {
                ShowEffect(other, damage_info.attack_effect);
            }
            else {
                ShowEffect(other, "beHit");
                if (damage_info.hard_value >= 2) {
                    ShowEffect(other, "attackImpact");
                }
            }

            // An even 0 to 99 roll picks "SE_Clank" or "SE_Crack" at 50% each, facing 1 when the
            // attacker is left of this object and -1 otherwise.
            int random_value = UnityEngine.Random.Range(0, 100);
            if (random_value < 50) {
                if (other_transform.position.x < transform.position.x) {
                    ShowEffect(other, "SE_Clank", 1);
                }
                else {
                    ShowEffect(other, "SE_Clank", -1);
                }
            }
            else {
                if (other_transform.position.x < transform.position.x) {
                    ShowEffect(other, "SE_Crack", 1);
                }
                else {
                    ShowEffect(other, "SE_Crack", -1);
                }
            }
            // A bomb barrel explodes and breaks, flung away from the attacker (-1 when the
            // attacker is to the right) with force 100.
            if (breakableEntity.GetComponent<BombBarrel>() != null) {
                breakableEntity.GetComponent<BombBarrel>().Bomb();
                breakableEntity.Break(other_transform.position.x > transform.position.x ? -1 : 1, 100);
            }
            else {
                Vector3 lvCenter = other.bounds.center;
                Vector3 ImpactCenter = GetComponent<BoxCollider2D>().bounds.center;
                // Impact point is the midpoint of the two collider centres, relative to the
                // breakable entity's local position.
                Vector3 lvImpactPos = new Vector3((lvCenter.x + ImpactCenter.x) / 2.0f, (lvCenter.y + ImpactCenter.y) / 2.0f);
                lvImpactPos -= this.breakableEntity.transform.localPosition;
                breakableEntity.BeAttacked(damage_info, other_transform, lvImpactPos);
            }
            other_transform.BroadcastMessage("attackCollided", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Vertical band test only, with no shadow lookup: the object spans its y ± BodySize.z/2 and
    /// the attack spans other_y ± attackWidth/2; touching bands count.
    /// </summary>
    private bool IsAttacked(Transform other, float attackWidth) {
        float my_y = breakableEntity.transform.localPosition.y;
        float my_width = breakableEntity.BodySize.z / 2;
        float other_y = other.position.y;

        if (my_y + my_width < other_y - attackWidth / 2 ||
            my_y - my_width > other_y + attackWidth / 2)
            return false;
        return true;
    }

    /// <summary>
    /// Places the effect at the attacker collider's centre pushed out by its half width along the
    /// attacker's facing, 0.1 below this object's root; non-shadow children are moved to the
    /// attacker collider's own y.
    /// </summary>
    private void ShowEffect(Collider2D other, string effectName, int dir = 1) {
        Entity other_entity = other.attachedRigidbody.GetComponent<Entity>();

        GameObject effectObj = ddSystem.effectsMgr.getEffectByName(effectName);

        Vector3 effectPos = other.bounds.center;
        effectPos.x += other_entity.getDir() * other.bounds.extents.x;
        effectPos.y = breakableEntity.transform.position.y;
        effectPos.y -= 0.1f;
        effectObj.transform.position = effectPos;

        Vector3 effectPos_1 = effectPos;
        effectPos_1.y = other.transform.position.y;
        for (int i = 0; i < effectObj.transform.childCount; i++) {
            Transform child = effectObj.transform.GetChild(i);
            if (!child.name.Equals("shadow")) {
                child.position = effectPos_1;
            }
        }

        // 1 keeps the default facing; any other value mirrors the effect.
        if (dir == 1) {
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

    /// <summary>
    /// Acts only when the collider's parent has a Monster; otherwise it returns without effect.
    /// </summary>
    public void BeAttackedByEntity(Collider2D other) {
		Entity lvMon = other.transform.parent.GetComponent<Monster>() as Entity;
		bool isFelldown = false;
		if (null != lvMon) {
			isFelldown = (lvMon as Monster).IsFellDown;
		} else {
			isFelldown = false;
			return;
		}
        // 飞行道具有可以对场景元素产生伤害。这里可以在具体设定改变。
        
        Vector3 size = lvMon.BodySize;
        // Only a felled monster whose body width band overlaps this object deals damage.
        if (isFelldown && IsAttacked(lvMon.transform, size.z))  {
            if (breakableEntity.GetComponent<BombBarrel>() != null) {
                breakableEntity.GetComponent<BombBarrel>().Bomb();
                breakableEntity.Break(lvMon.transform.position.x > transform.position.x ? -1 : 1, 100);
            }
            else {
                Vector3 lvCenter = other.bounds.center;
                Vector3 ImpactCenter = GetComponent<BoxCollider2D>().bounds.center;
                Vector3 lvImpactPos = new Vector3((lvCenter.x + ImpactCenter.x) / 2.0f, (lvCenter.y + ImpactCenter.y) / 2.0f);
                lvImpactPos -= this.breakableEntity.transform.localPosition;
                // Direction points away from the monster: -1 when it is to the right of this
                // object, 1 otherwise.
                int dir = lvMon.transform.position.x > transform.position.x ? -1 : 1;
                breakableEntity.BeAttackedByEntity(dir, lvImpactPos);
            }
        }
    }
}
}
