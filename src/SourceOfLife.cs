/*
 * Heals the owner by a percentage of max HP, rounded up.
 */
using UnityEngine;

namespace Solvenex
{
    class SourceOfLife : PropActive
    {
        public int hpAddPercnet = 10;   //恢复百分之十的生命

        public override void Start()
        {
            base.Start();
        }

        public override void Use()
        {
            base.Use();
            // Dividing by 100f keeps the fraction so the result can round up: maxHp 255 at 10
            // gives 25.5, which becomes 26.
            int hpAdd = Mathf.CeilToInt(props.owner.propertiesInspector.maxHp * hpAddPercnet / 100f);
            props.owner.propertiesInspector.CurrentHp += hpAdd;
        }
    }
}
