/*
 * Plays drop and pick-up scenes and checks them both on the rendered screen text and on the game's
 * own objects. Every test first calls ToStartStage, which starts a played record at the menu,
 * registers the items and any extra setup for the start stage, and then plays the input that
 * enters it. The other helpers read LocalHero and the stage's objects, so they are only used after
 * that call. WalkTo moves the hero by scripted arrow presses. Ground keeps the screen lines that
 * start with "item ", so the items lying on the ground can be counted.
 */
using System;
using System.Collections.Generic;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Drops, pick-up and the bag, played in the start stage: a slime killed for its drops, items
    /// and chests put where the hero stands, picked up with E (Return), used with I, dropped with R, the next
    /// item with O, the status screen with Tab.
    /// </summary>
    public class DropsTests
    {
        /// <summary>A played record's start stage, with items (prefab paths) put in it at (x, y).</summary>
        internal static void ToStartStage(params (string path, float x, float y)[] items)
        {
            // Only the item placements are registered; no extra setup runs.
            ToStartStage(null, items);
        }

        /// <summary>The same, with a part of the test's own put in too.</summary>
        static void ToStartStage(Action<GameStage> part, params (string path, float x, float y)[] items)
        {
            // Order matters: the record is started at the menu first, then the setup part and the
            // item placement are registered for the start stage, and only then is the input played
            // that leaves the menu for the stage.
            StartAtMenu(Played(0));
            if (part != null)
                StageContents.Add(StartStage, part);
            StageContents.Add(StartStage, stage =>
            {
                foreach ((string path, float x, float y) in items)
                {
                    GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
                    // Monster prefabs (paths starting with "Monsters/") go under the stage's
                    // monster layer and every other prefab under its item layer; for example,
                    // ("Monsters/slime", 1.2, 0) puts a slime at (1.2, 0) inside the monster
                    // layer.
                    go.transform.SetParent(path.StartsWith("Monsters/") ? stage.monster_layer : stage.item_layer);
                    // This is set after SetParent, so (x, y) is taken relative to the chosen
                    // layer, not to the world.
                    go.transform.localPosition = new Vector3(x, y, 0f);
                }
            });
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        /// <summary>The hero walks with the arrows until it stands at (x, y).</summary>
        internal static void WalkTo(float x, float y)
        {
            Transform hero = LocalHero.transform;
            // Each round moves along one axis only: along x while it is 0.08 or more off, then
            // along y. The distance is measured again from the hero's position every round, so an
            // overshoot is walked back in the next one. At most 30 rounds are allowed.
            for (int i = 0; i < 30; i++)
            {
                Vector3 d = new Vector3(x, y, 0f) - hero.position;
                if (Mathf.Abs(d.x) < 0.08f && Mathf.Abs(d.y) < 0.08f)
                    return;
                bool alongX = Mathf.Abs(d.x) >= 0.08f;
                float distance = alongX ? d.x : d.y;
                string key = alongX ? (d.x > 0 ? "RightArrow" : "LeftArrow") : (d.y > 0 ? "UpArrow" : "DownArrow");
                // The key is held for 16 frames per unit of distance, at least one frame, and then
                // 3 frames are waited; for example, from (0, 0) to (0.6, 0) RightArrow is held for
                // 9 frames (0.6 × 16 = 9.6, cut to 9).
                int frames = Math.Max(1, (int)(Mathf.Abs(distance) * 16f));
                Player.Play("press " + key + "\nwait " + frames + "\nrelease " + key + "\nwait 3\n");
            }
            // This is reached only when 30 rounds pass without the hero ending within 0.08 on both
            // axes, and it fails the calling test.
            Assert.Fail("the hero does not get to (" + x + ", " + y + ")");
        }

        internal static BagSystem Bag
        {
            // The bag is looked up again on every read, keyed by the local hero's GameObject name.
            get { return GameSystem.bagMgr.GetBagSystem(LocalHero.name); }
        }

        internal static List<string> Ground(string[] screen)
        {
            // Lines beginning with "item " are the ones counted as items lying on the ground; a
            // new List is returned so the tests can filter it with FindAll.
            return new List<string>(Array.FindAll(screen, l => l.StartsWith("item ")));
        }

        [Fact]
        public void AKillDropsSoulsCoinsAPotionFoodAndAKeyAndWalkingOverCoinsAndSoulsTakesThem()
        {
            ToStartStage(("Monsters/slime", 1.2f, 0f));
            ItemDropSys drops = GameSystem.itemDropSys;
            // All four enemy drop chances are set to 100, so the one kill must drop every kind
            // counted below.
            drops.potion_dropSys.soul_drop_prob_forEnemy = 100;
            drops.coin_dropSys.coin_drop_prob_forEnemy = 100;
            drops.supply_dropSys.supply_drop_prob_forEnemy = 100;
            drops.key_DropSys.key_drop_prob_forEnemy = 100;
            Monster slime = GameObject.Find("slime").GetComponent<Monster>();
            // The slime is attacked up to 20 times, 30 frames apart, stopping as soon as it is
            // dead; the assertion after the loop fails if 20 attacks were not enough.
            for (int i = 0; i < 20 && slime.isAlive; i++)
                Player.Play(Attack + "wait 30\n");
            Assert.False(slime.isAlive);
            List<string> ground = Ground(Lines(Screen("wait 60\n")));
            Assert.Equal(2, ground.FindAll(l => l.StartsWith("item Soul at")).Count);
            Assert.Equal(3, ground.FindAll(l => l.StartsWith("item Coin at")).Count);
            Assert.Single(ground, l => l.StartsWith("item Unknown potion at"));
            Assert.Single(ground, l => l.StartsWith("item Gate key at"));
            Assert.Single(ground, l => l.StartsWith("item Apple at") || l.StartsWith("item Banana at") || l.StartsWith("item Chicken leg at"));

            // off what fell under the hero, then onto each coin and soul
            WalkTo(-1.5f, 0.8f);
            // FindObjectsOfType is called once, before any walking; only coins and souls that pass
            // the null test and are not yet marked as picked up are walked to.
            foreach (Item item in UnityEngine.Object.FindObjectsOfType<Item>())
            {
                if ((item is Coin || item is Soul) && null != item && !item.isPickup)
                    WalkTo(item.transform.position.x, item.transform.position.y);
            }
            // each coin flies to the money as it is taken
            string[] screen = Lines(Screen("wait 120\n"));
            // The totals line reads 3 and 2, the three coins and two souls counted on the ground
            // above.
            Assert.Contains("  3  2", screen);
            Assert.Empty(Ground(screen).FindAll(l => l.StartsWith("item Coin") || l.StartsWith("item Soul")));

            // a key is counted on the hero, not kept in the bag
            GateKey key = UnityEngine.Object.FindObjectsOfType<GateKey>()[0];
            // away from the food and the potion that fell beside it
            key.transform.position = LocalHero.transform.position + new Vector3(-1f, 0f, 0f);
            // The key was moved 1 unit to the left of the hero at the same height, so this walk
            // runs along x only.
            WalkTo(key.transform.position.x, key.transform.position.y);
            screen = Lines(Screen("wait 40\n"));
            // Standing on the key shows its tip before anything is pressed.
            Assert.Contains("  Gate key  1P", screen);
            Player.Play(PickUp + "wait 10\n");
            Assert.Equal(1, LocalHero.Networkgate_key_num);
            Assert.Empty(Bag.item_list);
            // its tip goes with it
            Assert.DoesNotContain("  Gate key  1P", Lines(Screen("wait 30\n")));
        }

        [Fact]
        public void AStagesMonsterNowAndThenDropsAPieceOfEquipment()
        {
            ToStartStage();
            // goblins of the stages, one after another, each laid low by a killing blow, until one drops equipment
            for (int i = 0; i < 100 && Array.TrueForAll(UnityEngine.Object.FindObjectsOfType<Equipment>(), e => e.isPickup); i++)
            {
                // Each goblin is made for the current stage at (3, 0) and spawned on the network
                // server, then left 2 frames before it is hit.
                GameObject go = MonsterKinds.Spawn(GameSystem.stageCtrl.cur_stage, GoblinPrefabs.Goblin, 3f, 0f);
                NetworkServer.Spawn(go);
                Monster goblin = go.GetComponent<Monster>();
                Player.Play("wait 2\n");
                // Damage equal to the goblin's current hp is dealt before the blow; the 30-frame
                // wait afterwards lets a drop appear before the loop condition is checked again.
                goblin.DamageCalculate(goblin.propertiesInspector.CurrentHp);
                goblin.HardValueHandle(1, 0.2f, new Vector3(1f, 0f, 0f), 0.8f);
                Player.Play("wait 30\n");
            }
            // This is null when none of the 100 goblins dropped equipment, and the next assertion
            // then fails.
            Equipment drop = Array.Find(UnityEngine.Object.FindObjectsOfType<Equipment>(), e => !e.isPickup);
            Assert.NotNull(drop);
            // Screen("") plays no input; the dropped piece must be listed among the ground items
            // under its own name.
            Assert.Contains("item " + drop.GetItemName() + " at", Screen(""));
        }

        [Fact]
        public void AKillInTheFifthLevelWhichHasNoWeaponToDropDropsNoEquipment()
        {
            ToStartStage();
            // The weapon share and the monster's equipment chance are both set to 100, so the
            // expected null has to come from the level.
            GameSystem.stageCtrl.level = StageLevel.level_5;
            GameSystem.equipMgr.weapon_percent = 100;
            Assert.Null(GameSystem.itemDropSys.equip_dropSys.EnemyKilled(new MonsterValue { equipDrop = 100 }));
        }

        [Fact]
        public void ThePickUpKeyPutsFoodInTheBagWhereItStacksAndEatingHealsAndDroppingPutsItBack()
        {
            // Three items lie at one spot, two apples and a banana, so the three PickUp presses
            // below take all of them without the hero moving.
            ToStartStage(("Items/supplies/Apple", 0.6f, 0f), ("Items/supplies/Apple", 0.6f, 0f), ("Items/supplies/Banana", 0.6f, 0f));
            WalkTo(0.6f, 0f);
            string[] screen = Lines(Screen("wait 40\n"));
            // Whichever of the two kinds lies on top gives the tip, so either line is accepted.
            Assert.Contains(screen, l => l.StartsWith("  Apple  1P") || l.StartsWith("  Banana  1P"));
            Player.Play(PickUp + "wait 10\n" + PickUp + "wait 10\n" + PickUp + "wait 10\n");
            Assert.Empty(Ground(Lines(Screen(""))));
            // Three items make two bag entries, because the two apples share one entry, counted 2
            // in item_stack.
            Assert.Equal(2, Bag.item_list.Count);
            Assert.Equal(2, Bag.item_stack["Apple"]);

            // the apple in hand: eaten, one is left and the hero has 10 more hp
            if (Bag.GetCurrentItem().itemName != "Apple")
                Player.Play("tap O\nwait 10\n");
            Assert.Contains(Lines(Screen("")), l => l.StartsWith("  bag  > Apple x2"));
            // HP is set to 50 first, so the apple's 10 HP shows as exactly 60/100.
            LocalHero.propertiesInspector.CurrentHp = 50;
            screen = Lines(Screen("tap I\nwait 30\n"));
            Assert.Contains("  60/100", screen);
            // Once only one apple is left, the entry is shown without a count.
            Assert.Contains(screen, l => l.StartsWith("  bag  > Apple  "));
            Assert.Equal(1, Bag.item_stack["Apple"]);

            // the last apple dropped lies on the ground again and can be picked up again
            screen = Lines(Screen("tap R\nwait 60\n"));
            // R drops the selected apple. Being the last one, it leaves the bag entry empty, and
            // item_stack loses its key.
            Assert.Single(Ground(screen), l => l.StartsWith("item Apple at"));
            Assert.DoesNotContain(screen, l => l.Contains("> Apple"));
            Assert.False(Bag.item_stack.ContainsKey("Apple"));

            // the status screen's bag page: the banana left, what it does and its keys
            screen = Lines(Screen("tap Tab\nwait 60\ntap O\nwait 10\n"));
            // Tab opens the status screen, and after O the banana's description and its keys are
            // shown.
            Assert.Contains("  Heals 15 HP. Mind the peel.", screen);
            Assert.Contains("  Press  I  to use  R  to drop", screen);
        }

        [Fact]
        public void APotionOfAnUnknownKindShowsItsEffectWhenDrunkAndIsKnownFromThenOn()
        {
            // Both potions are of one kind: the first is drunk, and the one at (2, 0) stays on the
            // ground to show that the kind is known afterwards.
            ToStartStage(("Items/potions/strength_potion", 0.6f, 0f), ("Items/potions/strength_potion", 2f, 0f));
            WalkTo(0.6f, 0f);
            string[] screen = Lines(Screen("wait 40\n"));
            Assert.Contains("  Unknown potion  1P", screen);
            Assert.Contains("  Drink it to find out.", screen);
            screen = Lines(Screen(PickUp + "wait 40\n"));
            // In the bag the unknown potion is shown by a name ending in "_flask", not by its
            // kind.
            Assert.Contains(screen, l => l.StartsWith("  bag  > ") && l.EndsWith("_flask"));
            Assert.Equal(2, Array.FindAll(screen, l => l.Contains("Unknown potion")).Length);

            // The attack is read before drinking, so a gain of exactly 5 can be checked.
            int attack = LocalHero.propertiesInspector.attack;
            screen = Lines(Screen("tap I\nwait 60\n"));
            Assert.Contains("  Attack +5.", screen);
            Assert.Equal(attack + 5, LocalHero.propertiesInspector.attack);
            // Once one has been drunk, the other potion on the ground is listed by its real name.
            Assert.Contains("item Strength potion at (2.0, 0.0)", screen);
            // The only potion in the bag was drunk, so no bag entry is selected any more.
            Assert.DoesNotContain(screen, l => l.StartsWith("  bag  > "));
            // the status screen shows it too
            Assert.Contains(Lines(Screen("tap Tab\nwait 60\n")), l => l.StartsWith("  Attack  " + (attack + 5) + "("));
        }

        [Fact]
        public void HairDyeTellsWhatItDidAndGivesTheHeroItsControlsBack()
        {
            ToStartStage(("Items/potions/hair_dye_potion", 0.6f, 0f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 10\n");
            Assert.Contains("  Your hair changes colour.", Lines(Screen("tap I\nwait 90\n")));
            // WalkTo fails the test if the hero cannot move, so reaching (-1, 0) shows that the
            // controls are back after the dye.
            WalkTo(-1f, 0f);
        }

        [Fact]
        public void AFullBagRefusesTheItemAndTheHeroSaysSo()
        {
            string[] kinds = { "healing_potion", "strength_potion", "rotten_potion", "natural_potion", "shield_potion", "rum", "poison" };
            // Seven potions of different kinds lie at one spot; six are taken and the seventh is
            // left for the full-bag check.
            ToStartStage(Array.ConvertAll(kinds, k => ("Items/potions/" + k, 0.6f, 0f)));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n");
            for (int i = 0; i < 6; i++)
                Player.Play(PickUp + "wait 10\n");
            // Six entries fill the bag here: the seventh PickUp is refused, and that potion stays
            // on the ground.
            Assert.Equal(6, Bag.item_list.Count);
            string[] screen = Lines(Screen(PickUp + "wait 60\n"));
            Assert.Contains("  My bag is full.", screen);
            Assert.Equal(6, Bag.item_list.Count);
            Assert.Single(Ground(screen));

            // the next item: the ring turns one to the left, the item right of the middle comes to it
            string[] ring = Array.Find(screen, l => l.StartsWith("  bag  ")).Split("  ", StringSplitOptions.RemoveEmptyEntries);
            // Splitting the bag line on double spaces and dropping the empty parts gives ["bag",
            // e1, e2, "> e3", e4, ...]. So ring[3] is the selected middle entry and ring[4] the
            // one to its right, and after O the line must read "  e3  > e4".
            Assert.StartsWith("> ", ring[3]);
            screen = Lines(Screen("tap O\nwait 30\n"));
            Assert.Contains(screen, l => l.StartsWith("  bag  ") && l.Contains("  " + ring[3].Substring(2) + "  > " + ring[4]));
        }

        [Fact]
        public void AChestOpensOnceAndThrowsOutItsLoot()
        {
            ToStartStage();
            // The stage's own chest is found by its object name.
            Vector3 place = GameObject.Find("chest").transform.position;
            WalkTo(place.x, place.y);
            Assert.Contains("  Chest  1P", Lines(Screen("wait 10\n")));
            string[] screen = Lines(Screen(PickUp + "wait 120\n"));
            // a piece of food and three coins, nearly always, a potion half the time, now and then equipment
            Assert.InRange(Ground(screen).Count, 2, 6);
            Chest chest = GameObject.Find("chest").GetComponent<Chest>();
            // The opened chest no longer accepts interaction, and a second PickUp leaves the
            // ground count unchanged.
            Assert.False(chest.IsCanInteraction());
            int count = Ground(screen).Count;
            Assert.Equal(count, Ground(Lines(Screen(PickUp + "wait 60\n"))).Count);
        }

        [Fact]
        public void AStagesChestFallsOnlyOnceItsMonstersAreDead()
        {
            // The extra setup adds a NormalSceneBornChest on a new networked object under the
            // stage. It uses the born_chest prefab and one birth point at (-1.5, 0.8), and a slime
            // is placed at (1.2, 0) as well.
            ToStartStage(stage =>
            {
                GameObject go = new GameObject("NormalSceneBornChest");
                go.transform.SetParent(stage.transform);
                go.AddComponent<UnityEngine.Networking.NetworkIdentity>();
                NormalSceneBornChest born = go.AddComponent<NormalSceneBornChest>();
                born.chest_prefab = Resources.Load<GameObject>("Items/born_chest");
                born.born_pos = new List<Transform> { new GameObject("born_pos").transform };
                born.born_pos[0].position = new Vector3(-1.5f, 0.8f, 0f);
            }, ("Monsters/slime", 1.2f, 0f));
            // The chest made from that prefab is found by its name prefix; while the slime lives
            // it lies far off, at x above 100.
            Transform chest = Array.Find(UnityEngine.Object.FindObjectsOfType<Chest>(), c => c.name.StartsWith("born_chest")).transform;
            Assert.True(chest.position.x > 100f);
            Monster slime = GameObject.Find("slime").GetComponent<Monster>();
            for (int i = 0; i < 20 && slime.isAlive; i++)
                Player.Play(Attack + "wait 30\n");
            Assert.False(slime.isAlive);
            Player.Play("wait 150\n");
            // Assert.Equal goes through Vector3.Equals, which compares the fields exactly, unlike
            // Vector3 ==. So after the 150 frames the chest must sit exactly on the birth point.
            Assert.Equal(new Vector3(-1.5f, 0.8f, 0f), chest.position);
        }

        [Fact]
        public void ABarrelBreaksUnderBlowsAndDropsACoin()
        {
            ToStartStage();
            // The chance for entities to drop a coin is set to 100, so breaking the barrel must
            // drop one.
            GameSystem.itemDropSys.coin_dropSys.coin_drop_prob_forEntity = 100;
            Vector3 barrel = GameObject.Find("barrel").transform.position;
            // The hero stands 0.8 to the barrel's right and taps LeftArrow to face it before
            // attacking.
            WalkTo(barrel.x + 0.8f, barrel.y);
            Player.Play("tap LeftArrow\nwait 5\n");
            BreakableEntity entity = GameObject.Find("barrel").GetComponent<BreakableEntity>();
            // The barrel is attacked up to 6 times, stopping once m_blood reaches 0 or below.
            for (int i = 0; i < 6 && entity.m_blood > 0; i++)
                Player.Play(Attack + "wait 30\n");
            Assert.True(entity.m_blood <= 0);
            Assert.Single(Ground(Lines(Screen("wait 60\n"))), l => l.StartsWith("item Coin at"));
        }
    }
}
