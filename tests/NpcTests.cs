/*
 * Each test drives the game by feeding scripted input to Player.Play, then reads the rendered
 * screen as lines, or reads the game's objects directly. A test builds a save record (Played,
 * RoundUp or Dealers), starts from the menu with it and plays into the start stage's hall,
 * sometimes with a stage part registered first. It then puts the hero beside the target and
 * presses the pick-up key (Talk), and checks the dialogue, bag money, hero stats or the saved
 * record. Beside must come before any Talk, since the key only acts on a part within reach.
 */
using System.Collections.Generic;
using UnityEngine;
using Solvenex.Host;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The NPCs, the shop, the gambling machine, the altar and the difficulty choice in the start stage's hall,
    /// played with the pick-up key as a player would; the hero is put beside each part. The side rooms'
    /// parts are put in the start stage for the tests.
    /// </summary>
    public class NpcTests
    {
        /// <summary>From the menu to the start stage (its hall holds the evil mage), on a record; the stage also
        /// holds the side rooms' part given, for this test.</summary>
        static void ToStartStage(Dictionary<string, object> record, System.Action<GameStage> part = null)
        {
            StartAtMenu(record);
            // The part is registered under the start stage's name before the menu input below is
            // played, so it is in place when that stage is entered.
            if (part != null)
                StageContents.Add(StartStageScene.Name, part);
            // The whole path from menu to hall is one input string: single player, save slot 1,
            // then the Sacrifice and Intro steps.
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        /// <summary>A played record with the fourth talent tree open: the weapon and treasure dealers at the
        /// levels given.</summary>
        static Dictionary<string, object> Dealers(int weapon, int treasure)
        {
            Dictionary<string, object> record = Played(0);
            // The casts expect the record's "genius" entry to hold a "tree_list" of dictionaries;
            // a record of another shape throws here rather than yielding a partial record.
            List<object> trees = (List<object>)((Dictionary<string, object>)record["genius"])["tree_list"];
            Dictionary<string, object> dealers = (Dictionary<string, object>)trees[3];
            dealers["isUnLock"] = true;
            // Replaces the tree's talents outright: index 0 is the weapon dealer and index 1 the
            // treasure dealer, both capped at 3. For example, Dealers(2, 1) gives weapon level 2
            // and treasure level 1, which the keepers test expects to show as weapon pedestals 0
            // and 1 and a single keeper chest.
            dealers["genius_list"] = new List<object>
            {
                new Dictionary<string, object> { { "index", 0 }, { "level", weapon }, { "maxLevel", 3 } },
                new Dictionary<string, object> { { "index", 1 }, { "level", treasure }, { "maxLevel", 3 } }
            };
            return record;
        }

        /// <summary>
        /// A played record flagged as having finished a round; the evil-mage tests need it, because
        /// without the flag he is absent (TheEvilMageStaysAwayUntilARoundIsFinished).
        /// </summary>
        static Dictionary<string, object> RoundUp()
        {
            Dictionary<string, object> record = Played(0);
            record["isGameRoundUp"] = true;
            return record;
        }

        /// <summary>The hero stands beside the part of that name, which gets the hero's feet in its reach, and the
        /// camera follows.</summary>
        static void Beside(string name)
        {
            // GameObject.Find returns null when no active object has that name, and the overload
            // below then throws on part.transform.
            Beside(GameObject.Find(name));
        }

        static void Beside(GameObject part)
        {
            // The offset of 0.3 to the right and 0.1 below the part's pivot is what puts the
            // hero's feet inside the part's reach.
            LocalHero.transform.position = part.transform.position + new Vector3(0.3f, -0.1f, 0f);
            // the camera catches up
            Player.Play("wait 60\n");
        }

        static BagSystem Bag
        {
            // Looked up afresh on every read by the local hero's name, so after a restart it gives
            // the bag of the current run.
            get { return GameSystem.bagMgr.GetBagSystem(LocalHero.name); }
        }

        /// <summary>
        /// One press of the pick-up key plus 90 frames, enough for the next dialogue line to show
        /// before the screen is read.
        /// </summary>
        const string Talk = PickUp + "wait 90\n";

        [Fact]
        public void NightmareChosenAtTheEvilMageIsSavedAndHoldsInTheNextRun()
        {
            ToStartStage(RoundUp());
            Beside("npc_evilMage");
            // The first Talk opens his story.
            Assert.Contains("  You beat the Earl once.", Lines(Screen(Talk)));
            // Three more Talks reach the choice. The cursor starts on No, and the question line is
            // no longer shown once the choice is up.
            string[] choice = Lines(Screen(Talk + Talk + Talk));
            Assert.Contains("  Yes  > No", choice);
            Assert.DoesNotContain("  Shall the nightmare begin?", choice);
            // Up moves the cursor to Yes; the following Talk confirms it.
            Assert.Contains("> Yes  No", Lines(Screen(Up)));
            string[] answer = Lines(Screen(Talk));
            Assert.Contains("  Then suffer.", answer);
            Assert.Contains("  Nightmare", answer);
            // Choosing Yes writes 1 to slot 1's saved DifficultyMode. Convert.ToInt32 accepts
            // whatever boxed numeric type the record holds.
            Assert.Equal(1, System.Convert.ToInt32(Saved(1)["DifficultyMode"]));

            // The same menu input is replayed after a restart to prove the choice came from the
            // save and not from the last run.
            RestartAtMenu();
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameDifficultyMode.getSingleton().Mode);
            // Screen("") renders the current frame without adding input.
            Assert.Contains("  Nightmare", Lines(Screen("")));
        }

        [Fact]
        public void RefusingTheEvilMagePlaysNormalAndHeAsksAgainWithoutHisStory()
        {
            Dictionary<string, object> record = RoundUp();
            // Presetting the record's DifficultyMode to 1 starts the run in Nightmare, which the
            // next assert confirms.
            record["DifficultyMode"] = 1;
            ToStartStage(record);
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameDifficultyMode.getSingleton().Mode);
            Beside("npc_evilMage");
            // Five Talks: four walk through the story and the question, and the fifth confirms the
            // default No.
            Assert.Contains("  Coward.", Lines(Screen(Talk + Talk + Talk + Talk + Talk)));
            Assert.Equal(GameDifficultyMode.DifficultyMode.Normal, GameDifficultyMode.getSingleton().Mode);
            Assert.Equal(0, System.Convert.ToInt32(Saved(1)["DifficultyMode"]));
            // After refusing, neither the mode label nor the story line is shown; the Talk after
            // this brings the question straight back.
            Assert.DoesNotContain("  Nightmare", Lines(Screen(Talk)));
            Assert.Contains("  Shall the nightmare begin?", Lines(Screen(Talk)));
        }

        [Fact]
        public void TheEvilMageStaysAwayUntilARoundIsFinished()
        {
            ToStartStage(Played(0));
            // A record without the round-up flag leaves him out of the hall, and the mode stays
            // Normal.
            Assert.Null(GameObject.Find("npc_evilMage"));
            Assert.Equal(GameDifficultyMode.DifficultyMode.Normal, GameDifficultyMode.getSingleton().Mode);
        }

        /// <summary>The evil mage walks straight at the hall's back wall for three seconds: it stops him.</summary>
        [Fact]
        public void AWanderingNpcIsStoppedByTheWall()
        {
            ToStartStage(RoundUp());
            NpcMoveAI mage = GameObject.Find("npc_evilMage").GetComponent<NpcMoveAI>();
            // Build.Set writes the named fields of NpcMoveAI. Zero idle time makes him move at
            // once, for 3 seconds, at an angle of PI/2.
            Build.Set(mage, "notFound_idle_time", 0f);
            Build.Set(mage, "notFound_move_time", 3f);
            Build.Set(mage, "notFound_move_dir", Mathf.PI / 2f);
            // 180 frames cover the three seconds of walking.
            Player.Play("wait 180\n");
            // He must have come up to at least 14 and must not stand more than half a unit beyond
            // the back wall's y.
            Assert.InRange(mage.transform.position.y, 14f, StartStageScene.HallBackY + 0.5f);
        }

        [Fact]
        public void AWareIsRefusedWithoutTheMoneyAndBoughtWithIt()
        {
            ToStartStage(Played(0), Shops.Goods);
            // the armour ShopItemMgr puts out
            Item ware = null;
            // If the goods hold several armours, the last one found is taken.
            foreach (Equipment e in GameObject.Find("goods").GetComponentsInChildren<Equipment>())
                if (e.type == Equipment.EquipType.ARMOR)
                    ware = e;
            ShopItemPedestal pedestal = ware.GetComponentInParent<ShopItemPedestal>();
            Assert.True(ware.isForSale);
            Beside(pedestal.gameObject);
            // With no money, the press is refused with a line and the ware stays on its pedestal.
            Assert.Contains("  I can't afford that.", Lines(Screen(PickUp + "wait 60\n")));
            Assert.False(ware.isPickup);

            // Giving price + 5 makes the expected change exactly 5.
            Bag.RpcSetMoney(pedestal.price + 5);
            Player.Play("wait 200\n" + PickUp + "wait 5\n");
            // The purchase takes exactly the pedestal's price, and the ware moves from for-sale to
            // picked up.
            Assert.Equal(5, Bag.GetMoney());
            Assert.True(ware.isPickup);
            Assert.False(ware.isForSale);
        }

        /// <summary>The machine's odds, for a test: always a prize, and always an armour.</summary>
        static OneArmBandit Bandit()
        {
            OneArmBandit bandit = GameObject.Find("one_arm_bandit").GetComponent<OneArmBandit>();
            // had_award_prob 100 forces a prize; every drop weight is 0 except armour at 1, so the
            // prize can only be an armour.
            bandit.had_award_prob = 100;
            bandit.drop_money_prob = bandit.drop_potion_prob = bandit.drop_weapon_prob = bandit.drop_act_props_prob = 0;
            bandit.drop_item_prob = bandit.drop_cthulhu_prob = bandit.drop_supply_prob = 0;
            bandit.drop_armor_prob = 1;
            bandit.drop_punish_prob = 0;
            return bandit;
        }

        [Fact]
        public void TheGamblingMachineTakesItsRisingPriceAndSpitsThePrize()
        {
            ToStartStage(Played(0), Shops.Bandit);
            OneArmBandit bandit = Bandit();
            Beside("one_arm_bandit");
            Assert.Contains("  I can't afford that.", Lines(Screen(PickUp + "wait 60\n")));

            // With 50 coins, the first pull costs 10 (leaving 40). Afterwards the intro reads 20
            // coins, so each pull raises the price.
            Bag.RpcSetMoney(50);
            int before = Object.FindObjectsOfType<Equipment>().Length;
            Player.Play("wait 200\n" + PickUp + "wait 400\n");
            Assert.Equal(40, Bag.GetMoney());
            // The prize is counted as one more Equipment in the scene.
            Assert.Equal(before + 1, Object.FindObjectsOfType<Equipment>().Length);
            Assert.Equal("20 coins a go.", bandit.GetItemIntro(LocalHero.name));
        }

        [Fact]
        public void TheGamblingMachinesThunderHurtsTheLoserAndItsTipShowsTheRisenPrice()
        {
            ToStartStage(Played(0), Shops.Bandit);
            OneArmBandit bandit = Bandit();
            // Swapping the armour weight for the punish weight makes the thunder the only outcome.
            bandit.drop_armor_prob = 0;
            bandit.drop_punish_prob = 1;
            Beside("one_arm_bandit");
            Bag.RpcSetMoney(50);
            Player.Play("wait 200\n");
            // The tip shows 10 before the pull and 20 right after it; 400 more frames let the
            // thunder land before the hp check.
            Assert.Contains("  10 coins a go.", Lines(Screen("")));
            Assert.Contains("  20 coins a go.", Lines(Screen(PickUp + "wait 10\n")));
            Player.Play("wait 400\n");
            Assert.True(LocalHero.propertiesInspector.CurrentHp < LocalHero.propertiesInspector.maxHp);
        }

        [Fact]
        public void ThePedestalsWeaponIsPickedUpAndHeld()
        {
            ToStartStage(Played(0), stage =>
            {
                // The award pedestal is destroyed and the first entry of the gifts' possible
                // choices is removed, so the pedestals that grow their own wares are what remain.
                Shops.Gifts(stage);
                // the pedestals that grow their wares, not the award pedestal
                Object.DestroyImmediate(stage.transform.Find("entity/other/award_pedestal").gameObject);
                stage.transform.Find("entity/other/gifts").GetComponent<PossibleChoiceObject>().possibleObjs_list.RemoveAt(0);
            });
            // Takes the first weapon not yet picked up; Array.Find returns null if there is none,
            // and Beside then throws.
            Equipment weapon = System.Array.Find(Object.FindObjectsOfType<Equipment>(), e => !e.isPickup && e.type == Equipment.EquipType.WEAPON);
            Beside(weapon.gameObject);
            Assert.Contains("  to pick up  E", Lines(Screen("")));
            Player.Play(PickUp + "wait 30\n");
            Assert.True(weapon.isPickup);
            // Picking it up also equips it as the hero's weapon.
            Assert.Equal(weapon, LocalHero.Weapon);
        }

        [Fact]
        public void TheAltarTradesHpForAttackOnce()
        {
            ToStartStage(Played(0), Shops.Altar);
            int attack = LocalHero.propertiesInspector.attack;
            Beside("altar");
            Player.Play(PickUp + "wait 30\n");
            // One use leaves the hero at 50 hp and adds 2 attack. The second use changes nothing,
            // so the altar works only once.
            Assert.Equal(50, LocalHero.propertiesInspector.CurrentHp);
            Assert.Equal(attack + 2, LocalHero.propertiesInspector.attack);
            Player.Play(PickUp + "wait 30\n");
            Assert.Equal(attack + 2, LocalHero.propertiesInspector.attack);
        }

        [Fact]
        public void TheKeepersShowAsMuchStockAsTheirTalentsAndStayAwayWithout()
        {
            ToStartStage(Dealers(2, 1));
            // Weapon level 2 shows pedestals 0 and 1 but not 2; treasure level 1 shows chest 0
            // only. The sign is hidden while the keeper is there.
            Assert.NotNull(GameObject.Find("weapon_pedestal_1"));
            Assert.Null(GameObject.Find("weapon_pedestal_2"));
            Assert.Equal("short_sword", GameObject.Find("weapon_pedestal_0").GetComponentInChildren<Equipment>().name);
            Assert.NotNull(GameObject.Find("keeper_chest_0"));
            Assert.Null(GameObject.Find("keeper_chest_1"));
            Assert.Null(GameObject.Find("weapon_keeper_sign"));
            Beside("npc_weaponKeeper");
            // the pick-up key takes a pedestal's item first when the keeper has wandered beside one
            string[] talk = Lines(Screen(Talk));
            // At most one retry: if the first press went to a nearby pedestal, the second press
            // reaches the keeper.
            if (System.Array.IndexOf(talk, "  You freed me from the goblins!") < 0)
                talk = Lines(Screen(Talk));
            Assert.Contains("  You freed me from the goblins!", talk);

            // Starting again from the menu with both dealer levels at 0 removes both keepers and
            // brings back the sign.
            ToStartStage(Dealers(0, 0));
            Assert.Null(GameObject.Find("npc_weaponKeeper"));
            Assert.Null(GameObject.Find("npc_itemsKeeper"));
            Assert.NotNull(GameObject.Find("weapon_keeper_sign"));
        }

        [Fact]
        public void TheMysteriousSmithAsksHisRisingPriceAndForgesAWeapon()
        {
            ToStartStage(Played(0), NpcStages.Smith);
            Bag.RpcSetMoney(50);
            Beside("npc_mysteriousSmith");
            // The 200 frames before the first Talk let the hero settle beside the smith.
            Assert.Contains("  I forge what you carry.", Lines(Screen("wait 200\n" + Talk)));
            Assert.Contains("  A new weapon for 30 coins?", Lines(Screen(Talk)));
            // Again the cursor defaults to No; Up then Talk selects Yes.
            Assert.Contains("  Yes  > No", Lines(Screen(Talk)));
            int before = Object.FindObjectsOfType<Equipment>().Length;
            Assert.Contains("  Fresh from the anvil.", Lines(Screen(Up + Talk)));
            Player.Play(Talk);
            // 50 − 30 = 20 coins left and one new Equipment; the next offer doubles the price to
            // 60.
            Assert.Equal(20, Bag.GetMoney());
            Assert.Equal(before + 1, Object.FindObjectsOfType<Equipment>().Length);
            Assert.Contains("  A new weapon for 60 coins?", Lines(Screen(Talk)));
        }

        [Fact]
        public void TheGiftRoomKeepsOneOfItsTwoGifts()
        {
            StartAtMenu(Played(0));
            StageContents.Add(StartStageScene.Name, Shops.Gifts);
            // Exit and PickUp replace the Sacrifice and Intro steps of the other tests; the loop
            // then waits frame by frame until "gifts" exists, with no limit.
            Player.Play(SinglePlayer + StartSlot(1) + Exit + PickUp);
            while (GameObject.Find("gifts") == null)
                Player.Play("wait 1\n");
            // a few frames in, the server's seed picks the award pedestal
            Player.Play("wait 2\n");
            // Two frames in, random_seed is set to 4; with this seed the test expects the award
            // pedestal to be chosen.
            Build.Set(GameObject.Find("gifts").GetComponent<PossibleChoiceObject>(), "random_seed", 4);
            Player.Play("wait 300\n" + Intro);
            bool award = GameObject.Find("award_pedestal") != null;
            bool born = GameObject.Find("weapon_pedestal") != null;
            // The weapon and armour pedestals appear together or not at all, and exactly one of
            // them or the award pedestal is chosen.
            Assert.Equal(born, GameObject.Find("armor_pedestal") != null);
            Assert.NotEqual(award, born);
            // and only its ware: the pedestals that were not chosen grew none
            int wares = 0;
            // Counts items within 2 units of the room part; only the chosen pedestal's ware may be
            // there.
            foreach (Item item in Object.FindObjectsOfType<Item>())
                wares += Vector3.Distance(item.transform.position, Shops.RoomPartPosition) < 2f ? 1 : 0;
            Assert.True(award);
            Assert.Equal(1, wares);
        }
    }
}
