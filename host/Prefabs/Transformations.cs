// The characters a hero turns into (PrefabsInNetwork's character prefabs, which MyNetworkManager adds as a player
// of the hero's controller id plus the PlayerType): the dog and the frog (CharacterAnimal with BecomeAnimalCtrl:
// they walk where the hero is pushed, shout now and then, and die back into the hero when their time is up),
// the cocoon (CharacterCocoon: turning left and right eleven times breaks it) and the werewolf
// (CharacterWereWolf: it runs, combos, dashes and howls for the hero until its time is up). Each hides the hero
// and follows it; each animator table holds the states, parameters and events its code reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Transformations
	{
		public const string DogPath = "Characters/CharaDog";
		public const string FrogPath = "Characters/CharaFrog";
		public const string CocoonPath = "Characters/CharaCocoon";
		public const string WerewolfPath = "Characters/CharaWerewolf";
		const string HitBox = "noumenon/damageObject";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("CharaAnimal", AnimalStates());
			EngineHost.RegisterAnimatorStates("CharaCocoon",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("turn_left", 0.4f, false, "idle").When("to_right", true, "turn_right"),
				new EngineHost.AnimState("turn_right", 0.4f, false, "idle").When("to_left", true, "turn_left"),
				new EngineHost.AnimState("break", 0.6f, true));
			EngineHost.RegisterAnimatorStates("CharaWerewolf",
				new EngineHost.AnimState("idle", 1f, true).When("to_move", true, "move"),
				new EngineHost.AnimState("move", 0.6f, true).When("to_move", false, "idle"),
				new EngineHost.AnimState("run", 0.5f, true).When("to_move", false, "idle"),
				new EngineHost.AnimState("jump", 0.6f, true),
				new EngineHost.AnimState("jump_attack", 0.3f, false, "jump_attack_end").Enable(HitBox, 0.05f, 0.25f),
				new EngineHost.AnimState("jump_attack_end", 0.2f, false, "idle"),
				new EngineHost.AnimState("dashAttack", 0.5f, false, "idle").Event(0f, "DashFront", "4_0.3")
					.Enable(HitBox, 0.1f, 0.35f).When("to_sp", true, "specialAction"),
				Bite("attackA", "a_aa", "attackAA"),
				Bite("attackAA", "aa_aaa", "attackAAA"),
				Bite("attackAAA", "aaa_aaaa", "attackAAAA"),
				Bite("attackAAAA", null, null),
				// the howl: its bites heal the hero
				new EngineHost.AnimState("specialAction", 0.8f, false, "idle").Enable(HitBox, 0.2f, 0.6f),
				new EngineHost.AnimState("beAttackedA", 0.3f, false, "idle"),
				new EngineHost.AnimState("beAttackedB", 0.3f, false, "idle"),
				new EngineHost.AnimState("fellDown", 0.8f, true),
				new EngineHost.AnimState("revive", 0.5f, false, "idle"),
				new EngineHost.AnimState("die", 1f, true));
			EngineHost.RegisterPrefab(DogPath, () => Animal("chara_dog", PlayerType.CharaDog, Build.Lang("Woof!", "汪！")));
			EngineHost.RegisterPrefab(FrogPath, () => Animal("chara_frog", PlayerType.CharaFrog, Build.Lang("Ribbit!", "呱！")));
			EngineHost.RegisterPrefab(CocoonPath, Cocoon);
			EngineHost.RegisterPrefab(WerewolfPath, Werewolf);
			EngineHost.RegisterPrefab("Effects/cocoon_tips", () =>
			{
				GameObject tips = new GameObject("cocoon_tips");
				tips.AddComponent<SpriteRenderer>().sprite = Build.Sprite("cocoon_tips");
				return tips;
			});
		}

		/// <summary>The states BecomeAnimalCtrl plays on an animal, a hero's or a monster's; the last, die, turns it back
		/// into the creature at its end (recoverCreature).</summary>
		internal static EngineHost.AnimState[] AnimalStates()
		{
			return new[]
			{
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.6f, true),
				new EngineHost.AnimState("shout", 0.6f, false, "idle"),
				new EngineHost.AnimState("beAttacked", 0.3f, false, "idle"),
				new EngineHost.AnimState("beKnockedDown", 0.8f, true),
				new EngineHost.AnimState("die", 0.8f).Event(0.8f, "recoverCreature")
			};
		}

		/// <summary>A combo bite with its hit window, the next bite while its flag is set, or the howl.</summary>
		static EngineHost.AnimState Bite(string name, string flag, string next)
		{
			EngineHost.AnimState state = new EngineHost.AnimState("attack." + name, 0.4f, false, "idle").Enable(HitBox, 0.1f, 0.25f);
			if (flag != null)
				state.When(flag, true, "attack." + next);
			return state.When("to_sp", true, "specialAction");
		}

		/// <summary>PrefabsInNetwork's character prefabs.</summary>
		public static void Fill(PrefabsInNetwork prefabs)
		{
			prefabs.character_dog_prefab = EngineHost.Prefab(DogPath);
			prefabs.character_frog_prefab = EngineHost.Prefab(FrogPath);
			prefabs.character_cocoon_prefab = EngineHost.Prefab(CocoonPath);
			prefabs.character_werewolf_prefab = EngineHost.Prefab(WerewolfPath);
		}

		static GameObject Animal(string name, PlayerType type, DictionaryOfGameLanguageAndString pickUp)
		{
			GameObject go = Character(name, "CharaAnimal", new Vector2(0.5f, 0.4f));
			BecomeAnimalCtrl ctrl = go.AddComponent<BecomeAnimalCtrl>();
			// half of it for the hero who is the local player
			ctrl.duration = 20f;
			ctrl.shout_intercal = 3f;
			ctrl.animal_move_speed = 1f;
			CharacterAnimal animal = go.AddComponent<CharacterAnimal>();
			animal.playerType = type;
			animal.pickUpDialog = pickUp;
			return go;
		}

		static GameObject Cocoon()
		{
			GameObject go = Character("chara_cocoon", "CharaCocoon", new Vector2(0.5f, 0.9f));
			go.AddComponent<CharacterCocoon>().tips_prefab = EngineHost.Prefab("Effects/cocoon_tips");
			return go;
		}

		static GameObject Werewolf()
		{
			GameObject go = Character("chara_werewolf", "CharaWerewolf", new Vector2(0.6f, 1f));
			// the body its bites are looked up by (a bite's effect shows by it)
			go.AddComponent<Rigidbody2D>();
			GameObject damage = Build.Child(go.transform.Find("noumenon"), "damageObject", 0.3f, 0.5f);
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.8f, 0.5f);
			hit.enabled = false;
			damage.AddComponent<DamageInfo>();
			damage.tag = "mDamage_collider";
			CharacterWereWolf wolf = go.AddComponent<CharacterWereWolf>();
			wolf.duration = 30f;
			wolf.wolf_damage = 10f;
			wolf.wolf_move_speed = 1.5f;
			wolf.pickUpDialog = Build.Lang("Paws can't hold that.", "爪子拿不起这个。");
			return go;
		}

		/// <summary>A character of that name on the controller of that name: a player object (the hero's
		/// client has authority), its body and its shadow.</summary>
		static GameObject Character(string name, string controller, Vector2 body)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
			Build.Animator(go, controller);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			BoxCollider2D bodyBox = noumenon.AddComponent<BoxCollider2D>();
			bodyBox.size = body;
			bodyBox.offset = new Vector2(0f, body.y / 2f);
			Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(body.x, 0.2f);
			return go;
		}
	}
}
