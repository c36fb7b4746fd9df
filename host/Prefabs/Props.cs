// PropsMgr's catalogue: a prop of each kind the code has, as items ("Props/<name>") picked up with the pick-up key.
// Active props go into the bag and are used with the use key (a bomb thrown, a boomerang, a hunter's trap set in
// the ground, pendants, orbs, a scarecrow, a summon, a book or blood that changes the hero); PropsMgr picks their
// tier by active_weight_list. Passive ones stay with the hero: the four gems (common, stacked attributes), the
// treasures (each listening for its trigger: a kill, a hit taken, money picked up...) and the elves, which follow
// the hero and act (the cure elf heals a hurt hero, the flame elf throws a burning shot at the monsters). A
// treasure already held is refused with BagMgr's "already had" line. Also the parts props bring along: the trap in
// the ground, the blank effect that stands for the other things a prop casts and the blank look a treasure puts on
// its hero.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class PropPrefabs
	{
		/// <summary>
		/// Every prop and part is registered under this prefix, and Get adds it too, so callers
		/// pass bare names such as "bomb" and never the folder.
		/// </summary>
		const string Folder = "Props/";
		/// <summary>
		/// The blank cast part built by CastThing. The ray pendant, flintstone, heart of revenge,
		/// thrall hammer and titan stomp all take this one prefab, and Catalogue also adds it to
		/// EffectsMgr's list.
		/// </summary>
		const string Cast = Folder + "cast";
		/// <summary>The look a treasure puts on its hero (a shield, a glow): it plays and hurts no one.</summary>
		const string Look = Folder + "look";
		/// <summary>The magic orb's crystal, which shoots at the foes near it for a while (MagicCrystal).</summary>
		public const string Crystal = Folder + "magic_crystal";
		/// <summary>
		/// The trap set in the ground, built by TrapInGround and handed to PrefabsInNetwork in
		/// Catalogue. It is a different key from the hunter_trap_prop item that the hero carries.
		/// </summary>
		const string Trap = Folder + "hunter_trap";
		/// <summary>
		/// A CastThing with BoneArmlet added, fetched by the mysterious bone treasure as its
		/// bone_prefab.
		/// </summary>
		const string Bone = Folder + "bone_armlet";
		/// <summary>
		/// The pendant bullet, thrown bomb and thrown boomerang are flying shots. Register builds
		/// them with Flying.Register and HurtsMonsters, so they hurt monsters and not the hero.
		/// </summary>
		const string PendantBullet = Folder + "pendant_bullet";
		const string ThrownBomb = Folder + "thrown_bomb";
		const string ThrownBoomerang = Folder + "thrown_boomerang";
		/// <summary>
		/// Animator controller name that both elves share. Register gives it an idle loop and an
		/// attack clip, and that clip's event bornExtraDamageObj is what makes an elf act.
		/// </summary>
		const string ElfController = "Elf";

		/// <summary>The active props by tier (PropsMgr's active_level_1..5 lists).</summary>
		static readonly string[][] Tiers =
		{
			new[] { "bomb", "boomerang", "hunter_trap_prop", "mandara", "source_of_life" },
			new[] { "magic_orb", "magic_pendant_a", "scarecrow_doll" },
			new[] { "magic_pendant_b", "summon_skull", "lost_pendent" },
			new[] { "spell_book" },
			new[] { "weird_blood" },
		};
		/// <summary>
		/// The order here is the order of PropsMgr's passive_common_list, just as Elves gives the
		/// order of passive_elf_list.
		/// </summary>
		static readonly string[] Gems = { "sapphire", "amethyst", "ruby", "topaz" };
		static readonly string[] Elves = { "cure_elf", "flame_elf" };

		/// <summary>
		/// Each key is a prop's name and its path after Folder, and each value is a builder handed
		/// to EngineHost.RegisterPrefab, so filling the dictionary builds nothing. A key repeated
		/// within one dictionary makes Add throw when the class is first used.
		/// </summary>
		static readonly Dictionary<string, Func<GameObject>> Builders = new Dictionary<string, Func<GameObject>>
		{
			{ "bomb", () => Active<Bomb>("bomb", Props.ActiveCategory.Bomb, Build.Lang("Bomb", "炸弹"), Build.Lang("Throw it: it bursts where it lands.", "扔出去，落地后爆炸。"),
				b => b.bomb_prefab = EngineHost.Prefab(ThrownBomb), 3) },
			{ "boomerang", () => Active<Boomerang>("boomerang", Props.ActiveCategory.Boomerang, Build.Lang("Boomerang", "回旋镖"), Build.Lang("It flies out and comes back.", "飞出去再飞回来。"),
				b => b.boomerang_prefab = EngineHost.Prefab(ThrownBoomerang)) },
			{ "hunter_trap_prop", () => Active<HunterTrap>("hunter_trap_prop", Props.ActiveCategory.HunterTrap, Build.Lang("Hunter's trap", "猎人陷阱"), Build.Lang("Set it: it holds the first monster that steps on it.", "放下后，困住踩上去的怪物。")) },
			{ "mandara", () => Active<Mandara>("mandara", Props.ActiveCategory.Mandara, Build.Lang("Mandara", "曼陀罗"), Build.Lang("Its scent heals you to full HP.", "香气让你恢复全部生命。")) },
			{ "source_of_life", () => Active<SourceOfLife>("source_of_life", Props.ActiveCategory.Dagger, Build.Lang("Source of life", "生命之源"), Build.Lang("Heals 10% of your HP.", "恢复10%的生命。")) },
			{ "magic_orb", () => Active<MagicOrb>("magic_orb", Props.ActiveCategory.MagicOrb, Build.Lang("Magic orb", "魔法球"), Build.Lang("A crystal shoots at your foes.", "水晶射击敌人。"),
				o => { o.magicCrystal_prefab = EngineHost.Prefab(Crystal); o.damage = 15; }) },
			{ "magic_pendant_a", () => Active<MagicPendantTypeA>("magic_pendant_a", Props.ActiveCategory.MagicPendantTypeA, Build.Lang("Ray pendant", "射线吊坠"), Build.Lang("A ray burns what is before you.", "射线灼烧前方。"),
				p => p.magicPendantTypeA_ray_prefab = EngineHost.Prefab(Cast)) },
			{ "scarecrow_doll", () => Active<ScareCrowDoll>("scarecrow_doll", Props.ActiveCategory.ScareCrowDoll, Build.Lang("Scarecrow doll", "稻草人娃娃"), Build.Lang("A scarecrow draws the monsters' blows.", "稻草人吸引怪物的攻击。"),
				d => d.scareCrow_prefab = EngineHost.Prefab(ScareCrows.Path)) },
			{ "magic_pendant_b", () => Active<MagicPendantTypeB>("magic_pendant_b", Props.ActiveCategory.MagicPendantTypeB, Build.Lang("Bullet pendant", "飞弹吊坠"), Build.Lang("Bullets circle you.", "飞弹环绕着你。"),
				p => p.magicPendantTypeB_bullet_prefab = EngineHost.Prefab(PendantBullet)) },
			{ "summon_skull", () => Active<SummonSkull>("summon_skull", Props.ActiveCategory.SummonSkull, Build.Lang("Summoning skull", "召唤髅骨"), Build.Lang("A skull archer rises to fight for you.", "召唤骷髅弓手为你战斗。"),
				s => s.skull_prefab = SkillPrefabs.Projectile(Summons.SkullBowSummon)) },
			{ "lost_pendent", () => Active<LostPendent>("lost_pendent", Props.ActiveCategory.LostPendent, Build.Lang("Lost pendant", "遗失的吊坠"), Build.Lang("Someone is looking for it.", "有人在找它。"),
				p => { p.monster_prefab = EngineHost.Prefab(Ghosts.PendentGhostPath); p.chest_prefab = EngineHost.Prefab(ChestPrefabs.BornChestPath); }) },
			{ "spell_book", () => Active<SpellBook>("spell_book", Props.ActiveCategory.SpellBook, Build.Lang("Spell book", "魔法书"), Build.Lang("A spell: if it fails, you become an animal.", "施放法术：失败就会变成动物。")) },
			{ "weird_blood", () => Active<WeirdBlood>("weird_blood", Props.ActiveCategory.WeirdBlood, Build.Lang("Weird blood", "异兽之血"), Build.Lang("You may turn into a beast.", "你可能变成野兽。")) },

			{ "sapphire", () => Gem("sapphire", Props.CommonCategory.Sapphire, Build.Lang("Sapphire", "蓝宝石"), Build.Lang("Defence +1.", "防御+1。"), Equipment.EquipAttributeType.DEFENCE, 1) },
			{ "amethyst", () => Gem("amethyst", Props.CommonCategory.Amethyst, Build.Lang("Amethyst", "紫宝石"), Build.Lang("Critical +1.", "暴击+1。"), Equipment.EquipAttributeType.CRITICAL, 1) },
			{ "ruby", () => Gem("ruby", Props.CommonCategory.Ruby, Build.Lang("Ruby", "红宝石"), Build.Lang("Attack +1.", "攻击+1。"), Equipment.EquipAttributeType.ATTACK, 1) },
			{ "topaz", () => Gem("topaz", Props.CommonCategory.Topaz, Build.Lang("Topaz", "黄宝石"), Build.Lang("HP +5.", "生命+5。"), Equipment.EquipAttributeType.HP, 5) },

			{ "cure_elf", () => Elf<CureElf>("cure_elf", Props.ElfCategory.Cure_Elf, Build.Lang("Cure elf", "疗愈小精灵"), Build.Lang("It heals you while you are hurt.", "受伤时为你治疗。"),
				e => { e.cure_value = 10; e.cure_interval = 3f; e.light_obj = e.transform.Find("light").gameObject; }) },
			{ "flame_elf", () => Elf<Flame_Elf>("flame_elf", Props.ElfCategory.Flame_Elf, Build.Lang("Flame elf", "火焰小精灵"), Build.Lang("It burns the monsters near you.", "灼烧你身边的怪物。"),
				e => { e.damage = 5; e.light_obj = e.transform.Find("light").gameObject;
					// The set step adds this after the Flame_Elf component. Extra_DamageObject
					// keeps Flying's fire bullet as the shot the elf throws from its damageObject.
					e.gameObject.AddComponent<Extra_DamageObject>().extra_damageObject = EngineHost.Prefab(Flying.FireBullet); }) },
		};

		/// <summary>The treasures, each with its kind; those TreasureCategory has no kind for stand under DemonFoot,
		/// which the code never asks for by kind (as the source of life stands under Dagger among the active ones).</summary>
		static readonly Dictionary<string, Func<GameObject>> TreasureBuilders = new Dictionary<string, Func<GameObject>>
		{
			{ "armlet_of_life", () => Treasure<ArmletOfLife>("armlet_of_life", Props.TreasureCategory.ArmletOfLife, Build.Lang("Armlet of life", "生命臂铠"), Build.Lang("Once, you rise again when you fall.", "倒下时复活一次。")) },
			{ "bad_watch", () => Treasure<BadWatch>("bad_watch", Props.TreasureCategory.TimePocketWatch, Build.Lang("Bad watch", "时光怀表"), Build.Lang("Now and then time runs slow or fast.", "时间时快时慢。")) },
			{ "brambles_flower", () => Treasure<BramblesFlower>("brambles_flower", Props.TreasureCategory.BramblesFlower, Build.Lang("Brambles flower", "荆棘之花"), Build.Lang("Who hits you may be poisoned.", "攻击你的敌人可能中毒。")) },
			{ "calf_shoes", () => Treasure<CalfShoes>("calf_shoes", Props.TreasureCategory.IronCaliga, Build.Lang("Iron caliga", "铁质蹄甲"), Build.Lang("Traps hurt you no more.", "陷阱不再伤害你。")) },
			{ "demon_hand", () => Treasure<DemonHand>("demon_hand", Props.TreasureCategory.DemonHand, Build.Lang("Demon hand", "魔王之手"), Build.Lang("Your hands hold a demon's power.", "双手握有魔王之力。"),
				t => t.devilPower_prefab = EngineHost.Prefab(Look)) },
			{ "dexterity_shoes", () => Treasure<DexterityShoes>("dexterity_shoes", Props.TreasureCategory.DexterityShoes, Build.Lang("Dexterity shoes", "敏捷之鞋"), Build.Lang("You move 20% faster.", "移动速度+20%。")) },
			{ "eyepatch", () => Treasure<Eyepatch>("eyepatch", Props.TreasureCategory.Eyepatch, Build.Lang("Eyepatch", "独眼眼罩"), Build.Lang("Critical +10.", "暴击+10。")) },
			{ "fighting_horn", () => Treasure<FightingHorn>("fighting_horn", Props.TreasureCategory.FightingHorn, Build.Lang("Fighting horn", "战斗之角"), Build.Lang("A kill makes you faster for a while.", "击杀后加速一段时间。"),
				t => t.move_tail_effect_prefab = EngineHost.Prefab(Look)) },
			{ "flintstone", () => Treasure<Flintstone>("flintstone", Props.TreasureCategory.Flintstone, Build.Lang("Flintstone", "燧石"), Build.Lang("Your blows may set fires.", "攻击可能点燃火焰。"),
				t => t.fire_prefab = EngineHost.Prefab(Cast)) },
			{ "ghost_armour", () => Treasure<GhostArmour>("ghost_armour", Props.TreasureCategory.GhostArmour, Build.Lang("Ghost armour", "幽灵护甲"), Build.Lang("Ghosts guard you.", "幽灵守护着你。"),
				t => t.ghost_prefab_list = new List<GameObject> { EngineHost.Prefab(Ghosts.ServantPath + 1), EngineHost.Prefab(Ghosts.ServantPath + 2), EngineHost.Prefab(Ghosts.ServantPath + 3) }) },
			{ "heart_of_revenge", () => Treasure<HeartOfRevenge>("heart_of_revenge", Props.TreasureCategory.HeartOfRevenge, Build.Lang("Heart of revenge", "复仇者之心"), Build.Lang("A blow taken may strike back.", "受到攻击时可能反击。"),
				t => t.revenge_prefab = EngineHost.Prefab(Cast)) },
			{ "hunter_sight", () => Treasure<HunterSight>("hunter_sight", Props.TreasureCategory.HunterSight, Build.Lang("Hunter's sight", "猎手的视线"), Build.Lang("You see the monsters' weak spots.", "看穿怪物的弱点。")) },
			{ "fire_scroll", () => Treasure<ImbueWeaponWithElementForce>("fire_scroll", Props.TreasureCategory.ForceOfFireElemntScroll, Build.Lang("Fire element scroll", "火焰元素卷轴"), Build.Lang("Your weapon burns.", "武器附上火焰。"),
				t => t.element_type = WeaponImbue.WeaponImbueType.fire) },
			{ "life_protector", () => Treasure<LifeProtector>("life_protector", Props.TreasureCategory.LifeProtector, Build.Lang("Life protector", "生命守护者"), Build.Lang("A killing blow is held off once.", "抵挡一次致命一击。"),
				t => t.protect_effect_prefab = EngineHost.Prefab(Look)) },
			{ "luxury_backpack", () => Treasure<LuxuryBackpack>("luxury_backpack", Props.TreasureCategory.LuxuryBackpack, Build.Lang("Luxury backpack", "豪华的背包"), Build.Lang("Your bag holds more.", "背包更大。")) },
			{ "money_duplicator", () => Treasure<MoneyDuplicator>("money_duplicator", Props.TreasureCategory.DemonFoot, Build.Lang("Money duplicator", "金钱复制器"), Build.Lang("Money picked up may count twice.", "捡到的钱可能翻倍。")) },
			{ "money_is_power", () => Treasure<MoneyIsPower>("money_is_power", Props.TreasureCategory.DemonFoot, Build.Lang("Money is power", "金钱就是力量"), Build.Lang("The more money, the harder you hit.", "钱越多，攻击越强。")) },
			{ "mysterious_bone", () => Treasure<MysteriousBone>("mysterious_bone", Props.TreasureCategory.DemonFoot, Build.Lang("Mysterious bone", "奇异骨"), Build.Lang("Bones circle you and block blows.", "骨头环绕你，挡下攻击。"),
				t => t.bone_prefab = EngineHost.Prefab(Bone)) },
			{ "potion_probe", () => Treasure<PotionProbe>("potion_probe", Props.TreasureCategory.PotionProbe, Build.Lang("Potion probe", "药水探测仪"), Build.Lang("You know the potions you find.", "识别找到的药水。"),
				t => t.potionProbe_effect_prefab = EngineHost.Prefab(Look)) },
			{ "price_of_blood", () => Treasure<PriceOfBlood>("price_of_blood", Props.TreasureCategory.DemonFoot, Build.Lang("Price of blood", "血之代价"), Build.Lang("A blow taken may drop coins.", "受到攻击时可能掉落钱币。")) },
			{ "shield_armlet", () => Treasure<ShieldArmlet>("shield_armlet", Props.TreasureCategory.ShieldArmlet, Build.Lang("Shield armlet", "盾臂"), Build.Lang("A shield holds off blows.", "护盾抵挡攻击。"),
				t => t.shield_armlet_effect_prefab = EngineHost.Prefab(Look)) },
			{ "vip_card", () => Treasure<ShopVIPCard>("vip_card", Props.TreasureCategory.DiscountCard, Build.Lang("VIP card", "折扣卡"), Build.Lang("Shops sell for 80%.", "商店八折。"),
				t => t.disCountTips_prefab = EngineHost.Prefab(Look)) },
			{ "source_of_resistance", () => Treasure<SourceOfResistance>("source_of_resistance", Props.TreasureCategory.SourceOfFlame, Build.Lang("Source of resistance", "抗性之源"), Build.Lang("Burns hurt you half as much.", "灼烧伤害减半。"),
				t => { t.anti_type = Debuff.DebuffType.Burned; t.resist_effect_prefab = EngineHost.Prefab(Look); }) },
			{ "thief_ring", () => Treasure<ThiefRing>("thief_ring", Props.TreasureCategory.ThiefRing, Build.Lang("Thief ring", "窃贼戒指"), Build.Lang("Your blows may steal coins.", "攻击可能偷到钱币。")) },
			{ "thrall_hammer", () => Treasure<ThrallHammer>("thrall_hammer", Props.TreasureCategory.ThrallHammer, Build.Lang("Thrall hammer", "奴役之锤"), Build.Lang("A hammer falls on your foes now and then.", "锤子不时砸向敌人。"),
				t => t.thrall_hammer_prefab = EngineHost.Prefab(Cast)) },
			{ "titan_stomp", () => Treasure<TitanStomp>("titan_stomp", Props.TreasureCategory.DemonFoot, Build.Lang("Titan stomp", "泰坦践踏"), Build.Lang("Landing from a jump shakes the ground.", "跳跃落地震动大地。"),
				t => { t.jump_effect_prefab = EngineHost.Prefab(Cast); t.titanPower_prefab = EngineHost.Prefab(Look); }) },
			{ "vampire_tooth", () => Treasure<VampireTooth>("vampire_tooth", Props.TreasureCategory.VampireTooth, Build.Lang("Vampire tooth", "吸血鬼之牙"), Build.Lang("Each kill heals you.", "每次击杀恢复生命。")) },
			{ "weird_carapax", () => Treasure<WeirdCarapax>("weird_carapax", Props.TreasureCategory.WeirdCarapax, Build.Lang("Weird carapax", "奇怪的外壳"), Build.Lang("Blows hurt you 30% less.", "受到的伤害减少30%。"),
				t => t.effect_prefab = EngineHost.Prefab(Look)) },
		};

		/// <summary>
		/// Registers every builder, the animator states and the parts that props point at. Get and
		/// Catalogue look prefabs up by these paths, so this has to run before either of them.
		/// </summary>
		public static void Register()
		{
			// Attack lasts 0.5, does not loop and returns to idle. At 0.25 it carries the event
			// bornExtraDamageObj with Creature.CreatureType.Player, which is when an elf heals or
			// throws its shot.
			EngineHost.RegisterAnimatorStates(ElfController,
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("attack", 0.5f, false, "idle").Event(0.25f, "bornExtraDamageObj", Creature.CreatureType.Player));
			// Both dictionaries are registered the same way, each key under Folder; for example
			// "vip_card" becomes "Props/vip_card". A key shared by both dictionaries would be
			// registered twice under one path.
			foreach (Dictionary<string, Func<GameObject>> builders in new[] { Builders, TreasureBuilders })
				foreach (KeyValuePair<string, Func<GameObject>> kind in builders)
					EngineHost.RegisterPrefab(Folder + kind.Key, kind.Value);
			// The cast part is registered with CastThing itself as its builder. Bone further down
			// calls CastThing directly, so the bone gets an object of its own and not this
			// registered one.
			EngineHost.RegisterPrefab(Cast, CastThing);
			EngineHost.RegisterPrefab(Look, () =>
			{
				// The look is an Effect_Animator effect with no damage parts and no
				// NetworkIdentity, unlike CastThing, which is why a treasure's look plays without
				// hurting anyone.
				GameObject look = ItemPrefabs.Effect<Effect_Animator>("prop_look");
				// the trail the fighting horn plays
				look.AddComponent<ParticleSystem>();
				return look;
			});
			// The scarecrow and summon catalogues register their own prefabs, which the scarecrow
			// doll and summoning skull builders above fetch by path.
			ScareCrows.Register();
			Summons.Register();
			// The crystal's disappear state loops like idle, and its DestroyObj event comes at
			// 0.5, the clip's full length.
			EngineHost.RegisterAnimatorStates("MagicCrystal",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("disappear", 0.5f, true).Event(0.5f, "DestroyObj"));
			EngineHost.RegisterPrefab(Crystal, () =>
			{
				GameObject go = new GameObject("magic_crystal");
				go.AddComponent<NetworkIdentity>();
				Build.Animator(go, "MagicCrystal");
				// Builds noumenon/damageObject with a DamageInfo. The next line finds noumenon
				// again, so these two lines must stay in this order.
				Build.Child(Build.Child(go.transform, "noumenon").transform, "damageObject").AddComponent<DamageInfo>();
				go.transform.Find("noumenon").gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("magic_crystal");
				// MagicCrystal is added only after its parts exist. Its bullet comes from
				// Missiles, while the magic orb's builder sets the orb's damage of 15 on the orb
				// itself.
				MagicCrystal crystal = go.AddComponent<MagicCrystal>();
				crystal.cast_audio_name = string.Empty;
				crystal.bullet_prefab = EngineHost.Prefab(Missiles.MagicCrystal);
				return go;
			});
			// AddComponent returns the BoneArmlet, so .gameObject hands back the whole cast object
			// with the armlet on it.
			EngineHost.RegisterPrefab(Bone, () => CastThing().AddComponent<BoneArmlet>().gameObject);
			// Pendant bullets, like the bomb and boomerang below, go through HurtsMonsters, which
			// tags their damageObject for monsters.
			Flying.Register<Anim_MagicBullet>(PendantBullet, "FlyingBullet", HurtsMonsters);
			EngineHost.RegisterPrefab(Trap, TrapInGround);
			// a hero's bomb and boomerang hurt monsters
			Flying.Register<Anim_Bomb>(ThrownBomb, "FlyingBomb", HurtsMonsters);
			Flying.Register<Anim_Boomerang>(ThrownBoomerang, "FlyingBoomerang", HurtsMonsters);
		}

		/// <summary>
		/// Takes a bare name and returns the Props component of its registered prefab; for example,
		/// "ruby" looks up "Props/ruby".
		/// </summary>
		public static Props Get(string name)
		{
			return EngineHost.Prefab(Folder + name).GetComponent<Props>();
		}

		/// <summary>PropsMgr under "system" with its lists, and PrefabsInNetwork's trap in the ground.</summary>
		public static void Catalogue(Transform system, PrefabsInNetwork inNet)
		{
			// PropsMgr goes on a new child named PropsMgr under system, so Catalogue is meant to
			// run once for each system.
			PropsMgr props = Build.Child(system, "PropsMgr").AddComponent<PropsMgr>();
			// Each tier becomes a new list of Props in Tiers' order. Tiers[0] fills active_level_1
			// and Tiers[4] fills active_level_5.
			props.active_level_1_list = new List<Props>(Array.ConvertAll(Tiers[0], Get));
			props.active_level_2_list = new List<Props>(Array.ConvertAll(Tiers[1], Get));
			props.active_level_3_list = new List<Props>(Array.ConvertAll(Tiers[2], Get));
			props.active_level_4_list = new List<Props>(Array.ConvertAll(Tiers[3], Get));
			props.active_level_5_list = new List<Props>(Array.ConvertAll(Tiers[4], Get));
			// There is one weight per tier, in tier order, and they add up to 100. Tier 1 (bomb,
			// boomerang...) weighs 50 of 100, and tier 5 (weird blood) weighs only 3.
			props.active_weight_list = new List<int> { 50, 25, 15, 7, 3 };
			props.passive_elf_list = new List<Props>(Array.ConvertAll(Elves, Get));
			props.passive_common_list = new List<Props>(Array.ConvertAll(Gems, Get));
			// Treasures have no name array. The list is filled from TreasureBuilders' keys, so a
			// new treasure needs only its dictionary entry to be both registered and listed.
			props.passive_treasure_list = new List<Props>();
			foreach (string name in TreasureBuilders.Keys)
				props.passive_treasure_list.Add(Get(name));
			// unlocked by records: the last tiers and the money treasures
			props.lock_list = new List<Props> { Get("spell_book"), Get("weird_blood"), Get("money_is_power") };
			// PrefabsInNetwork gets the trap in the ground, not the hunter_trap_prop item.
			inNet.hunter_trap_prefab = EngineHost.Prefab(Trap);
			// the titan stomp's landing takes its blow from EffectsMgr by the cast's name
			system.Find("EffectsMgr").GetComponent<EffectsMgr>().effects_prefab.Add(EngineHost.Prefab(Cast));
		}

		/// <summary>A prop of that name, shown with that name and intro, with its effect's component.</summary>
		static T Make<T>(string name, DictionaryOfGameLanguageAndString shownName, DictionaryOfGameLanguageAndString intro,
			Action<Props> kind, Action<T> set) where T : Component
		{
			// Every prop starts as an item with that name, shown name and intro. It is given empty
			// drop conditions and a price of 30, whatever its kind.
			Props props = ItemPrefabs.Item<Props>(name, false, shownName, intro);
			props.m_dropConditions = new DropConditions();
			props.price = 30;
			// kind runs before the effect component is added, so it can shape the object that set
			// reads later. The elves' set finds the light child that their kind step made.
			kind(props);
			T effect = props.gameObject.AddComponent<T>();
			// set may be null, since Active and Treasure default it to null; then only the
			// component is added.
			if (null != set)
				set(effect);
			return effect;
		}

		static GameObject Active<T>(string name, Props.ActiveCategory category, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, Action<T> set = null, int dropNum = 1) where T : PropActive
		{
			// Marks the prop active with its category. drop_num is 1 unless the caller passes
			// another value, and only the bomb passes 3.
			return Make(name, shownName, intro, p => { p.props_type = Props.PropsType.Active; p.active_category = category; p.drop_num = dropNum; }, set).gameObject;
		}

		static GameObject Treasure<T>(string name, Props.TreasureCategory category, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, Action<T> set = null) where T : PropTreasure
		{
			// Passive returns the same Props, so the treasure category is set on the object just
			// marked passive.
			return Make(name, shownName, intro, p => Passive(p, Props.PassiveType.Treasure).treasure_category = category, set).gameObject;
		}

		static GameObject Gem(string name, Props.CommonCategory category, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, Equipment.EquipAttributeType type, int value)
		{
			// A gem carries one attribute with its type and value; topaz gives HP 5, and the other
			// three give 1.
			return Make<PropsCommon>(name, shownName, intro, p => Passive(p, Props.PassiveType.Common).common_category = category,
				c => c.attr = new Equipment.EquipAttribute { type = type, value = value }).gameObject;
		}

		/// <summary>An elf: it flies beside its hero (its light on once picked up), and its attack clip's
		/// event acts (the cure elf heals, the flame elf's Extra_DamageObject throws its shot from its damageObject).</summary>
		static GameObject Elf<T>(string name, Props.ElfCategory category, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, Action<T> set) where T : NetworkBehaviour
		{
			return Make<T>(name, shownName, intro, p =>
			{
				Passive(p, Props.PassiveType.Elf).elf_category = category;
				// The elf gets the shared Elf controller, whose attack clip drives its action.
				Build.Animator(p.gameObject, ElfController);
				Build.Child(p.transform, "light", 0f, 0f, false);
				// The damage trigger under noumenon (0.6 by 0.4) starts inactive. The flame elf's
				// shot comes from this damageObject, and the line needs the item to already have a
				// noumenon child.
				ItemPrefabs.Trigger(p.transform.Find("noumenon"), "damageObject", new Vector2(0.6f, 0.4f)).AddComponent<DamageInfo>().gameObject.SetActive(false);
			}, set).gameObject;
		}

		static Props Passive(Props props, Props.PassiveType type)
		{
			// Marks the prop passive with its passive kind. Callers set the category that matches
			// that kind on the returned object.
			props.props_type = Props.PropsType.Passive;
			props.passive_type = type;
			return props;
		}

		/// <summary>What a prop casts that has no look of its own here (a ray, a hammer, a fire...): it plays
		/// once, hurting monsters in its box.</summary>
		static GameObject CastThing()
		{
			// The prop_cast effect gets a NetworkIdentity and a DamageInfo on its root, as well as
			// a DamageInfo on its damageObject.
			GameObject go = ItemPrefabs.Effect<Effect_Animator>("prop_cast");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<DamageInfo>();
			// noumenon/damageObject is a 1 by 0.4 trigger. HurtsMonsters looks up that path, so it
			// has to come after this line.
			ItemPrefabs.Trigger(Build.Child(go.transform, "noumenon").transform, "damageObject", new Vector2(1f, 0.4f)).AddComponent<DamageInfo>();
			HurtsMonsters(go);
			return go;
		}

		static void HurtsMonsters(GameObject thrown)
		{
			// Adds a Rigidbody2D to the root, and gives the damageObject the mDamage_collider tag.
			thrown.AddComponent<Rigidbody2D>();
			// Transform.Find returns null for a missing path, so an object without
			// noumenon/damageObject throws here.
			thrown.transform.Find("noumenon/damageObject").tag = "mDamage_collider";
		}

		/// <summary>The trap a hunter's trap sets in the ground: it holds the first monster inside its box.</summary>
		static GameObject TrapInGround()
		{
			GameObject go = new GameObject("hunter_trap");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("hunter_trap");
			// The trap's own trigger box, 0.6 by 0.4, is also the damageBox that
			// HunterTrapInGround checks for the monster it holds.
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(0.6f, 0.4f);
			go.AddComponent<HunterTrapInGround>().damageBox = box;
			return go;
		}
	}
}
