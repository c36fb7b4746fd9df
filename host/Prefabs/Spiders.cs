// The spiders of level 2 (MonsterKinds gives them the creature layout and the common states):
// - "Monsters/spider_larva": AI_Spider_Larva, comes at the hero by three ways and bites when level with it.
// - "Monsters/spider_tumour_grume", "Monsters/spider_tumour_venom": AI_Spider_TumourGrume and _TumourVenom, which
//   redden near a hero and burst (attack0, their hit box out; the venom one poisons), dying in the burst.
// - "Monsters/spider_venom_hunter": AI_Spider_VenomHunter, bites up close (attack0) and spits venom from afar
//   (attack1 casts "Missiles/spider_venom").
// - "Monsters/spider_matriarch": AI_Spider_Matriarch, lays an egg each attack (attack0's BornSpiderEgg) while it
//   backs away, and dies after the eighth.
// - "Monsters/spider_egg": AI_Spider_Egg, the matriarch's egg: laid in "born", it hatches (BornSpider) a spider of
//   its list, or two tumour spiders, and is gone; a blow starts its hatching over.
// - "Monsters/spider_nest": AI_Spider_Egg_InScene, an egg lying in the stage that hatches as a hero comes near
//   (its "discover").
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Spiders
	{
		public const string LarvaPath = "Monsters/spider_larva";
		public const string GrumePath = "Monsters/spider_tumour_grume";
		public const string VenomPath = "Monsters/spider_tumour_venom";
		public const string HunterPath = "Monsters/spider_venom_hunter";
		public const string MatriarchPath = "Monsters/spider_matriarch";
		public const string EggPath = "Monsters/spider_egg";
		public const string NestPath = "Monsters/spider_nest";
		static readonly Vector2 Egg = new Vector2(0.4f, 0.4f);

		public static void Register()
		{
			DarkMonsters.Controller("SpiderLarva", MonsterKinds.Hit("attack0", 0.5f, 0.15f, 0.3f));
			// the burst, then the death it fades red in
			DarkMonsters.Controller("SpiderTumour", MonsterKinds.Hit("attack0", 0.6f, 0.3f, 0.5f).Event(0.55f, "die"));
			DarkMonsters.Controller("SpiderHunter", MonsterKinds.Hit("attack0", 0.5f, 0.15f, 0.3f),
				MonsterKinds.Cast("attack1", 0.7f, 0.4f));
			DarkMonsters.Controller("SpiderMatriarch", MonsterKinds.S("attack0", 1f).Event(0.6f, "BornSpiderEgg"));
			EggController("BroodEgg", MonsterKinds.S("born", 2f, false, "hatch"), "born");
			EggController("BroodNest", MonsterKinds.S("idle", 1f, true), "idle");

			DarkMonsters.Prefab<AI_Spider_Larva>(LarvaPath, "SpiderLarva", new Vector2(0.5f, 0.3f), 18, 5, 0, 150, 100);
			DarkMonsters.Prefab<AI_Spider_TumourGrume>(GrumePath, "SpiderTumour", new Vector2(0.5f, 0.4f), 15, 12, 0, 130, 100);
			DarkMonsters.Prefab<AI_Spider_TumourVenom>(VenomPath, "SpiderTumour", new Vector2(0.5f, 0.4f), 15, 8, 0, 130, 100);
			DarkMonsters.Prefab<AI_Spider_VenomHunter>(HunterPath, "SpiderHunter", new Vector2(0.7f, 0.5f), 40, 7, 1, 140, 600,
				hunter => DarkMonsters.Casts(hunter, Missiles.Venom));
			DarkMonsters.Prefab<AI_Spider_Matriarch>(MatriarchPath, "SpiderMatriarch", new Vector2(1f, 0.7f), 60, 0, 2, 80, 100,
				matriarch => matriarch.spider_egg_prefab = EngineHost.Prefab(EggPath));
			DarkMonsters.Prefab<AI_Spider_Egg>(EggPath, "BroodEgg", Egg, 10, 0, 0, 0, 0, egg => egg.spider_prefab_list = Brood(egg));
			DarkMonsters.Prefab<AI_Spider_Egg_InScene>(NestPath, "BroodNest", Egg, 10, 0, 0, 0, 0, nest => nest.spider_prefab_list = Brood(nest));

			DarkMonsters.At("level_2_stage_LEFT_Right", (LarvaPath, 3f, 0f), (NestPath, 5f, -1f));
			DarkMonsters.At("level_2_stage_UP_Right", (HunterPath, 3f, 0f), (GrumePath, 5f, -1f));
			DarkMonsters.At("level_2_stage_DOWN_Right", (MatriarchPath, 4f, 0f), (VenomPath, 2f, -1f));
		}

		/// <summary>What an egg may hatch; the egg itself stays where it is hit, and drops no soul.</summary>
		static List<GameObject> Brood(MonsterAI egg)
		{
			egg.GetComponent<Monster>().m_isCanKonckBack = false;
			egg.GetComponent<Monster>().m_dropSoulNum = 0;
			return new List<GameObject> { EngineHost.Prefab(LarvaPath), EngineHost.Prefab(GrumePath), EngineHost.Prefab(HunterPath) };
		}

		/// <summary>An egg's controller: its first state, "discover" that hatches it, "hatch" where the spiders
		/// come out (BornSpider) and the egg is gone; a blow goes back to the state given, a fall lays it down
		/// broken.</summary>
		static void EggController(string name, EngineHost.AnimState first, string afterBlow)
		{
			EngineHost.RegisterAnimatorStates(name, first,
				MonsterKinds.S("discover", 0.5f, false, "hatch"),
				MonsterKinds.S("hatch", 0.3f, false, null).Event(0.05f, "BornSpider").Event(0.25f, "DestorySelf"),
				MonsterKinds.S("beAttackedA", 0.3f, false, afterBlow),
				MonsterKinds.S("beAttackedB", 0.3f, false, afterBlow),
				MonsterKinds.S("beKnockedDown", 0.6f, true).When("IsDead", 1, afterBlow).When("IsDead", 2, "die"),
				DarkMonsters.Death());
		}
	}
}
