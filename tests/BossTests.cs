using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Xunit.Abstractions;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The bosses, the final room and a new round, played as a player would: the hall's way out is
    /// pointed at a boss room (the stage rule reaches it only after four stages), the boss fought to its death.
    /// </summary>
    public class BossTests
    {
        readonly ITestOutputHelper output;

        public BossTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        /// <summary>From the menu, a played record in slot 1, through the start stage up to the hall, and out of
        /// its way to the boss room.</summary>
        static void ToBossRoom(string scene, GameDifficultyMode.DifficultyMode mode = GameDifficultyMode.DifficultyMode.Normal)
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n");
            // the difficulty as the evil mage's choice sets it
            if (mode != GameDifficultyMode.DifficultyMode.Normal)
                LocalHero.ChangeDifficultyModeInGame(mode);
            GameSystem.stageCtrl.cur_stage.exit_ways[0].to_scene_name = scene;
            Player.Play("press RightArrow\nwait 150\nrelease RightArrow\nwait 30\n");
        }

        [Fact]
        public void TheDevilSpiderFightsDiesAndTheGateOpens()
        {
            ToBossRoom("boss_devil_spider");
            output.WriteLine(Screen("wait 1\n"));
            string screen = Screen("wait 300\n");
            output.WriteLine(screen);
            Assert.Contains("  boss hp [##########]", Lines(screen));
            Monster spider = GameObject.Find("devil_spider").GetComponent<Monster>();
            StrikeDown(spider);
            screen = Screen("wait 240\n");
            output.WriteLine(screen);
            Assert.Contains("monster devil_spider hp 0/600 dead at", screen);
            Assert.DoesNotContain("boss hp", screen);
            Assert.NotNull(GameObject.Find("gold_chest(Clone)"));
            Gate gate = GameObject.Find("boss_gate").GetComponent<Gate>();
            Assert.True(gate.isOpen);
            Assert.True(gate.stageWay.GetComponent<Collider2D>().enabled);
        }

        /// <summary>The devil spider's venom falls on the hero: it hurts and poisons him (the hit's spark, before the
        /// poison, reads the cast's body).</summary>
        [Fact]
        public void TheDevilSpidersVenomHurtsAndPoisonsTheHero()
        {
            ToBossRoom("boss_devil_spider");
            GameObject spider = GameObject.Find("devil_spider");
            spider.GetComponent<AI_Boss_DevilSpider>().enabled = false;
            Extra_DamageObject cast = spider.GetComponent<Extra_DamageObject>();
            // the venom falls where it is cast, on the hero standing there
            Anim_SpiderPoisonBullet_DevilSpider venom = cast.extra_damageObject.GetComponent<Anim_SpiderPoisonBullet_DevilSpider>();
            venom.center_offset = Vector2.zero;
            venom.radius = 0f;
            LocalHero.transform.position = spider.transform.Find("noumenon/damageObject").position;
            int hp = LocalHero.propertiesInspector.CurrentHp;
            cast.bornExtraDamageObj(Creature.CreatureType.Enemy);
            string screen = Screen("wait 90\n");
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
            Assert.Contains(", poisoned", screen);
        }

        /// <summary>The goblin tank's bomb falls where it is fired and bursts on the hero standing there (the hall's
        /// looping keeps it).</summary>
        [Fact]
        public void TheGoblinTanksBombBurstsOnTheHero()
        {
            ToBossRoom("boss_goblin_king");
            Player.Play("wait 1000\n");
            GoblinKing_TankFire tank = Object.FindObjectsOfType<GoblinKing_TankFire>().Single();
            tank.king_ai.enabled = false;
            tank.GetComponent<Animator>().Play("fire");
            Player.Play("wait 60\n");
            LocalHero.transform.position = Object.FindObjectsOfType<Anim_Bomb>().Single().transform.position;
            int hp = LocalHero.propertiesInspector.CurrentHp;
            Player.Play("wait 120\n");
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
        }

        /// <summary>The nightmare guard walks up to the hero standing at the way in and strikes: his blow lands
        /// (his attack of 14 against the hero's defence).</summary>
        [Fact]
        public void ABosssBlowHurtsTheHero()
        {
            ToBossRoom("boss_demon_Beettarius_C");
            int full = LocalHero.propertiesInspector.CurrentHp;
            for (int i = 0; i < 1200 && LocalHero.propertiesInspector.CurrentHp == full; i++)
                Player.Play("wait 1");
            Assert.Equal(full - 12, LocalHero.propertiesInspector.CurrentHp);
            Assert.Matches(@"^monster Beettarius_C hp 500/500 at .*, attack\d$", Lines(Screen("")).Single(l => l.StartsWith("monster Beettarius_C")));
        }

        [Fact]
        public void TheFinalRoomRaisesTheRoundSavesItAndGoesBackToTheMenu()
        {
            ToBossRoom("chapterFinal_dukeSecretRoom_firstRound");
            // the heroes walk in, the daggers strike, the figure walks in and turns into the earl, who speaks
            string screen = Screen("wait 600\n");
            Assert.Contains("You came all", screen);
            Assert.Equal(1, GameSettingMgr.singleton.gameRound);
            // his last line, then the round goes up, the record is saved and the ending shows
            screen = Screen("wait 720\n");
            Assert.Contains("  The end", Lines(screen));
            Dictionary<string, object> record = Saved(1);
            Assert.Equal(2L, record["gameRound"]);
            Assert.Equal(true, record["isGameRoundUp"]);
            List<object> trees = (List<object>)((Dictionary<string, object>)record["genius"])["tree_list"];
            Assert.Equal(true, ((Dictionary<string, object>)trees[3])["isUnLock"]);
            // then the main menu, and the record is in its second round
            Assert.Equal("== MainMenu ==", Lines(Screen("wait 500\n"))[0]);
            Assert.Contains("> Record 1  Round  2", Screen("wait 300\n" + SinglePlayer));
        }

        /// <summary>The demon lord falls, rises in his second form (body and hands), whose death opens the way.</summary>
        [Fact]
        public void TheDemonLordRisesInHisSecondFormAndItsDeathOpensTheWayToTheFinalRoom()
        {
            ToBossRoom("boss_demon_lord");
            Player.Play("wait 300\n");
            Monster lord = GameObject.Find("demon_lord").GetComponent<Monster>();
            StrikeDown(lord);
            // he goes to his place, the hero walks up and speaks, he speaks his last line and his second form is born
            string screen = "";
            for (int i = 0; i < 40 && !screen.Contains("This is not my true form!"); i++)
                screen = Screen("wait 30\n");
            Assert.Contains("This is not my true form!", screen);
            screen = Screen("wait 200\n");
            output.WriteLine(screen);
            Assert.Contains("monster demon_lord_final hp 1200/1200 at (14.0, 0.0), idle", screen);
            Assert.Contains("  boss hp [##########]", Lines(screen));
            Assert.False(GameObject.Find("boss_gate").GetComponent<Gate>().isOpen);
            // the hero walking at the body stops in front of it
            Player.Play("press RightArrow\nwait 120\nrelease RightArrow\n");
            output.WriteLine(Screen(""));
            Assert.InRange(LocalHero.transform.position.x, 11f, 13.1f);
            StrikeDown(GameObject.Find("demon_lord_final").GetComponent<Monster>());
            screen = Screen("wait 240\n");
            output.WriteLine(screen);
            Assert.Contains("monster demon_lord_final hp 0/1200 dead", screen);
            Assert.True(GameObject.Find("boss_gate").GetComponent<Gate>().isOpen);
            // the way tip shows at the way out, moved to the room's end
            Assert.NotNull(GameObject.Find("way_tip_effect"));
            Assert.Equal(18f, GameSystem.stageCtrl.cur_stage.exit_ways[0].transform.position.x);
        }

        /// <summary>The demon lord's first form, flying, reaches the far corner he dashes to (his second form waits
        /// out of his way till it is born).</summary>
        [Fact]
        public void TheDemonLordsFirstFormFliesToHisFarCorner()
        {
            ToBossRoom("boss_demon_lord");
            Player.Play("wait 300\n");
            GameObject lord = GameObject.Find("demon_lord");
            lord.SendMessage("EvtOvrdToFlyAnim");
            AI_Boss_DemonLord ai = lord.GetComponent<AI_Boss_DemonLord>();
            Build.Set(ai, "isAnother_fly", true);
            Build.Set(ai, "to_corner_p", new Vector2(17f, 0f));
            for (int i = 0; i < 600 && Vector2.Distance(lord.transform.position, new Vector2(17f, 0f)) >= 0.2f; i++)
                Player.Play("wait 1\n");
            Assert.True(Vector2.Distance(lord.transform.position, new Vector2(17f, 0f)) < 0.2f, lord.transform.position.ToString());
        }

        /// <summary>Big head's spit, fired at the heroes' side, falls on the hero standing there: it hurts and
        /// poisons him.</summary>
        [Fact]
        public void BigHeadsSpitHurtsAndPoisonsTheHero()
        {
            ToBossRoom("boss_demon_after_guard_1");
            AI_Boss_Big_Head head = GameObject.Find("big_head").GetComponent<AI_Boss_Big_Head>();
            head.enabled = false;
            // it leaves his mouth 1.5 to his left and flies left at 5 a second, down to the ground some 3.7 further
            LocalHero.transform.position = head.transform.position - new Vector3(5f, 0.05f, 0f);
            int hp = LocalHero.propertiesInspector.CurrentHp;
            head.CallRpcBornBullet(new Vector2(-1f, 0f), 5f);
            string screen = Screen("wait 60\n");
            output.WriteLine(screen);
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
            Assert.Contains(", poisoned", screen);
        }

        /// <summary>The demon lord's evil explosion casts its field of demon power round his target only in Easy
        /// and Nightmare; in Normal it casts nothing.</summary>
        [Fact]
        public void TheDemonLordsExplosionFieldIsCastOnlyOffNormal()
        {
            ToBossRoom("boss_demon_lord");
            Player.Play("wait 300\n");
            GameObject lord = GameObject.Find("demon_lord");
            Build.Set(lord.GetComponent<AI_Boss_DemonLord>(), "atk_target", LocalHero.transform);
            lord.SendMessage("EvtNearExplosion");
            Player.Play("wait 1\n");
            Assert.Equal(0, Blasts());
            LocalHero.ChangeDifficultyModeInGame(GameDifficultyMode.DifficultyMode.Nightmare);
            lord.SendMessage("EvtNearExplosion");
            Player.Play("wait 1\n");
            Assert.InRange(Blasts(), 1, 21 * 7);
        }

        static int Blasts()
        {
            int count = 0;
            foreach (DemonPowerExplode blast in Object.FindObjectsOfType<DemonPowerExplode>())
                count += blast.gameObject.activeInHierarchy ? 1 : 0;
            return count;
        }

        /// <summary>The hero stands at the boss's side and strikes until it falls.</summary>
        [Fact]
        public void TheGoblinKingsIntroVideoPlaysOutAndClosesItsGateOnce()
        {
            ToBossRoom("boss_goblin_king");
            Transform king = GameObject.Find("video_goblin_king").transform;
            float start = king.localPosition.x;
            Player.Play("wait 600\n");
            Assert.True(king.localPosition.x < start - 9f);
            Animator gate = GameObject.Find("video_gate").GetComponent<Animator>();
            Assert.True(gate.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.opened"));
            Player.Play("wait 360\n");
            Assert.Equal(1f, GameObject.Find("video_defier").transform.localScale.x);
            Assert.False(gate.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.opened"));
            Assert.True(GameObject.Find("video_tank_chase/tank").transform.localPosition.x < -10f);
        }

        static void StrikeDown(Monster boss)
        {
            boss.propertiesInspector.CurrentHp = 15;
            for (int i = 0; i < 8 && boss.isAlive; i++)
            {
                LocalHero.transform.position = boss.transform.position - new Vector3(1f, 0f, 0f);
                LocalHero.changeDir(1);
                Player.Play(Attack + "wait 15\n");
            }
        }

        [Fact]
        public void InNightmareBossesGrowButTheGuardsKeepTheirHpAndBothGuardsMustFall()
        {
            ToBossRoom("boss_demon_Beettarius_CD", GameDifficultyMode.DifficultyMode.Nightmare);
            // a spider put in with the guards for the test
            GameObject spider = Object.Instantiate(EngineHost.Prefab("Monsters/Bosses/devil_spider"));
            spider.transform.SetParent(GameSystem.stageCtrl.cur_stage.monster_layer);
            spider.transform.position = new Vector3(-2f, 3f, 0f);
            NetworkServer.Spawn(spider);
            string screen = Screen("wait 240\n");
            output.WriteLine(screen);
            // the guards keep their hp and hit a fifth harder; any other boss has 1.6 times its hp
            Assert.Contains("monster Beettarius_C hp 500/500", screen);
            Assert.Contains("monster Beettarius_D hp 500/500", screen);
            Assert.Contains("monster devil_spider hp 960/960", screen);
            Assert.Contains("  boss 2 hp [##########]", Lines(screen));
            Monster guardC = GameObject.Find("Beettarius_C").GetComponent<Monster>();
            Assert.Equal(16, guardC.propertiesInspector.attack);

            // one guard down: the room's fight goes on
            StrikeDown(guardC);
            screen = Screen("wait 240\n");
            Assert.Contains("monster Beettarius_C hp 0/500 dead", screen);
            Assert.Contains("  boss 2 hp [##########]", Lines(screen));
            Assert.Null(GameObject.Find("gold_chest(Clone)"));
            StrikeDown(GameObject.Find("Beettarius_D").GetComponent<Monster>());
            screen = Screen("wait 240\n");
            Assert.DoesNotContain("boss 2 hp", screen);
            Assert.NotNull(GameObject.Find("gold_chest(Clone)"));
            Assert.True(GameObject.Find("boss_gate").GetComponent<Gate>().isOpen);
        }
    }
}
