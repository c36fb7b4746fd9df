// PotionMgr's catalogue: one potion for each kind of potion the code has (AttributePotion three times: healing,
// strength and a rotten one), picked up with the pick-up key and drunk with the use key. Until a kind has been
// drunk once, every potion of it shows PotionMgr's "Unknown potion"; its tip (PotionTipsMgr) tells what it did.
// Also the parts potions bring along: the blind cover, the gods of wealth and of poverty, the shield, invincible,
// inspire and burning-feet auras, the magic bullet, and the effects they ask EffectsMgr for by name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class PotionPrefabs
	{
		const string Folder = "Items/potions/";

		/// <summary>The catalogue: each potion's builder by name.</summary>
		static readonly Dictionary<string, Func<GameObject>> Builders = new Dictionary<string, Func<GameObject>>
		{
			{ "healing_potion", () => Make<AttributePotion>("healing_potion", Potion.PotionType.Healing_Potion, 0,
				Build.Lang("Healing potion", "治疗药水"), Build.Lang("Heals 30% of your HP.", "恢复30%的生命。"), set: p => p.powerValue = 30) },
			{ "strength_potion", () => Make<AttributePotion>("strength_potion", Potion.PotionType.Strength_Potion, 0,
				Build.Lang("Strength potion", "力量药水"), Build.Lang("Attack +5.", "攻击+5。"), set: p => p.powerValue = 5) },
			{ "rotten_potion", () => Make<AttributePotion>("rotten_potion", Potion.PotionType.Rotten_Potion, 0,
				Build.Lang("Rotten potion", "腐败药水"), Build.Lang("It was bad: you lose 20% of your HP.", "变质了：失去20%的生命。"), set: p => p.powerValue = -20) },
			{ "natural_potion", () => Make<NaturalPotion>("natural_potion", Potion.PotionType.NATURAL_POTION, 0,
				Build.Lang("Natural potion", "自然药水"), Build.Lang("Clears every ailment.", "清除所有异常状态。")) },
			{ "shield_potion", () => Make<ShieldPotion>("shield_potion", Potion.PotionType.Shield_Potion, 0,
				Build.Lang("Shield potion", "护盾药剂"), Build.Lang("A shield of 20% of your HP.", "获得生命值20%的护盾。"),
				set: p => { p.powerValue = 20; p.get_shield_effect_prefab = Aura(); }) },
			{ "invincible_potion", () => Make<InvinciblePotion>("invincible_potion", Potion.PotionType.Potion_of_Invulnerability, 8,
				Build.Lang("Potion of invulnerability", "不死药剂"), Build.Lang("Nothing hurts you for 8 seconds.", "8秒内不受伤害。"),
				set: p => p.invincible_effect_prefab = Aura()) },
			{ "berserker_potion", () => Make<GoBallisticPotion>("berserker_potion", Potion.PotionType.Berserker_Potion, 10,
				Build.Lang("Berserker potion", "狂暴药水"), Build.Lang("Faster, and 30% more damage.", "更快，伤害提高30%。"),
				set: p => p.inspire_effect_prefab = Aura()) },
			{ "giant_potion", () => Make<GiantPotion>("giant_potion", Potion.PotionType.Giant_Potion, 15,
				Build.Lang("Giant potion", "巨人药剂"), Build.Lang("You grow: faster and stronger, and hit harder.", "身体变大：更快、更强、更耐打。")) },
			{ "ignition_potion", () => Make<IgnitionPotion>("ignition_potion", Potion.PotionType.Ignition_Potion, 10,
				Build.Lang("Ignition potion", "点火药水"), Build.Lang("Your steps leave flames behind.", "脚下留下火焰。"),
				set: p => { p.ignition_effect_prefab = Aura(); p.ignition_foot_audio = string.Empty; }) },
			{ "magic_power_potion", () => Make<MagicPowerPotion>("magic_power_potion", Potion.PotionType.Potion_of_Magic_Power, 6,
				Build.Lang("Potion of magic power", "魔法力量药水"), Build.Lang("Magic bullets fly at your foes.", "魔法飞弹射向敌人。"),
				set: p => { p.magic_bullet_prefab = EngineHost.Prefab(Folder + "magic_bullet"); p.effect_color = new Color(0f, 0f, 1f); }) },
			// the names drinking the wealth and poverty potions look for in the bag
			{ "wealthy_potion", () => Make<WealthyPotion>("wealthy_potion", Potion.PotionType.Weatlthy_Potion, 9,
				Build.Lang("Prosperous gathering potion", "聚财药水"), Build.Lang("The god of wealth throws you coins.", "财神向你撒钱。"),
				set: p => { p.itemName = "Prosperous Gathering Potion"; p.GodOfWealth_prefab = EngineHost.Prefab(Folder + "god_of_wealth"); }) },
			{ "impoverishment_potion", () => Make<ImpoverishmentPotion>("impoverishment_potion", Potion.PotionType.Potion_of_Impoverishment, 9,
				Build.Lang("Potion of impoverishment", "贫乏药水"), Build.Lang("The god of poverty takes your money.", "穷神拿走你的钱。"), "dropMoney_effect",
				p => { p.itemName = "Potion of Impoverishment"; p.GodOfPoor_prefab = EngineHost.Prefab(Folder + "god_of_poverty"); }) },
			{ "hair_dye_potion", () => Make<HairDyePotion>("hair_dye_potion", Potion.PotionType.Hair_dye_Potion, 0,
				Build.Lang("Hair dye", "染发药水"), Build.Lang("Your hair changes colour.", "头发换了颜色。"), "colorExplodeEffect") },
			{ "poison", () => Make<Poison>("poison", Potion.PotionType.Poision, 5,
				Build.Lang("Poison", "毒药"), Build.Lang("You are poisoned.", "你中毒了。")) },
			{ "rum", () => Make<RumPotion>("rum", Potion.PotionType.Rum, 6,
				Build.Lang("Rum", "朗姆酒"), Build.Lang("Everything spins.", "天旋地转。")) },
			{ "blind_potion", () => Make<BlindPotion>("blind_potion", Potion.PotionType.Blind_Potion, 8,
				Build.Lang("Blind potion", "致盲药水"), Build.Lang("You see only what is near you.", "只能看见身边。"),
				set: p => p.blind_cover_prefab = EngineHost.Prefab(Folder + "blind_cover")) },
			{ "cathartics", () => Make<CatharticsPotion>("cathartics", Potion.PotionType.Cathartics, 6,
				Build.Lang("Cathartics", "泻药"), Build.Lang("You cannot run, and must stop now and then.", "无法奔跑，还要时不时停下来。"), "shit_effect") },
			{ "fart_machine", () => Make<FartMachine>("fart_machine", Potion.PotionType.Fart_Machine, 9,
				Build.Lang("Fart machine", "放屁药水"), Build.Lang("You let out clouds that poison those near.", "放出毒气，熏倒身边的人。"), "fart_effect") },
			{ "ice_magic_potion", () => Make<IceMagicPotion>("ice_magic_potion", Potion.PotionType.Potion_of_Ice_Magic, 8,
				Build.Lang("Potion of ice magic", "冰魔法药水"), Build.Lang("You freeze, and your weapon turns icy.", "你被冻住，武器附上冰霜。"),
				set: p => p.debuffType = Debuff.DebuffType.Freezing) },
			{ "ferity_potion", () => Make<FerityPotion>("ferity_potion", Potion.PotionType.Ferity_Potion, 0,
				Build.Lang("Ferity potion", "狂热药水"), Build.Lang("Something wild wakes in you.", "体内的野性苏醒了。"),
				set: p => p.dog_use_dialog = Build.Lang("Woof?", "汪？")) },
		};

		static readonly string[] Good = { "healing_potion", "strength_potion", "natural_potion", "shield_potion", "invincible_potion",
			"berserker_potion", "giant_potion", "ignition_potion", "magic_power_potion", "wealthy_potion" };
		static readonly string[] Bad = { "rotten_potion", "poison", "rum", "blind_potion", "cathartics", "fart_machine",
			"ice_magic_potion", "impoverishment_potion" };

		static readonly string[] Flasks = { "red", "blue", "green", "yellow", "purple", "black", "white", "pink", "orange", "grey",
			"brown", "gold", "silver", "teal", "violet", "cyan", "amber", "crimson", "olive", "navy" };

		public static void Register()
		{
			int flask = 0;
			foreach (KeyValuePair<string, Func<GameObject>> kind in Builders)
			{
				// what a player sees of it in the bag: a flask of its own colour
				Func<GameObject> build = kind.Value;
				string colour = Flasks[flask++];
				EngineHost.RegisterPrefab(Folder + kind.Key, () =>
				{
					GameObject go = build();
					go.GetComponent<Potion>().icon = Build.Sprite(colour + "_flask");
					return go;
				});
			}
			EngineHost.RegisterPrefab(Folder + "blind_cover", () => Body("blind_cover").gameObject.AddComponent<BlindCoverCtrl>().gameObject);
			EngineHost.RegisterPrefab(Folder + "aura", () => Body("aura").gameObject);
			EngineHost.RegisterPrefab(Folder + "god_of_wealth", () => God("god_of_wealth"));
			EngineHost.RegisterPrefab(Folder + "god_of_poverty", () => God("god_of_poverty"));
			EngineHost.RegisterPrefab(Folder + "magic_bullet", MagicBullet);
			EngineHost.RegisterPrefab("Effects/fart_effect", FartCloud);
			EngineHost.RegisterPrefab("Effects/ignition_fire", Flame);
			EngineHost.RegisterPrefab("Effects/colorExplodeEffect", ColorBurst);
		}

		public static Potion Get(string name)
		{
			return EngineHost.Prefab(Folder + name).GetComponent<Potion>();
		}

		/// <summary>PotionMgr's lists: every potion, the good ones and the bad ones; and its texts for a
		/// potion not yet known.</summary>
		public static void Catalogue(PotionMgr potions)
		{
			potions.potion_prefab_list = new List<Potion>();
			foreach (string name in Builders.Keys)
				potions.potion_prefab_list.Add(Get(name));
			potions.positive_prefab_list = new List<Potion>(Array.ConvertAll(Good, Get));
			potions.negative_prefab_list = new List<Potion>(Array.ConvertAll(Bad, Get));
			potions.DefaultItemName = Build.Lang("Unknown potion", "未知药水");
			potions.DefaultItro = Build.Lang("Drink it to find out.", "喝下去才知道。");
			potions.DefaultDialog = Build.Lang("What is this?", "这是什么？");
		}

		/// <summary>The effects potions ask EffectsMgr for by name.</summary>
		public static List<GameObject> Effects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (string name in new[] { "fart_effect", "ignition_fire", "colorExplodeEffect" })
				list.Add(EngineHost.Prefab("Effects/" + name));
			return list;
		}

		/// <summary>A potion of a kind that lasts that many seconds (0: at once), with its own fields set;
		/// its drink tip tells its effect, which is its intro once the kind is known.</summary>
		static GameObject Make<T>(string name, Potion.PotionType type, int duration, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString effect, string effectName = "getSupplyEffect", Action<T> set = null) where T : Potion
		{
			T potion = ItemPrefabs.Item<T>(name, false, shownName, effect);
			potion.type = type;
			potion.duration = duration;
			potion.effectName = effectName;
			potion.drink_audio = string.Empty;
			potion.useDialog = Build.Lang("Gulp!", "咕嘟！");
			potion.drink_tips = effect;
			potion.resist_drink_tips = Build.Lang("It did nothing to you.", "对你没有作用。");
			potion.price = 15;
			if (null != set)
				set(potion);
			return potion.gameObject;
		}

		/// <summary>The glow a potion puts on the drinker (a shield, invincibility, rage, burning feet).</summary>
		static GameObject Aura()
		{
			return EngineHost.Prefab(Folder + "aura");
		}

		/// <summary>An entity with a body picture.</summary>
		static Transform Body(string name)
		{
			GameObject go = new GameObject(name);
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			return go.transform;
		}

		/// <summary>A god that follows the drinker, networked.</summary>
		static GameObject God(string name)
		{
			GameObject go = Body(name).gameObject;
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<GodOfWeathCtrl>();
			return go;
		}

		static GameObject MagicBullet()
		{
			Transform bullet = Body("magic_bullet");
			DamageInfo damage = ItemPrefabs.Trigger(bullet.Find("noumenon"), "damageObject", new Vector2(0.3f, 0.3f)).AddComponent<DamageInfo>();
			damage.tag = "mDamage_collider";
			Anim_MagicBullet anim = bullet.gameObject.AddComponent<Anim_MagicBullet>();
			anim.fly_particleSystem = bullet.gameObject.AddComponent<ParticleSystem>();
			anim.explode_partivleSystem = anim.fly_particleSystem;
			return bullet.gameObject;
		}

		/// <summary>The cloud a fart leaves: it poisons whoever stands in it.</summary>
		static GameObject FartCloud()
		{
			GameObject go = ItemPrefabs.Effect<FartEffect>("fart_effect");
			BoxCollider2D cloud = go.AddComponent<BoxCollider2D>();
			cloud.isTrigger = true;
			cloud.size = new Vector2(1f, 0.5f);
			go.GetComponent<FartEffect>().smell_dialog = Build.Lang("What a smell!", "好臭！");
			return go;
		}

		/// <summary>A flame left by burning feet: it hurts monsters.</summary>
		static GameObject Flame()
		{
			GameObject go = ItemPrefabs.Effect<Effect_Animator>("ignition_fire");
			Transform noumenon = Build.Child(go.transform, "noumenon").transform;
			ItemPrefabs.Trigger(noumenon, "damageObject", new Vector2(0.4f, 0.3f)).AddComponent<DamageInfo>();
			return go;
		}

		static GameObject ColorBurst()
		{
			GameObject go = new GameObject("colorExplodeEffect");
			ColorExplodeEffect burst = go.AddComponent<ColorExplodeEffect>();
			burst.effect_se = string.Empty;
			burst.partical_inner = go.AddComponent<ParticleSystem>();
			burst.partical_smoke = burst.partical_inner;
			burst.partical_light = go.AddComponent<Light>();
			burst.duration = 0.5f;
			return go;
		}
	}
}
