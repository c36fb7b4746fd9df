// "chapter0_scene1_dukeSecretRoom", the story before a record's first game: the earl walks in and his entrance
// clip's event Talking hands the keys to his dialog (the pick-up key goes on); its end opens his portal, whose
// clip's events darken the view, summon the monster and light the fire; the monster fades in, walks up to
// the earl and strikes him; then the story text (StoryMainMenuAnim) runs, and its clip's event AnimOver tells
// the server, which moves everyone to the tutorial. The earl and the story text are networked.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Chapter0Scene
	{
		public const string Name = "chapter0_scene1_dukeSecretRoom";

		/// <summary>Seconds of the earl's entrance, until his first line.</summary>
		public const float EntranceTime = 2f;

		/// <summary>Seconds the story text stays before it moves everyone on.</summary>
		public const float StoryTime = 6f;

		public static readonly Vector3 EarlPosition = new Vector3(-2f, 0f, 0f);
		public static readonly Vector3 PortalPosition = new Vector3(2f, 0f, 0f);
		public static readonly Vector3 MonsterPosition = new Vector3(4f, 0f, 0f);

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("EvilEarl",
				new EngineHost.AnimState("enter", EntranceTime, false, "idle").Event(EntranceTime, "Talking"),
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("talking", 1f, false, "idle"),
				new EngineHost.AnimState("frightened", 1f, true),
				new EngineHost.AnimState("beAtked", 0.5f, false, "fallen"),
				new EngineHost.AnimState("fallen", 1f, true));
			EngineHost.RegisterAnimatorStates("EarlPortal",
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("summon", 3f, false, "open")
					.Event(0f, "vignetteCamTiny").Event(0.5f, "summonMonster").Event(2f, "vignetteCam").Event(2.5f, "bornFire"),
				new EngineHost.AnimState("open", 1f, true));
			EngineHost.RegisterAnimatorStates("SummonedMonster",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("attack0", 0.6f, false, "idle"));
			EngineHost.RegisterAnimatorStates("StoryText",
				new EngineHost.AnimState("storyAnim", StoryTime, false, "shown").Event(StoryTime, "AnimOver"),
				new EngineHost.AnimState("shown", 1f, true));
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			LoadDataScene.GameCamera().AddComponent<Chapter0_Camera>();

			GameObject storyText = StoryText();
			StoryNPC_Chapter0EvilEarl earlNpc = Earl();
			Chapter0_EvilEarl earl = earlNpc.GetComponent<Chapter0_EvilEarl>();
			earl.storyAnim = storyText;

			GameObject monster = Build.Child(null, "summoned_monster", MonsterPosition.x, MonsterPosition.y);
			Build.Child(monster.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite("demon_body");
			Build.Child(monster.transform, "head", 0f, 1.2f).AddComponent<SpriteRenderer>().sprite = Build.Sprite("demon_head");
			Build.Animator(monster, "SummonedMonster");
			Chapter0_MonsterSummonByEarl summoned = monster.AddComponent<Chapter0_MonsterSummonByEarl>();
			summoned.earl = earl;

			GameObject fire = Build.Child(null, "fire_environment", PortalPosition.x, PortalPosition.y, false);
			fire.AddComponent<SpriteRenderer>().sprite = Build.Sprite("fire");
			GameObject portalObj = Build.Child(null, "portal", PortalPosition.x, PortalPosition.y, false);
			portalObj.AddComponent<SpriteRenderer>().sprite = Build.Sprite("portal");
			Chapter0_Portal portal = portalObj.AddComponent<Chapter0_Portal>();
			portal.monster = summoned;
			portal.fire_enviroment = fire;
			earl.portal = Build.Animator(portalObj, "EarlPortal");
		}

		/// <summary>The earl: a story NPC (a creature with the child layout, a speech bubble's place and a
		/// body) with his lines, entering as the scene starts.</summary>
		static StoryNPC_Chapter0EvilEarl Earl()
		{
			GameObject go = EarlBody(null, "StoryNPC_Chapter0EvilEarl", EarlPosition, "EvilEarl");
			go.AddComponent<NetworkIdentity>();
			StoryNPC_Chapter0EvilEarl npc = go.AddComponent<StoryNPC_Chapter0EvilEarl>();
			npc.m_defaultDialog = Build.Langs(
				"At last, the seal is broken.", "封印终于解开了。",
				"Come forth, servant of the abyss!", "出来吧，深渊的仆从！",
				"With you, this land will kneel before me.", "有了你，这片土地都将向我臣服。");
			npc.castFailDialog = new List<DictionaryOfGameLanguageAndString>();
			go.AddComponent<Chapter0_EvilEarl>();
			return npc;
		}

		/// <summary>The earl's body: the creature's child layout, a speech bubble's place, on that controller.</summary>
		internal static GameObject EarlBody(Transform parent, string name, Vector3 position, string controller)
		{
			GameObject go = Build.Child(parent, name, position.x, position.y);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			noumenon.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
			GameObject damage = Build.Child(noumenon.transform, "damageObject");
			damage.AddComponent<BoxCollider2D>().enabled = false;
			damage.AddComponent<DamageInfo>();
			Build.Child(noumenon.transform, "dialogBox", 0f, 1.4f);
			Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite("earl_body");
			BoxCollider2D shadow = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			shadow.isTrigger = true;
			shadow.size = new Vector2(0.5f, 0.2f);
			Build.Animator(go, controller);
			return go;
		}

		/// <summary>The story text, one per language, hidden until the earl falls; the server spawns it as
		/// it is shown.</summary>
		static GameObject StoryText()
		{
			GameObject go = Build.Child(null, "StoryMainMenuAnim", 0f, 0f, false);
			go.AddComponent<NetworkIdentity>();
			Build.Background(go.transform);
			Build.Text(go.transform, "story_text",
				"The earl's demon burned his castle that night. Now it is yours to take back.", 0f, 0f).gameObject.SetActive(false);
			Build.Text(go.transform, "story_text_ch",
				"那一夜，伯爵召来的恶魔烧毁了他的城堡。现在，轮到你去夺回它。", 0f, 0f).gameObject.SetActive(false);
			Build.Animator(go, "StoryText");
			go.AddComponent<StoryMainMenuAnim>();
			return go;
		}
	}
}
