/*
 * A plain data object for a skill, with ID, damage, area, MP cost and cooldown, that tracks
 * whether the skill is available. UsedSkill locks the skill and zeroes the elapsed time,
 * UpdateCoolingTime adds time until CoolDowmTime is reached, and IsCanUsed also requires enough
 * MP.
 */
using UnityEngine;
namespace Solvenex
{
    public class SkillInfo
    {
        public int ID;                      //技能ID
        public string Name;                 //技能名字
        public float Damage;                //技能伤害
        public string SkillAnimation;       //技能动作
        public float Width;                 //技能作用范围：宽度
        public float Length;                //技能作用范围：长度
        public string EffectPrefab;         //技能特效Prefab名字
        public float CoolDowmTime;          //技能CD时间
        public int MPConsumption;           //技能消耗MP值
        public float HardValue;             //霸体值
        public float CastRange;             //技能释放范围
        public bool CanAttackAir;           //是否能对空 

        private float m_CoolingTime;
        public float CoolingTime
        {
            get
            {
                return m_CoolingTime;
            }
        }

        private bool m_isCanUsed;

        /// <summary>
        /// A new instance starts usable, with no cooldown running.
        /// </summary>
        public SkillInfo()
        {
            m_isCanUsed = true;
        }

        /// <summary>
        /// Both conditions must hold; with MPConsumption 10, a current MP of 9 refuses the skill
        /// even when it has cooled down.
        /// </summary>
        public bool IsCanUsed(int currentMP)
        {
            return (currentMP >= MPConsumption && m_isCanUsed);
        }

        public void UsedSkill() 
        {
            m_isCanUsed = false;
            m_CoolingTime = 0; 
        }

        /// <summary>
        /// When CoolDowmTime is reached the elapsed time resets to 0, so CoolingTime reads 0 both
        /// when the skill is ready and just after it is used.
        /// </summary>
        public void UpdateCoolingTime(float t)
        {
            if (!m_isCanUsed)
            {
                m_CoolingTime += t;
                if (m_CoolingTime >= CoolDowmTime)
                {
                    m_isCanUsed = true;
                    m_CoolingTime = 0;
                }
            }
        }
        
        private bool RectContainsRect(Vector2 selfPos, Vector2 otherPos, float otherWidth, float otherLength)
        {
            return false;
        }

        private bool CycleContainRect(Vector2 selfPos, Vector2 otherPos, float otherWidth, float otherLength)
        {
            return false;
        }

        public bool IsHitPerson(Vector2 selfPos, Vector2 otherPos, float otherWidth, float otherLength)
        {
            return false;
        }
    }
}
