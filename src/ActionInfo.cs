/*
 * Holds one skill's settings as a component: animation, damage, knockback, hit box and icon data,
 * plus a cooldown with its own timer. UsedSkill starts the cooldown, and each UpdateCoolingTime
 * call adds elapsed time until the timer reaches CDTime, when IsCanUsed turns true again.
 * IsHitPerson tests whether this skill's damage box overlaps a target's box, and Clone copies the
 * configured fields from another instance.
 */
using UnityEngine;

namespace Solvenex
{
public class ActionInfo : MonoBehaviour {

    //动画相关
    public AnimationClip anim_clip;  //动作动画
    public string anim_clip_name;   //动画名字
    public string anim_clip_path;   //动画路径名字
    
    //技能基础属性
    public float damage = 1f;          //技能伤害
    public int hard_value = 1;         //当前技能产生的硬值伤害
    public float back_dis = 0.2f;       //技能击飞距离（如果>0,则会把怪物往后推，否则往前推）
    public float fell_dwon_dis = 2.0f;   //技能击落距离
    public float cd_base = 5.0f;         //技能基础冷却时间   悟性提供cd减免
    private float cd_factor = 1.0f;      //cd修正 假装参数动态变化
    public float CD_Factor
    {
        get
	    {
		    return cd_factor;
	    }
        set
        {
            cd_factor = value;
        }
    }
    /// <summary>
    /// The effective cooldown is the base scaled by the factor; for example, cd_base 5 with
    /// CD_Factor 0.8 gives 4 seconds.
    /// </summary>
    public float CDTime
    {
        get
        {
            return cd_factor * cd_base;
        }
    }

    //特效相关
    public GameObject fly_prefab;        //飞行物特效
    public GameObject fly_prefab_inNet;  //网络状态下的飞行物特效   
    public Vector2 damage_size;        //伤害判定区域大小
    public enum AttackDir
    { 
        Front,
        Back,
        Both
    }
    public AttackDir attackDir;        //伤害攻击方向 正前方，背面，正反

    public bool isEffectMoreThanOnce;  //技能伤害判定帧是否会多次判定
    [HideInInspector]
    public string attack_effect;       //打击特效（已经废弃）

    //技能icon的信息
    public DictionaryOfGameLanguageAndString skillName;

    public string GetSkillName
    {
        get { return skillName[GameSettingMgr.singleton.language]; }
    }

    public Sprite icon;

    private bool m_isCanUsed;
    private float cdTimer;                 //当前技能冷却计时

    /// <summary>
    /// The timer starts equal to CDTime, so a skill that has never been used reads as fully cooled.
    /// </summary>
    void Start()
    {
        m_isCanUsed = true;
        cdTimer = CDTime;
    }

    public bool IsCanUsed
    {
        get
        {
            return m_isCanUsed;
        }
    }
         
    public void UsedSkill()
    {
        m_isCanUsed = false;
        cdTimer = 0.0f;
    }

    public float CDTimer
    {
        get
        {
            return cdTimer;
        }
    }

    /// <summary>
    /// Time only counts while the skill is cooling; once the timer reaches CDTime it keeps that
    /// value instead of resetting, and it stops growing because the skill is usable again.
    /// </summary>
    public void UpdateCoolingTime(float t)
    {
        if (!m_isCanUsed)
        {
            cdTimer += t;
            if (cdTimer >= CDTime)
            {
                m_isCanUsed = true;
                
            }
        }
    }


    /// <summary>
    /// Only configured values are copied; this instance's cooldown state and CD_Factor stay as they
    /// were.
    /// </summary>
    public void Clone (ActionInfo other) 
    {
        anim_clip = other.anim_clip;
        anim_clip_name = other.anim_clip_name;
        anim_clip_path = other.anim_clip_path;

        damage = other.damage;
        hard_value = other.hard_value;
        back_dis = other.back_dis;
        fell_dwon_dis = other.fell_dwon_dis;
        cd_base = other.cd_base;

        fly_prefab = other.fly_prefab;
        fly_prefab_inNet = other.fly_prefab_inNet;
        damage_size = other.damage_size;
        attackDir = other.attackDir;

        isEffectMoreThanOnce = other.isEffectMoreThanOnce;
        attack_effect = other.attack_effect;

        //技能icon的信息
        icon = other.icon;
        skillName = other.skillName;
    }

    //判断自己是否能打中别人
    public bool IsHitPerson( Vector3 selfPos, Vector3 otherPos, Vector2 otherSize, int dir)
    {
        // The damage box sits at the user's height and is moved along x by dir times its own
        // width, toward the front or the back depending on attackDir.
        Vector3 damage_center = new Vector3(0, selfPos.y, 0);
        switch(attackDir)
        {
            case AttackDir.Front:
                {
                    damage_center.x = selfPos.x + dir * damage_size.x;    //如果伤害判定是正前方
                    break;
                }
            case AttackDir.Back:
                {
                    damage_center.x = selfPos.x - dir * damage_size.x;   //如果伤害判定是正后方
                    break;
                }
            case AttackDir.Both:
                {
                    damage_center.x = selfPos.x;       //如果伤害判定是前后左右
                    break;
                }
        }
        
        // A hit needs both center distances to be smaller than half the summed sizes, and z is
        // ignored. For example, self x 0, dir 1, Front and damage_size (2,1) put the center at x
        // 2; a target at x 3 with width 1 is 1 away, which is less than 1.5, so with equal y it is
        // hit.
        Vector2 dir_dis = new Vector2(System.Math.Abs(damage_center.x - otherPos.x), System.Math.Abs(damage_center.y - otherPos.y));
        if (dir_dis.x < (otherSize.x + damage_size.x) / 2  && dir_dis.y < (otherSize.y + damage_size.y) / 2 )
        {
            return true;
        }
        return false;
    }

}
}
