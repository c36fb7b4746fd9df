// The plants and giants ("Monsters/<name>"), each a MonsterKinds kind with its AI and clips, and the animals a
// cursed monster turns into:
// - plant_shooter: rooted, turns to the hero and lobs fruit bombs that follow it (Anim_fruitBomb); plant_spitter
//   spits arcing, poisonous shots up and to the right (Anim_Throwing_Bullet);
// - bramble_attacker: rooted, sends a row of stings out of the ground toward a hero right of it, low in the
//   stage (EvtAttackSting, the "bramble_sting" effect, which hurts);
// - giant: slow, walks up and clubs; granite_giant: a boulder (unactivated) until a hero comes near, then rises
//   (born), strikes, and throws rocks at a far hero (Anim_RockThrowing) that shake whom they land by;
// - path_finder (AI_FindPath): stands by a rock that MyAStarAddCollider marks on the path grid, and walks the path
//   around it to a hero;
// - the dog and the frog (MonsterAnimal, BecomeAnimalCtrl) that PrefabsInNetwork hands MonsterAI.becomeAnimals: at
//   the end of their time they die back into the monster and are gone.
using UnityEngine;
using UnityEngine.Networking;
using static Solvenex.Host.MonsterKinds;

namespace Solvenex.Host
{
	internal static class PlantPrefabs
	{
		public const string Shooter = "Monsters/plant_shooter";
		public const string Spitter = "Monsters/plant_spitter";
		public const string Bramble = "Monsters/bramble_attacker";
		public const string Giant = "Monsters/giant";
		public const string GraniteGiant = "Monsters/granite_giant";
		public const string PathFinder = "Monsters/path_finder";
		public const string Dog = "Monsters/animal_dog";
		public const string Frog = "Monsters/animal_frog";

		public static void Register()
		{
			// both rise out of the ground ("born") where big head plants them
			Controller("PlantShooter", Cast("attack0", 0.9f, 0.5f), S("born", 0.8f));
			Controller("Bramble", S("attack0", 0.8f).Event(0.4f, "EvtAttackSting"), S("born", 0.8f));
			Controller("Giant", Hit("attack0", 1.2f, 0.5f, 0.8f));
			Controller("GraniteGiant", Hit("attack0", 1f, 0.4f, 0.6f), Hit("attack1", 1f, 0.5f, 0.7f), Cast("skill", 1.2f, 0.6f),
				S("unactivated", 1f, true), S("born", 1f));
			Controller("PathFinder", Hit("attack0", 0.8f, 0.3f, 0.5f));
			EngineHost.AnimState[] animal = Transformations.AnimalStates();
			// the monster back, its animal goes
			animal[animal.Length - 1].Event(0.8f, "DestorySelf");
			EngineHost.RegisterAnimatorStates("Animal", animal);

			EngineHost.RegisterPrefab(Shooter, () => Rooted<AI_PlantShooter>("plant_shooter", Flying.FruitBomb));
			EngineHost.RegisterPrefab(Spitter, () => Rooted<AI_PlantShooter>("plant_spitter", Flying.ThrowingBullet));
			EngineHost.RegisterPrefab(Bramble, () =>
			{
				GameObject go = Kind<AI_BrambleAttacker>("bramble_attacker", "Bramble", new Vector2(0.8f, 0.8f), 60, 8, 2, 0, 800);
				go.GetComponent<AI_BrambleAttacker>().bramble_sting_prefab = EngineHost.Prefab("Effects/" + Flying.Sting);
				return go;
			});
			EngineHost.RegisterPrefab(Giant, () => Kind<AI_Giant>("giant", "Giant", new Vector2(1f, 2f), 200, 16, 4, 70, 200, 3));
			EngineHost.RegisterPrefab(GraniteGiant, () =>
			{
				GameObject go = Kind<AI_GraniteGiant>("granite_giant", "GraniteGiant", new Vector2(1.2f, 1.8f), 220, 15, 6, 80, 200, 3);
				Shoots(go, Flying.Rock);
				return go;
			});
			EngineHost.RegisterPrefab(PathFinder, () => Kind<AI_FindPath>("path_finder", "PathFinder", new Vector2(0.6f, 1f), 40, 6, 1, 100, 120));
			EngineHost.RegisterPrefab(Dog, () => Animal("animal_dog"));
			EngineHost.RegisterPrefab(Frog, () => Animal("animal_frog"));

			Place("level_2_stage_LEFT_Right", Shooter, 6f, -1f);
			// its stings march right, at heroes past it
			Place("level_2_stage_UP_Right", Bramble, -4f, -2.5f);
			// its spit flies up and to the right, where the heroes come in from below
			Place("level_2_room_DOWN", Spitter, -3f, -3.5f);
			Place("level_2_room_DOWN", Giant, 2f, 1f);
			Place("level_2_room_UP", GraniteGiant, 1f, -1f);
			StageContents.Add("level_1_stage_LEFT_Right", stage =>
			{
				// off the stage's ways
				Spawn(stage, PathFinder, -5f, -2.5f);
				GameObject rock = Build.Child(stage.other_layer, "rock", -4f, -2.5f);
				rock.AddComponent<SpriteRenderer>().sprite = Build.Sprite("rock");
				rock.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);
				rock.AddComponent<MyAStarAddCollider>();
			});
		}

		/// <summary>A plant that does not walk and casts the flying object given.</summary>
		static GameObject Rooted<T>(string name, string flying) where T : MonsterAI
		{
			GameObject go = Kind<T>(name, "PlantShooter", new Vector2(0.7f, 1.2f), 50, 7, 2, 0, 700);
			go.GetComponent<Monster>().m_isCanKonckBack = false;
			Shoots(go, flying);
			return go;
		}

		/// <summary>A cursed monster's animal shape: it wanders for a while, and the monster comes back.</summary>
		static GameObject Animal(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>();
			Build.Animator(go, "Animal");
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Child(go.transform, "shadow");
			go.AddComponent<MonsterAnimal>();
			BecomeAnimalCtrl ctrl = go.AddComponent<BecomeAnimalCtrl>();
			ctrl.duration = 6f;
			ctrl.shout_intercal = 2f;
			ctrl.animal_move_speed = 1f;
			return go;
		}

		/// <summary>PrefabsInNetwork's animals.</summary>
		public static void Animals(PrefabsInNetwork prefabs)
		{
			prefabs.monster_dog_prefab = EngineHost.Prefab(Dog);
			prefabs.monster_frog_prefab = EngineHost.Prefab(Frog);
		}
	}
}
