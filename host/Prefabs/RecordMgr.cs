// The RecordMgr prefab (GameDataMgr.recordMgr_prefab): one save slot of one player, with its GeniusMgr and
// the four talent trees, each a GeniusTree whose children are its talents (Genius cells, inactive until
// learned; a talent's index is its place in its tree). The fourth tree opens at game round 2. GeniusMgr's
// sync list holds the talents that act on the server for everyone. Slots in the talent screen
// (GeniusUI.menu_list) are laid out by GeniusScene from the same table.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class RecordMgrPrefab
	{
		public const string Path = "Records/RecordMgr";

		/// <summary>A talent of the table: its tree, kind, names, intro, the souls each level costs, and
		/// the talent it grows from (-1 for a root).</summary>
		internal sealed class Talent
		{
			public int Tree;
			public System.Func<GameObject, Genius> Kind;
			public string Name, NameZh, Intro, IntroZh;
			public int[] Cost;
			/// <summary>Levels open in the first round (0: as many as costs); some talents grow to all
			/// their costs' levels from round 2.</summary>
			public int Levels;
			public int Parent = -1;
			/// <summary>The merchant a dealer talent stocks; for a talent that gives props, what it gives
			/// (Treature: the VIP card and a bomb each stage, Potion: the potion probe).</summary>
			public NPCType Npc;
		}

		/// <summary>The trees' names, in child order.</summary>
		internal static readonly string[] TreeNames = { "Warrior", "Survivor", "Seeker", "Merchant" };

		/// <summary>Every talent, tree by tree, in child order within its tree.</summary>
		internal static readonly Talent[] Talents =
		{
			new Talent { Tree = 0, Kind = go => go.AddComponent<PaladinGenius>(), Name = "Paladin", NameZh = "圣骑士",
				Intro = "Attack and defence +5.", IntroZh = "攻击和防御+5。", Cost = new[] { 20 } },
			new Talent { Tree = 0, Kind = go => go.AddComponent<HeavyArmourGenius>(), Name = "Heavy armour", NameZh = "重甲",
				Intro = "Heavy armour makes you harder to stagger.", IntroZh = "穿重甲时更难被击退。", Cost = new[] { 30 }, Parent = 0 },
			new Talent { Tree = 0, Kind = go => go.AddComponent<SupplyUpGenius>(), Name = "Hearty meals", NameZh = "饱餐",
				Intro = "Food heals more.\nNext level: +{0} HP\nNow: +{1} HP", IntroZh = "食物恢复更多生命。\n下一级：+{0}\n当前：+{1}", Cost = new[] { 10, 20, 30 } },
			new Talent { Tree = 1, Kind = go => go.AddComponent<LifeStealGenius>(), Name = "Life steal", NameZh = "吸血",
				Intro = "A kill may heal you.\nNext level: {0}% chance\nNow: {1}% chance", IntroZh = "击杀时可能恢复生命。\n下一级：{0}%几率\n当前：{1}%几率", Cost = new[] { 10, 20, 30, 40, 50, 60, 70 }, Levels = 3 },
			new Talent { Tree = 1, Kind = go => go.AddComponent<LifeRecoverGenius>(), Name = "Second wind", NameZh = "回光返照",
				Intro = "Heal for a while when near death, once a stage.\nNext level: {0} s\nNow: {1} s", IntroZh = "濒死时持续恢复生命，每关一次。\n下一级：{0}秒\n当前：{1}秒", Cost = new[] { 20, 30, 40 }, Parent = 3 },
			new Talent { Tree = 1, Kind = go => go.AddComponent<ProtectionGenius>(), Name = "Blessing", NameZh = "祝福",
				Intro = "A new stage may heal you.", IntroZh = "进入新关卡时可能恢复生命。", Cost = new[] { 15, 25, 35 } },
			new Talent { Tree = 2, Kind = go => go.AddComponent<LegacyGenius>(), Name = "Legacy", NameZh = "传承",
				Intro = "Keep more souls after a death.\nNext level: keep {0}%, at least {2}\nNow: keep {1}%, at least {3}", IntroZh = "死后保留更多灵魂。\n下一级：保留{0}%，至少{2}\n当前：保留{1}%，至少{3}", Cost = new[] { 10, 20, 30 } },
			new Talent { Tree = 2, Kind = go => go.AddComponent<SoulReceiverGenius>(), Name = "Soul receiver", NameZh = "灵魂收割",
				Intro = "Bosses drop more souls.\nNext level: +{0}%\nNow: +{1}%", IntroZh = "首领掉落更多灵魂。\n下一级：+{0}%\n当前：+{1}%", Cost = new[] { 20, 30, 40, 50, 60, 70, 80 }, Levels = 3, Parent = 6 },
			new Talent { Tree = 2, Kind = go => go.AddComponent<ToolMasterGenius>(), Name = "Tool master", NameZh = "道具大师",
				Intro = "Items hit harder.\nNext level: +{0}%\nNow: +{1}%", IntroZh = "道具伤害更高。\n下一级：+{0}%\n当前：+{1}%", Cost = new[] { 15, 25, 35, 45, 55, 65, 75 }, Levels = 3 },
			new Talent { Tree = 2, Kind = go => go.AddComponent<PotionResistGenius>(), Name = "Iron stomach", NameZh = "铁胃",
				Intro = "Bad potions hurt less.", IntroZh = "坏药水的效果减弱。", Cost = new[] { 25 } },
			new Talent { Tree = 3, Kind = go => go.AddComponent<NPCUnLockGenius>(), Name = "Weapon dealer", NameZh = "武器商",
				Intro = "The weapon keeper shows more weapons.\nNext level: {0}\nNow: {1}", IntroZh = "武器商人展示更多武器。\n下一级：{0}\n当前：{1}", Cost = new[] { 30, 40, 50 }, Npc = NPCType.Weapon },
			new Talent { Tree = 3, Kind = go => go.AddComponent<NPCUnLockGenius>(), Name = "Treasure dealer", NameZh = "宝物商",
				Intro = "The items keeper shows more chests.\nNext level: {0}\nNow: {1}", IntroZh = "道具商人展示更多宝箱。\n下一级：{0}\n当前：{1}", Cost = new[] { 30, 40, 50 }, Npc = NPCType.Treature },
			new Talent { Tree = 3, Kind = go => go.AddComponent<NPCUnLockGenius>(), Name = "Alchemist", NameZh = "炼金术士",
				Intro = "The alchemist waits in the hall with a potion for you.", IntroZh = "炼金术士在大厅里等你，送你一瓶药水。", Cost = new[] { 40 }, Npc = NPCType.Potion },
			new Talent { Tree = 3, Kind = go => go.AddComponent<NpcGivePropsGenius>(), Name = "Smuggler", NameZh = "走私贩",
				Intro = "Start with a VIP card, and find a bomb in your bag in each new stage.", IntroZh = "开局获得折扣卡，每到新关卡背包里多一颗炸弹。", Cost = new[] { 50 }, Npc = NPCType.Treature },
		};

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject record = new GameObject("RecordMgr");
			record.AddComponent<RecordMgr>();
			GameObject mgrObj = Build.Child(record.transform, "GeniusMgr");
			List<Transform> trees = new List<Transform>();
			for (int i = 0; i < TreeNames.Length; i++)
			{
				GameObject tree = Build.Child(mgrObj.transform, "tree" + (i + 1), 0f, 0f, i < 3);
				tree.AddComponent<GeniusTree>();
				trees.Add(tree.transform);
			}
			List<Genius> made = new List<Genius>();
			List<Genius> sync = new List<Genius>();
			foreach (Talent t in Talents)
			{
				Transform tree = trees[t.Tree];
				Genius g = t.Kind(Build.Child(tree, t.Name.Replace(' ', '_'), 0f, 0f, false));
				g.index = tree.childCount - 1;
				g.genius_name = Build.Lang(t.Name, t.NameZh);
				g.genius_intro = Build.Lang(t.Intro, t.IntroZh);
				g.max_level = t.Levels > 0 ? t.Levels : t.Cost.Length;
				g.levelup_soul_num = new List<int>(t.Cost);
				g.parent_list = new List<Genius>();
				g.child_list = new List<Genius>();
				if (t.Parent >= 0)
				{
					g.parent_list.Add(made[t.Parent]);
					made[t.Parent].child_list.Add(g);
				}
				Values(g, t);
				if (g is NPCUnLockGenius || g is SoulReceiverGenius)
					sync.Add(g);
				made.Add(g);
			}
			GeniusMgr mgr = mgrObj.AddComponent<GeniusMgr>();
			mgr.sync_genius_list = sync;
			return record;
		}

		/// <summary>The numbers each kind of talent reads, per level.</summary>
		static void Values(Genius g, Talent t)
		{
			if (g is SupplyUpGenius)
				((SupplyUpGenius)g).supply_heal_value = 5;
			else if (g is LifeStealGenius)
			{
				((LifeStealGenius)g).recover_prob = new List<int> { 5, 10, 15, 20, 25, 30, 35 };
				((LifeStealGenius)g).recover_hp_percent = 5;
			}
			else if (g is LifeRecoverGenius)
			{
				((LifeRecoverGenius)g).duration_list = new List<int> { 3, 5, 8 };
				((LifeRecoverGenius)g).recover_hp_percent = 5;
			}
			else if (g is ProtectionGenius)
			{
				((ProtectionGenius)g).addHpProb = new List<int> { 20, 35, 50 };
				((ProtectionGenius)g).recover_hp_percent = 10;
			}
			else if (g is LegacyGenius)
			{
				((LegacyGenius)g).recover_mini_soul = new List<int> { 5, 10, 20 };
				((LegacyGenius)g).soul_recover_percent = 10;
			}
			else if (g is SoulReceiverGenius)
				((SoulReceiverGenius)g).add_soul_percent = new List<int> { 10, 20, 30, 40, 50, 60, 70 };
			else if (g is ToolMasterGenius)
				((ToolMasterGenius)g).tool_damage_factor = new List<int> { 10, 20, 30, 40, 50, 60, 70 };
			else if (g is PotionResistGenius)
				((PotionResistGenius)g).resist_percent = 50;
			else if (g is NpcGivePropsGenius)
				((NpcGivePropsGenius)g).type = t.Npc;
			else if (g is NPCUnLockGenius)
			{
				((NPCUnLockGenius)g).type = t.Npc;
				((NPCUnLockGenius)g).layer = GeniusLayer.Layer_1;
			}
		}
	}
}
