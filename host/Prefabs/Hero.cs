// The Hero prefab (MyNetworkManager.playerPrefab) and the "Hero" animator controller's states. The root holds
// the body (Rigidbody2D), the Animator on an override controller (HeroAnim asks for one), HeroAnim, Hero,
// Extra_DamageObject and NetworkTransform; the children are the layout the code looks up: noumenon (the body
// collider, raised by the fake height) with damageObject, dialogBox, body (with head, hair and face feature), the
// hands with their weapon slots, the feet and revive_effect; and shadow, the trigger that gates and items meet.
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class HeroPrefab
	{
		public const string Path = "Characters/Hero";
		public const string Controller = "Hero";
		/// <summary>The normalized time at which a blow hands on to what a press queued (HeroAnim plays the
		/// next blow itself from 0.7 on).</summary>
		const float BlowExit = 0.75f;

		/// <summary>The clips of the base controller: a state each.</summary>
		static readonly string[] Clips =
		{
			"idle", "move", "run", "jump", "jump_attack", "jump_attack_end", "dashAttack",
			"attackA", "attackAA", "attackAAA", "attackAAAA", "skill", "specialAction", "specialAction2",
			"beAttackedA", "beAttackedB", "fellDown", "die", "revive", "pray", "drinkPotion", "itemActivate", "trapped"
		};

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(Controller, States(null));
			EngineHost.RegisterPrefab(Path, Create);
		}

		/// <summary>The Hero controller's states, in the order of Clips; a weapon's own table (its override
		/// controller's name) is these with what its clips add: adjust gets each state with its clip's name.</summary>
		internal static EngineHost.AnimState[] States(System.Action<string, EngineHost.AnimState> adjust)
		{
			EngineHost.AnimState[] states =
			{
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.6f, true),
				new EngineHost.AnimState("run", 0.5f, true),
				new EngineHost.AnimState("jump", 0.5f, true).When("jump_idle", true, "idle").When("jump_move", true, "move"),
				new EngineHost.AnimState("jump_attack", 0.3f, false, "jump_attack_end"),
				new EngineHost.AnimState("jump_attack_end", 0.2f, false, "idle"),
				new EngineHost.AnimState("dashAttack", 0.4f, false, "idle").When("to_sp", true, "specialAction", BlowExit),
				Attack("attackA", "a_aa", "attackAA"),
				Attack("attackAA", "aa_aaa", "attackAAA"),
				Attack("attackAAA", "aaa_aaaa", "attackAAAA"),
				Attack("attackAAAA", null, null),
				new EngineHost.AnimState("skill.skill", 0.6f, false, "idle"),
				new EngineHost.AnimState("specialAction", 0.5f, true).When("sp_over", true, "idle"),
				new EngineHost.AnimState("specialAction2", 0.5f, true).When("sp_over", true, "idle"),
				new EngineHost.AnimState("beAttackedA", 0.3f, false, "idle"),
				new EngineHost.AnimState("beAttackedB", 0.3f, false, "idle"),
				new EngineHost.AnimState("fellDown", 0.8f, true).When("IsDead", 1, "idle").When("IsDead", 2, "die"),
				new EngineHost.AnimState("die", 1f, true),
				new EngineHost.AnimState("revive", 0.5f, false, "idle"),
				new EngineHost.AnimState("pray", 1f, true),
				new EngineHost.AnimState("drinkPotion", 0.5f, false, "idle"),
				new EngineHost.AnimState("itemActivate", 0.5f, false, "idle"),
				new EngineHost.AnimState("trapped", 1f, true)
			};
			for (int i = 0; adjust != null && i < states.Length; i++)
				adjust(Clips[i], states[i]);
			return states;
		}

		/// <summary>A combo step: at its exit, the next step if its flag is set, the special move, or the skill.</summary>
		static EngineHost.AnimState Attack(string name, string flag, string next)
		{
			// the blow's hit window
			EngineHost.AnimState state = new EngineHost.AnimState("attack." + name, 0.4f, false, "idle").Enable("noumenon/damageObject", 0.1f, 0.25f);
			if (flag != null)
				state.When(flag, true, "attack." + next, BlowExit);
			return state.When("to_sp", true, "specialAction", BlowExit).When("attack_2_skill", true, "skill.skill", BlowExit);
		}

		/// <summary>An override of the Hero controller for a weapon category: the named states get clips of
		/// their own (prefix_state), every other clip is overridden by itself, which HeroAnim reads as "this
		/// category has no such move".</summary>
		internal static AnimatorOverrideController Override(string prefix, params string[] states)
		{
			AnimatorOverrideController controller = new AnimatorOverrideController();
			controller.name = prefix;
			controller.runtimeAnimatorController = EngineHost.AnimatorController(Controller);
			AnimationClipPair[] pairs = controller.clips;
			foreach (AnimationClipPair pair in pairs)
			{
				pair.overrideClip = new AnimationClip();
				pair.overrideClip.name = System.Array.IndexOf(states, pair.originalClip.name) >= 0 ? prefix + "_" + pair.originalClip.name : pair.originalClip.name;
			}
			controller.clips = pairs;
			return controller;
		}

		static GameObject Create()
		{
			GameObject hero = new GameObject("Hero");
			hero.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
			hero.AddComponent<Rigidbody2D>();
			// bare hands: one blow
			hero.AddComponent<Animator>().runtimeAnimatorController = Override("fist", "attackA");

			GameObject noumenon = Build.Child(hero.transform, "noumenon");
			noumenon.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.8f);
			// the body the monsters' hit boxes meet
			noumenon.AddComponent<BodyCollideDetector>().special_beAtkEffect = string.Empty;
			GameObject damage = Build.Child(noumenon.transform, "damageObject", 0.4f, 0.4f);
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.6f, 0.4f);
			hit.enabled = false;
			damage.AddComponent<DamageInfo>();
			damage.tag = "mDamage_collider";
			Build.Child(noumenon.transform, "dialogBox", 0f, 1.2f);
			GameObject body = Build.Child(noumenon.transform, "body");
			body.AddComponent<SpriteRenderer>().sprite = Build.Sprite("hero_body");
			GameObject head = Build.Child(body.transform, "head", 0f, 0.6f);
			head.AddComponent<SpriteRenderer>().sprite = Build.Sprite("hero_head");
			// the looks' parts, which an armour dresses
			foreach (string part in new[] { "head/hair", "head/faceFeature", "head/helmet", "clothes", "shoulderArmor" })
				Build.At(body.transform, part).AddComponent<SpriteRenderer>();
			foreach (string hand in new[] { "Lhand", "Rhand" })
			{
				GameObject handObj = Build.Child(noumenon.transform, hand, hand == "Lhand" ? -0.2f : 0.2f, 0.3f);
				handObj.AddComponent<SpriteRenderer>().sprite = Build.Sprite("hero_hand");
				Build.Child(handObj.transform, hand.Substring(0, 1) + "weapon");
			}
			Build.Child(noumenon.transform, "Lfoot", -0.1f, 0f).AddComponent<SpriteRenderer>();
			Build.Child(noumenon.transform, "Rfoot", 0.1f, 0f).AddComponent<SpriteRenderer>();
			Build.Child(noumenon.transform, "revive_effect", 0f, 0f, false);
			// the 1P/2P mark above the head
			HeadTips tips = Build.Child(noumenon.transform, "head_tips").AddComponent<HeadTips>();
			tips.gameObject.AddComponent<SpriteRenderer>();
			tips.sprite_1p = Build.Sprite("tips_1p");
			tips.sprite_2p = Build.Sprite("tips_2p");

			GameObject shadow = Build.Child(hero.transform, "shadow");
			BoxCollider2D feet = shadow.AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.4f, 0.2f);
			shadow.tag = "hero_shadow";
			shadow.AddComponent<MoveCollideDetector>();

			// the looks (skin, hair, the weapon in hand) from HumanAppearanceDataMgr
			hero.AddComponent<HumanAppearance>();
			hero.AddComponent<HeroAnim>();
			Hero h = hero.AddComponent<Hero>();
			h.hp = 100;
			h.attack = 10;
			h.defence = 1;
			h.critical = 5;
			h.init_weapon_name = EquipmentPrefabs.SwordName;
			h.init_armor_name = EquipmentPrefabs.ClothName;
			h.notEnoughMoneyDialog = Build.Lang("I can't afford that.", "我的钱不够。");
			hero.AddComponent<Extra_DamageObject>();
			hero.AddComponent<NetworkTransform>();
			return hero;
		}
	}
}
