// The skull the summoning skull prop calls up ("Skills/skull_bow_summon"): a Skill_Skull_Summon cast beside its hero
// that raises a skull archer ("Skills/skull_bow_servant": AI_CharacterSummon_SkullBow, a monster of the heroes' side
// that keeps away from the monsters near and shoots arrows at them, attack0), as the staff's skill raises its sword
// skulls (SkillPrefabs).
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Summons
	{
		public const string SkullBowSummon = "skull_bow_summon";
		const string SkullBow = "skull_bow_servant";

		public static void Register()
		{
			MonsterKinds.Controller("SkullBowServant", MonsterKinds.S("attack0", 0.6f).Event(0.3f, "bornExtraDamageObj", Creature.CreatureType.Player),
				MonsterKinds.S("born", 0.5f));
			EngineHost.RegisterPrefab("Skills/" + SkullBow, () =>
			{
				GameObject go = MonsterKinds.Kind<AI_CharacterSummon_SkullBow>(SkullBow, "SkullBowServant", new Vector2(0.4f, 0.8f), 30, 5, 0, 110, 600);
				MonsterKinds.Shoots(go, "Skills/" + SkillPrefabs.Arrow);
				return go;
			});
			SkillPrefabs.CastPrefab<Skill_Skull_Summon>(SkullBowSummon, s => s.skull_prefab = SkillPrefabs.Projectile(SkullBow));
		}
	}
}
