using System.Collections.Generic;
using UnityEngine;
using Solvenex.Host;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The NPCs, the shop, the gambling machine, the altar and the difficulty choice in the start stage's hall
    /// (issue 20), played with the pick-up key as a player would; the hero is put beside each part. The side rooms'
    /// parts are put in the start stage for the tests.
    /// </summary>
    public class NpcTests
    {
        /// <summary>From the menu to the start stage (its hall holds the evil mage), on a record; the stage also
        /// holds the side rooms' part given, for this test.</summary>
        static void ToStartStage(Dictionary<string, object> record, System.Action<GameStage> part = null)
        {
            StartAtMenu(record);
            if (part != null)
                StageContents.Add(StartStageScene.Name, part);
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        static Dictionary<string, object> RoundUp()
        {
            Dictionary<string, object> record = Played(0);
            record["isGameRoundUp"] = true;
            return record;
        }

        /// <summary>The hero stands beside the part of that name, which gets the hero's feet in its reach.</summary>
        static void Beside(string name)
        {
            Beside(GameObject.Find(name));
        }

        static void Beside(GameObject part)
        {
            LocalHero.transform.position = part.transform.position + new Vector3(0.3f, -0.1f, 0f);
            Player.Play("wait 5\n");
        }

        static BagSystem Bag
        {
            get { return GameSystem.bagMgr.GetBagSystem(LocalHero.name); }
        }

        const string Talk = PickUp + "wait 90\n";

        [Fact]
        public void NightmareChosenAtTheEvilMageIsSavedAndHoldsInTheNextRun()
        {
            ToStartStage(RoundUp());
            Beside("npc_evilMage");
            Assert.Contains("  You beat the Earl once.", Lines(Screen(Talk)));
            string[] choice = Lines(Screen(Talk + Talk + Talk));
            Assert.Contains("  Yes  > No", choice);
            Assert.DoesNotContain("  Shall the nightmare begin?", choice);
            Assert.Contains("> Yes  No", Lines(Screen(Up)));
            string[] answer = Lines(Screen(Talk));
            Assert.Contains("  Then suffer.", answer);
            Assert.Contains("  Nightmare", answer);
            Assert.Equal(1, System.Convert.ToInt32(Saved(1)["DifficultyMode"]));

            RestartAtMenu();
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameDifficultyMode.getSingleton().Mode);
            Assert.Contains("  Nightmare", Lines(Screen("")));
        }

        [Fact]
        public void RefusingTheEvilMagePlaysNormalAndHeAsksAgainWithoutHisStory()
        {
            Dictionary<string, object> record = RoundUp();
            record["DifficultyMode"] = 1;
            ToStartStage(record);
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameDifficultyMode.getSingleton().Mode);
            Beside("npc_evilMage");
            Assert.Contains("  Coward.", Lines(Screen(Talk + Talk + Talk + Talk + Talk)));
            Assert.Equal(GameDifficultyMode.DifficultyMode.Normal, GameDifficultyMode.getSingleton().Mode);
            Assert.Equal(0, System.Convert.ToInt32(Saved(1)["DifficultyMode"]));
            Assert.DoesNotContain("  Nightmare", Lines(Screen(Talk)));
            Assert.Contains("  Shall the nightmare begin?", Lines(Screen(Talk)));
        }

        [Fact]
        public void TheEvilMageStaysAwayUntilARoundIsFinished()
        {
            ToStartStage(Played(0));
            Assert.Null(GameObject.Find("npc_evilMage"));
            Assert.Equal(GameDifficultyMode.DifficultyMode.Normal, GameDifficultyMode.getSingleton().Mode);
        }

        [Fact]
        public void AWareIsRefusedWithoutTheMoneyAndBoughtWithIt()
        {
            ToStartStage(Played(0), Shops.Goods);
            // the armour ShopItemMgr puts out
            Item ware = null;
            foreach (Equipment e in GameObject.Find("goods").GetComponentsInChildren<Equipment>())
                if (e.type == Equipment.EquipType.ARMOR)
                    ware = e;
            ShopItemPedestal pedestal = ware.GetComponentInParent<ShopItemPedestal>();
            Assert.True(ware.isForSale);
            Beside(pedestal.gameObject);
            Assert.Contains("  I can't afford that.", Lines(Screen(PickUp + "wait 60\n")));
            Assert.False(ware.isPickup);

            Bag.RpcSetMoney(pedestal.price + 5);
            Player.Play("wait 200\n" + PickUp + "wait 5\n");
            Assert.Equal(5, Bag.GetMoney());
            Assert.True(ware.isPickup);
            Assert.False(ware.isForSale);
        }

        /// <summary>The machine's odds, for a test: always a prize, and always an armour.</summary>
        static OneArmBandit Bandit()
        {
            OneArmBandit bandit = GameObject.Find("one_arm_bandit").GetComponent<OneArmBandit>();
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

            Bag.RpcSetMoney(50);
            int before = Object.FindObjectsOfType<Equipment>().Length;
            Player.Play("wait 200\n" + PickUp + "wait 400\n");
            Assert.Equal(40, Bag.GetMoney());
            Assert.Equal(before + 1, Object.FindObjectsOfType<Equipment>().Length);
            Assert.Equal("20 coins a go.", bandit.GetItemIntro(LocalHero.name));
        }

        [Fact]
        public void TheAltarTradesHpForAttackOnce()
        {
            ToStartStage(Played(0), Shops.Altar);
            int attack = LocalHero.propertiesInspector.attack;
            Beside("altar");
            Player.Play(PickUp + "wait 30\n");
            Assert.Equal(50, LocalHero.propertiesInspector.CurrentHp);
            Assert.Equal(attack + 2, LocalHero.propertiesInspector.attack);
            Player.Play(PickUp + "wait 30\n");
            Assert.Equal(attack + 2, LocalHero.propertiesInspector.attack);
        }
    }
}
