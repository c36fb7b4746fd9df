// The NPCs and what they are made of. An NPC is a Creature with the layout the code looks up (noumenon, the
// body; noumenon/dialogBox, where its speech bubble stands; the body's parts that NpcAppearance dresses: head,
// eyes, hair, face feature, helmet, clothes, hands; shadow), NpcAnim on the "Npc" controller (idle, move,
// talking), Npc with its looping lines, NpcMoveAI (it wanders until a hero comes near), NpcAppearance, its
// NpcFunction kind, and "detection", the trigger that gives a hero near it the focus (NpcCollideDetector, or
// NpcSpecialColliderDetector for the kinds with a first-meeting talk). Also HumanAppearanceDataMgr's data
// (hair colours, haircuts, eyes, skins, NPC clothes and helmets), the gambling machine's thunder (in
// EffectsMgr), the altar's glow, and "UI/NpcChoice", the yes/no panel an NPC asks with
// (select_text_0 and _1, each with its selectBox mark and selectArrow).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class NpcPrefabs
	{
		public const string Controller = "Npc";
		public const string ChoicePath = "UI/NpcChoice";
		public const string AltarEffectPath = "Effects/altar_glow";

		/// <summary>The gambling machine's punishment, from EffectsMgr.</summary>
		public const string ThunderPath = "Effects/thunder";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(Controller,
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("talking", 1f, false, "idle"));
			EngineHost.RegisterPrefab(ChoicePath, Choice);
			EngineHost.RegisterPrefab(ThunderPath, Thunder);
			EngineHost.RegisterPrefab(AltarEffectPath, () => HitEffects.Create("altar_glow"));
		}

		/// <summary>The thunder: a blast whose hit box hurts the hero it strikes (thunderPunish sets its
		/// damage and puts it on the hero).</summary>
		static GameObject Thunder()
		{
			GameObject thunder = MonsterEffects.Blast<Effect_Animator>("thunder");
			thunder.transform.Find(DarkMonsters.HitBox).tag = "eDamage_collider";
			return thunder;
		}

		/// <summary>The parts of "system" that NPCs and scene items use: HumanAppearanceDataMgr, what NPC looks
		/// are drawn from, and the thunder in EffectsMgr.</summary>
		public static void SystemParts(Transform system)
		{
			system.Find("EffectsMgr").GetComponent<EffectsMgr>().effects_prefab.Add(EngineHost.Prefab(ThunderPath));
			HumanAppearanceDataMgr data = Build.Child(system, "HumanAppearanceDataMgr").AddComponent<HumanAppearanceDataMgr>();
			data.hair_color = new List<Color> { new Color(0.1f, 0.1f, 0.1f), new Color(0.6f, 0.4f, 0.2f), Color.yellow };
			data.man_haircuts = Build.Sprites("man_hair_short", "man_hair_long");
			data.man_eyes = Build.Sprites("man_eyes");
			data.man_faceFeature = Build.Sprites("man_beard");
			data.woman_haircuts = Build.Sprites("woman_hair_long", "woman_hair_tail");
			data.woman_eyes = Build.Sprites("woman_eyes");
			data.woman_faceFeature = Build.Sprites("woman_freckles");
			data.man_skin_sprites = new List<SkinColorSprite>();
			data.woman_skin_sprites = new List<SkinColorSprite>();
			foreach (SkinColor skin in new[] { SkinColor.Yellow, SkinColor.White, SkinColor.Brown })
			{
				data.man_skin_sprites.Add(Skin("man", skin));
				data.woman_skin_sprites.Add(Skin("woman", skin));
			}
			data.npc_helmets = new List<NpcHelmet> { new NpcHelmet { helmet = Build.Sprite("npc_hat"), helmet_color = Color.white, hair = Build.Sprite("npc_hat_hair") } };
			data.npc_clothes = new List<NpcCloth>
			{
				new NpcCloth { cloth = Build.Sprite("npc_shirt"), cloth_color = Color.white },
				new NpcCloth { cloth = Build.Sprite("npc_robe"), cloth_color = new Color(0.2f, 0.3f, 0.8f) }
			};
		}

		static SkinColorSprite Skin(string sex, SkinColor skin)
		{
			string name = sex + "_" + skin.ToString().ToLowerInvariant();
			return new SkinColorSprite { color = skin, head = Build.Sprite(name + "_head"), body = Build.Sprite(name + "_body"), hand = Build.Sprite(name + "_hand") };
		}

		/// <summary>An NPC of that kind named name in the stage's "other" layer at (x, y), with its looping
		/// lines (English, Chinese, ...).</summary>
		public static T Npc<T>(GameStage stage, string name, float x, float y, params string[] lines) where T : NpcFunction
		{
			GameObject go = Build.Child(stage.transform.Find("entity/other"), name, x, y);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>();
			Build.Animator(go, Controller);

			GameObject noumenon = Build.Child(go.transform, "noumenon");
			BoxCollider2D bodyBox = noumenon.AddComponent<BoxCollider2D>();
			bodyBox.size = new Vector2(0.4f, 0.8f);
			bodyBox.offset = new Vector2(0f, 0.4f);
			Build.Child(noumenon.transform, "dialogBox", 0f, 1.2f);
			GameObject body = Part(noumenon.transform, "body", 0f);
			GameObject head = Part(body.transform, "head", 0.6f);
			foreach (string part in new[] { "eyes", "hair", "faceFeature", "helmet" })
				Part(head.transform, part, 0f);
			Part(body.transform, "clothes", 0f);
			Build.Child(Part(noumenon.transform, "Lhand", 0.3f).transform, "Lweapon");
			Build.Child(Part(noumenon.transform, "Rhand", 0.3f).transform, "Rweapon");
			Build.Child(noumenon.transform, "Lfoot");
			Build.Child(noumenon.transform, "Rfoot");
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.4f, 0.2f);
			// the walls it meets stop its wandering
			feet.gameObject.AddComponent<MoveCollideDetector>();

			go.AddComponent<NpcAnim>();
			Npc npc = go.AddComponent<Npc>();
			npc.Name = name;
			npc.m_defaultDialog = Build.Langs(lines);
			go.AddComponent<NpcMoveAI>();
			go.AddComponent<NpcAppearance>().isClothesRandom = true;
			T function = go.AddComponent<T>();

			// a hero whose feet come within a step of it
			BoxCollider2D near = Build.Child(go.transform, "detection").AddComponent<BoxCollider2D>();
			near.isTrigger = true;
			near.size = new Vector2(1.6f, 0.8f);
			if (function is SpecialNpcFunction)
				near.gameObject.AddComponent<NpcSpecialColliderDetector>();
			else
				near.gameObject.AddComponent<NpcCollideDetector>();
			return function;
		}

		static GameObject Part(Transform parent, string name, float y)
		{
			GameObject go = Build.Child(parent, name, 0f, y);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("npc_" + name);
			return go;
		}

		/// <summary>The yes/no panel: the two answers side by side, the one chosen marked.</summary>
		static GameObject Choice()
		{
			GameObject panel = new GameObject("NpcChoice");
			panel.AddComponent<RectTransform>();
			for (int i = 0; i < 2; i++)
			{
				Text answer = Build.Text(panel.transform, "select_text_" + i, "", -80f + 160f * i, 0f);
				Build.Highlight(answer.transform, "selectBox", false);
				Build.Image(answer.transform, "selectArrow", "select_arrow", -40f, 0f).gameObject.SetActive(false);
			}
			return panel;
		}
	}
}
