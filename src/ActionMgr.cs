/*
 * Groups skill components by weapon category. When the component starts, it scans its direct
 * children. For each child whose name matches one of seven fixed group names, it collects the
 * ActionInfo of every grandchild, in hierarchy order, into that category's list.
 * GetSkillListByType then maps an equipment category to its list, so callers read the same lists
 * that Start filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Solvenex
{
    public class ActionMgr : MonoBehaviour
    {
        /// <summary>
        /// There is one list per weapon category, and each stays null until Start has run.
        /// </summary>
        private List<ActionInfo> two_handed_skills;
        private List<ActionInfo> single_handed_skills;
        private List<ActionInfo> staff_skills;
        private List<ActionInfo> gun_skills;
        private List<ActionInfo> spear_skills;
        private List<ActionInfo> dual_sword_skills;
        private List<ActionInfo> bow_skills;
        // Use this for initialization

        void Start()
        {
            two_handed_skills = new List<ActionInfo>();
            single_handed_skills = new List<ActionInfo>();
            staff_skills = new List<ActionInfo>();
            gun_skills = new List<ActionInfo>();
            spear_skills = new List<ActionInfo>();
            dual_sword_skills = new List<ActionInfo>();
            bow_skills = new List<ActionInfo>();

             // Names are compared exactly and case-sensitively. Children with any other name are
             // skipped, and two children with the same group name both add to one list.
             for (int i = 0; i < transform.childCount; i ++)
             {
                 Transform cd = transform.GetChild(i);
                 if (cd.name.Equals("TWO_HANDED_MELEE_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j ++)
                     {
                         // GetComponent gives null for a grandchild that has no ActionInfo, and
                         // that value is added as it is, so list positions follow the child order.
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         two_handed_skills.Add(s);
                     }
                 }
                 else if (cd.name.Equals("SINGLE_HANDED_MELEE_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         single_handed_skills.Add(s);
                     }
                 }
                 else if (cd.name.Equals("STAFF_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         staff_skills.Add(s);
                     }
                 }
                 else if (cd.name.Equals("GUN_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         gun_skills.Add(s);
                     }
                 }
                 else if (cd.name.Equals("SPEAR_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         spear_skills.Add(s);
                     }
                 }
                 else if (cd.name.Equals("Dual_Sword_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         dual_sword_skills.Add(s);
                     }
                 }

                 else if (cd.name.Equals("Bow_Skills"))
                 {
                     for (int j = 0; j < cd.childCount; j++)
                     {
                         ActionInfo s = cd.GetChild(j).GetComponent<ActionInfo>();
                         bow_skills.Add(s);
                     }
                 }
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so any change a caller makes is seen by
        /// later callers.
        /// </summary>
        public List<ActionInfo> GetSkillListByType(Equipment.EquipCategory equipCategory)
        {
            switch (equipCategory)
            {
                // For example, TWO_HANDED_MELEE returns the list built from the child named
                // TWO_HANDED_MELEE_Skills.
                case Equipment.EquipCategory.TWO_HANDED_MELEE:
                    {
                        return two_handed_skills;
                    }
                case Equipment.EquipCategory.SINGLE_HANDED_MELEE:
                    {
                        return single_handed_skills;
                    }
                case Equipment.EquipCategory.STAFF:
                    {
                        return staff_skills;
                    }
                case Equipment.EquipCategory.GUN:
                    {
                        return gun_skills;
                    }
                case Equipment.EquipCategory.SPEAR:
                    {
                        return spear_skills;
                    }
                case Equipment.EquipCategory.Dual_Sword:
                    {
                        return dual_sword_skills;
                    }
                case Equipment.EquipCategory.Bow:
                    {
                        return bow_skills;
                    }
            }
            // Any category without a case here gives null, and so does any matching case called
            // before Start has run.
            return null;
        }
    }
}
