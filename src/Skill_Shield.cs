/*
 * Shields the owning creature once on start: it sets white HP to shield_percent of max HP plus any
 * white HP left, capped at max HP, raises MaxWhiteHp to fit, attaches the armlet effect and sets
 * destroy_timer to 1.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class Skill_Shield : ExtraObjInNet
	{
		public int shield_percent;
		public GameObject shield_armlet_effect_prefab;
		
		protected override void Start()
		{
			base.Start();
			Creature master_creature = owner_net.GetComponent<Creature>();

			// With no white HP left, MaxWhiteHp is zeroed so it is rebuilt from this shield's
			// value alone.
			if (master_creature.propertiesInspector.WhiteHp == 0)
			{
				master_creature.propertiesInspector.MaxWhiteHp = 0;
			}

			// Integer math, multiplying before dividing: max HP 200, 30 percent and 20 white HP
			// left gives 60 + 20 = 80, capped at 200.
			int shield_value = master_creature.propertiesInspector.maxHp * shield_percent / 100 + master_creature.propertiesInspector.WhiteHp;
			if (shield_value > master_creature.propertiesInspector.maxHp)
			{
				shield_value = master_creature.propertiesInspector.maxHp;
			}

			if (shield_value > master_creature.propertiesInspector.MaxWhiteHp)
			{
				master_creature.propertiesInspector.MaxWhiteHp = shield_value;
			}

			master_creature.propertiesInspector.WhiteHp = shield_value;

			GameObject shield_effect = GameObject.Instantiate(shield_armlet_effect_prefab) as GameObject;
			// The effect is parented to the owner's child named noumenon.
			shield_effect.transform.parent = master_creature.transform.FindChild("noumenon");
			shield_effect.transform.localPosition = new Vector3(-0.3f, -0.3f, -0.02f);

			destroy_timer = 1;
		}
	}
}
