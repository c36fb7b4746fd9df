// The NPC kinds in the stages. The start stage's hall holds the evil mage (there once a record has finished a
// round: yes to his question plays on in Nightmare, no in Normal) and the three keepers the talents look up by
// name: "npc_weaponKeeper" with his three weapon pedestals, "npc_itemsKeeper" with her three chests
// ("Items/chest"; each shows as many as its talent's level, and goes away at level 0, leaving the sign that
// stands for it), and "npc_alchemist" by her crucible. Level 1's lower stage holds, half the time
// (PossibleObject), the passer-by (he asks for an item or coins, or gives for nothing); level 2's side rooms
// the cat merchant (up: a random ware for a rising price) and the mysterious smith (left: a weapon of your
// weapon's tier); level 2's corridor the guard (he heals to half HP and hands out food, once per hero); level
// 3's corridor the mysterious man, who opens the gate before its way up once every hero holds a weapon.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class NpcStages
	{
		public const string GateController = "NpcGate";

		/// <summary>Where the evil mage stands in the hall: the heroes come up at the hall's gate (0, 12).</summary>
		public static readonly Vector3 EvilMagePosition = new Vector3(3f, 13.5f, 0f);

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(GateController,
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened").Event(0.5f, "HasOpened"),
				new EngineHost.AnimState("opened", 1f, true));
			StageContents.Add(StartStageScene.Name, EvilMage);
			StageContents.Add(StartStageScene.Name, Keepers);
			StageContents.Add("level_1_stage_DOWN_Right", Passerby);
			StageContents.Add("level_2_room_UP", CatMerchant);
			StageContents.Add("level_2_room_LEFT", Smith);
			StageContents.Add("level_2_stage_LEFT_Right", Guard);
			StageContents.Add("level_3_stage_LEFT_Right", Mystery);
		}

		static void EvilMage(GameStage stage)
		{
			EvilMageNpcFunction mage = NpcPrefabs.Npc<EvilMageNpcFunction>(stage, "npc_evilMage", EvilMagePosition.x, EvilMagePosition.y);
			mage.m_introDialog = Build.Langs("You beat the Earl once.", "你打败过伯爵一次了。", "Want a crueler castle?", "想要更残酷的城堡吗？");
			mage.m_choiceDiaolog = Build.Lang("Shall the nightmare begin?", "要开始噩梦吗？");
			mage.m_selectionDialog = YesNo();
			mage.m_nightmareDialog = Build.Lang("Then suffer.", "那就受苦吧。");
			mage.m_refuseDialog = Build.Lang("Coward.", "胆小鬼。");
			mage.choiceObj = EngineHost.Prefab(NpcPrefabs.ChoicePath);
		}

		static List<DictionaryOfGameLanguageAndString> YesNo()
		{
			return Build.Langs("Yes", "是", "No", "否");
		}

		/// <summary>The keepers along the hall's back wall, left of its gate, each with a sign standing for him
		/// until his talent is learnt.</summary>
		static void Keepers(GameStage stage)
		{
			Transform other = stage.transform.Find("entity/other");
			WeaponNpcFunction weapons = NpcPrefabs.Npc<WeaponNpcFunction>(stage, "npc_weaponKeeper", -2f, 14.5f,
				"Pick one. They're on the house.", "挑一把吧，不要钱。");
			weapons.m_firstMeetDialog = Build.Langs("You freed me from the goblins!", "你把我从哥布林手里救了出来！",
				"Take a weapon, with my thanks.", "拿把武器吧，聊表谢意。");
			weapons.tips_npc = Sign(other, "weapon_keeper_sign", -2f, 14f);
			weapons.m_pedestal = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				// the weapon stands on its body
				GameObject pedestal = Build.Child(other, "weapon_pedestal_" + i, -3f + i, 13.5f);
				pedestal.AddComponent<NetworkIdentity>();
				Build.Child(pedestal.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite("weapon_pedestal");
				weapons.m_pedestal.Add(pedestal);
			}

			ItemsNpcFunction items = NpcPrefabs.Npc<ItemsNpcFunction>(stage, "npc_itemsKeeper", -6f, 14.5f,
				"One chest each, no peeking.", "每人一个箱子，不许偷看。");
			items.m_firstMeetDialog = Build.Langs("A thief never forgets a favour.", "盗贼从不忘恩。");
			items.tips_npc = Sign(other, "items_keeper_sign", -6f, 14f);
			items.m_chestList = new List<Chest>();
			for (int i = 0; i < 3; i++)
			{
				GameObject chest = ChestPrefabs.Place(other, ChestPrefabs.ChestPath, new Vector3(-7f + i, 13.5f, 0f));
				chest.name = "keeper_chest_" + i;
				items.m_chestList.Add(chest.GetComponent<Chest>());
			}

			AlchemistNpcFunction alchemist = NpcPrefabs.Npc<AlchemistNpcFunction>(stage, "npc_alchemist", -9f, 14.5f,
				"Bubble, bubble...", "咕嘟，咕嘟……");
			alchemist.m_firstMeetDialog = Build.Langs("Fresh from the crucible!", "刚出锅的药水！");
			alchemist.tips_npc = Sign(other, "alchemist_sign", -9f, 14f);
			alchemist.crucible = Build.Child(other, "crucible", -9f, 13.5f);
			alchemist.crucible.AddComponent<SpriteRenderer>().sprite = Build.Sprite("crucible");
		}

		static GameObject Sign(Transform parent, string name, float x, float y)
		{
			GameObject sign = Build.Child(parent, name, x, y);
			sign.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			return sign;
		}

		static void Passerby(GameStage stage)
		{
			PasserbyNpcFunction passer = NpcPrefabs.Npc<PasserbyNpcFunction>(stage, "npc_passerby", 2f, -1f, "Nice day for a walk.", "散步的好天气。");
			passer.m_firstMeetDialog = Build.Langs("Hey, you there!", "喂，那边的！");
			passer.m_choiceDiaolog = Build.Langs("Could you spare me your {0}?", "能把你的{0}给我吗？", "Could you spare {0} coins?", "能给我{0}个金币吗？",
				"Here, take this.", "给，拿着。", "Never mind.", "没事了。");
			passer.m_withoutItemDialog = Build.Langs("You don't have a {0}.", "你没有{0}。", "You don't have {0} coins.", "你没有{0}个金币。",
				"Oh well.", "好吧。", "Oh well.", "好吧。");
			passer.m_giveItemDialog = Build.Langs("Thank you! Take this.", "谢谢！拿着这个。");
			passer.m_AskedItemEndDialog = Build.Lang("Thanks again.", "再次感谢。");
			passer.m_refuseDialog = Build.Lang("How stingy.", "真小气。");
			passer.m_selectionDialog = YesNo();
			passer.choiceObj = EngineHost.Prefab(NpcPrefabs.ChoicePath);
			passer.askedItemList = new List<Item> { EquipmentPrefabs.Get(EquipmentPrefabs.SwordName) };
			passer.gameObject.AddComponent<PossibleObject>();
		}

		static void CatMerchant(GameStage stage)
		{
			Merchant(NpcPrefabs.Npc<CattinessMerchantNpcFunction>(stage, "npc_catMerchant", 2f, 1f, "Meow.", "喵。"),
				new[] { "Meow! A customer!", "喵！有客人！" }, new[] { "Pleasure doing business, meow.", "合作愉快，喵。" },
				Build.Lang("No money, no goods, meow.", "没钱没货，喵。"), Build.Lang("Your loss, meow.", "是你的损失，喵。"),
				Build.Lang("A surprise for {0} coins?", "花{0}金币买个惊喜？"), 20, 40, 80);
		}

		internal static void Smith(GameStage stage)
		{
			Merchant(NpcPrefabs.Npc<MysteriousSmithNpcFunction>(stage, "npc_mysteriousSmith", 2f, 1f, "Clang. Clang.", "叮。当。"),
				new[] { "I forge what you carry.", "我锻造你手中之物。" }, new[] { "Fresh from the anvil.", "刚出炉的。" },
				Build.Lang("Come back with coins.", "带钱再来。"), Build.Lang("As you wish.", "随你。"),
				Build.Lang("A new weapon for {0} coins?", "花{0}金币打一把新武器？"), 30, 60, 90);
		}

		/// <summary>What the two merchants (the cat and the smith) say and ask, under the same field names: the
		/// first meeting, the thanks for a sale, the not-enough-money and refusal lines, the question with its
		/// price ({0}) and its answers, and the prices, one more each sale.</summary>
		static void Merchant(NpcFunction merchant, string[] firstMeet, string[] sold, DictionaryOfGameLanguageAndString notEnoughMoney,
			DictionaryOfGameLanguageAndString refuse, DictionaryOfGameLanguageAndString question, params int[] prices)
		{
			Build.Set(merchant, "m_firstMeetDialog", Build.Langs(firstMeet));
			Build.Set(merchant, "m_buyItemDialog", Build.Langs(sold));
			Build.Set(merchant, "m_notEnoughMoneyDialog", notEnoughMoney);
			Build.Set(merchant, "m_refuseDialog", refuse);
			Build.Set(merchant, "m_choiceDiaolog", question);
			Build.Set(merchant, "m_selectionDialog", YesNo());
			Build.Set(merchant, "choiceObj", EngineHost.Prefab(NpcPrefabs.ChoicePath));
			Build.Set(merchant, "m_itemPriceList", new List<int>(prices));
		}

		static void Guard(GameStage stage)
		{
			GuardNpcFunction guard = NpcPrefabs.Npc<GuardNpcFunction>(stage, "npc_guard", 0f, 1f, "Stay safe.", "注意安全。");
			guard.m_firstMeetDialog = Build.Langs("You're hurt. Let me help.", "你受伤了，我来帮你。", "Take some food too.", "也带点吃的吧。");
		}

		/// <summary>The mysterious man and the gate he opens, before the corridor's way up.</summary>
		static void Mystery(GameStage stage)
		{
			MisteryNpcFunction man = NpcPrefabs.Npc<MisteryNpcFunction>(stage, "npc_mystery", 0f, 2f, "...", "……");
			man.m_firstMeetDialog = Build.Langs("This gate leads to secrets.", "这扇门通向秘密。");
			man.m_withoutWeaponDialog = Build.Langs("Come back armed, all of you.", "都带上武器再来。");
			man.m_choiceDiaolog = Build.Lang("Shall I open it?", "要我打开它吗？");
			man.m_selectionDialog = YesNo();
			man.m_openDoorDialog = Build.Lang("Go on, then.", "那就去吧。");
			man.m_refuseDialog = Build.Lang("Suit yourself.", "随你便。");
			man.choiceObj = EngineHost.Prefab(NpcPrefabs.ChoicePath);
			GameObject gateObj = Build.Child(stage.transform, "mystery_gate", 0f, StagesScene.HalfHeight - 0.5f);
			gateObj.AddComponent<NetworkIdentity>();
			gateObj.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			Build.Animator(gateObj, GateController);
			Gate gate = gateObj.AddComponent<Gate>();
			gate.gateType = Gate.GateType.Closed;
			gate.stageWay = stage.transform.Find("exit_up").GetComponent<StageWay>();
			man.gate = gate;
		}
	}
}
