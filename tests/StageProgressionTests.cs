/*
 * Drives a single player with held arrow keys from the start stage's hall through the stages
 * behind it, checking GameStageCtrl's stage, level and stage index after each crossing. Every test
 * begins with ToHall, which boots a fresh program with a played record and clears the stage
 * contents, so stages are bare unless a test places monsters before entering them. GoOn and
 * GoThrough build on WalkTo and Hold: they wait for a way's collider to be enabled, line up with
 * the way, then hold its direction key until the stage changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Solvenex.Host;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Stage progression: from the start stage's hall through the stages GameStageCtrl picks, the
    /// way back, the level change and the locked gate, played with keys as a player would.
    /// </summary>
    public class StageProgressionTests
    {
        /// <summary>From the menu, a played record in slot 1, through the start stage's gate up to the hall.</summary>
        static void ToHall()
        {
            // Slot 1 holds a played record with no souls, so StartSlot(1) presses no Down and the
            // sacrifice has nothing to drain.
            StartAtMenu(Played(0));
            // the bare stages, without their monsters, NPCs and chests
            StageContents.Clear();
            // After the intro, holding RightArrow for 120 frames walks the hero out through the
            // start stage's gate, and the 90 frames after release let the hall load.
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n");
        }

        static GameStageCtrl Ctrl
        {
            get { return GameSystem.stageCtrl; }
        }

        /// <summary>Holds the key until done (or for limit frames).</summary>
        static void Hold(string key, Func<bool> done, int limit = 400)
        {
            Player.Play("press " + key);
            // done is checked before each frame, so a condition already true costs no frame, and
            // one that never holds keeps the key down for exactly limit frames.
            for (int i = 0; i < limit && !done(); i++)
                Player.Play("wait 1");
            // The five frames after release let the hero stop before the next step reads its
            // position.
            Player.Play("release " + key + "\nwait 5");
        }

        static void WalkTo(float x, float y)
        {
            Vector3 p = LocalHero.transform.position;
            // A 0.1 tolerance on each side: from x 0 to x 3, RightArrow is held until x reaches
            // 2.9; a target within 0.1 presses no key.
            if (x > p.x + 0.1f)
                Hold("RightArrow", () => LocalHero.transform.position.x >= x - 0.1f);
            else if (x < p.x - 0.1f)
                Hold("LeftArrow", () => LocalHero.transform.position.x <= x + 0.1f);
            // The vertical walk is chosen against the position taken before the horizontal walk.
            if (y > p.y + 0.1f)
                Hold("UpArrow", () => LocalHero.transform.position.y >= y - 0.1f);
            else if (y < p.y - 0.1f)
                Hold("DownArrow", () => LocalHero.transform.position.y <= y + 0.1f);
        }

        /// <summary>Lines up with the way (once it is open), then walks through it until done.</summary>
        static void GoThrough(StageWay way, Func<bool> done)
        {
            // Waits up to 400 frames for the way's collider, which is disabled while the way is
            // shut.
            for (int i = 0; i < 400 && !way.GetComponent<Collider2D>().enabled; i++)
                Player.Play("wait 1");
            Vector3 p = way.transform.position;
            bool across = way.inputToMove == DIR.LEFT || way.inputToMove == DIR.RIGHT;
            // A left or right way keeps the hero's x and lines up on the way's y; an up or down
            // way keeps y and lines up on x.
            WalkTo(across ? LocalHero.transform.position.x : p.x, across ? p.y : LocalHero.transform.position.y);
            Hold(way.inputToMove == DIR.LEFT ? "LeftArrow" : way.inputToMove == DIR.RIGHT ? "RightArrow" : way.inputToMove == DIR.UP ? "UpArrow" : "DownArrow", done);
        }

        /// <summary>Through the current stage's first way on (not a side room, not behind a locked gate), until the
        /// next stage is in.</summary>
        static void GoOn()
        {
            GameStage from = Ctrl.cur_stage;
            // Side rooms and ways tied to a locked Gate in this stage are skipped, so the first
            // remaining exit leads on through the level.
            StageWay way = from.exit_ways.First(w => !w.isRoomWay && !from.GetComponentsInChildren<Gate>().Any(g => g.stageWay == w && g.gateType == Gate.GateType.Locked));
            GoThrough(way, () => Ctrl.cur_stage != from);
            // Sixty frames let the new stage settle before a test reads it or goes on.
            Player.Play("wait 60");
        }

        static bool InState(Animator animator, string state)
        {
            // Only layer 0 is read, and the full path hash must match, so a state of the same name
            // in a sub-state machine does not count.
            return animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer." + state);
        }

        [Fact]
        public void AWayOutLoadsTheStageGameStageCtrlPickedAndTheWayBackReturns()
        {
            ToHall();
            GameStage hall = Ctrl.cur_stage;
            string picked = Ctrl.cur_stage.exit_ways[0].to_scene_name;
            Assert.Equal("level_1_stage_LEFT_Right", picked);

            GoOn();
            string[] screen = Lines(Screen(""));
            Assert.Equal("== " + picked + " ==", screen[0]);
            Assert.Contains("stage The goblin tower: corridor", screen);
            Assert.Equal(1, Ctrl.stageIndex);

            // The done check compares against the kept hall, so returning needs the same stage
            // object back.
            GoThrough(Ctrl.cur_stage.entry_way, () => Ctrl.cur_stage == hall);
            Player.Play("wait 60");
            Assert.Contains("stage The castle hall", Lines(Screen("")));
            // The way back leaves the stage index at 1.
            Assert.Equal(1, Ctrl.stageIndex);
        }

        /// <summary>A stage's way out stays shut while a killed monster's body lies in the monster layer, and opens
        /// once the body is gone (its death clip's DestorySelf), without leaving the stage.</summary>
        [Fact]
        public void AKilledMonstersBodyGoesAndTheStagesWayOutOpens()
        {
            ToHall();
            // Placed before entering, so the guard is in the stage GoOn enters next, which is the
            // locked-gate stage.
            MonsterKinds.Place(StagesScene.LockedGateStage, MonsterPrefabs.GuardPath, 3f, 0f);
            GoOn();
            Monster guard = GameObject.Find("castle_guard").GetComponent<Monster>();
            Collider2D way = Ctrl.cur_stage.exit_ways.Single(w => w.inputToMove == DIR.RIGHT).GetComponent<Collider2D>();
            Assert.False(way.enabled);
            // a killing blow, as BodyCollideDetector hands on a landed one
            int damage = guard.BeAttacked(100, 0.2f, false, 1, LocalHero.transform);
            // The damage BeAttacked returns is handed on, so the hard value knows the blow was a
            // killing one.
            guard.HardValueHandle(1, 0.2f, new Vector3(1f, 0f, 0f), 0.8f, damage);
            Player.Play("wait 30");
            Assert.False(way.enabled);
            // The body is gone once Unity reports the destroyed object as null.
            for (int i = 0; i < 120 && guard != null; i++)
                Player.Play("wait 1");
            Assert.True(guard == null);
            // One more frame for the stage to see the emptied monster layer and enable its way
            // out.
            Player.Play("wait 1");
            Assert.True(way.enabled);
        }

        [Fact]
        public void ALockedGateRefusesAHeroWithoutAKeyAndOpensWithOne()
        {
            ToHall();
            GoOn();
            Gate gate = Ctrl.cur_stage.GetComponentsInChildren<Gate>().Single(g => g.gateType == Gate.GateType.Locked);
            Collider2D way = gate.stageWay.GetComponent<Collider2D>();
            // The spot 0.8 below the gate, where PickUp reaches the gate.
            Vector3 before = gate.transform.position - new Vector3(0f, 0.8f, 0f);

            GameStage stage = Ctrl.cur_stage;
            WalkTo(before.x, before.y);
            Player.Play(PickUp + "wait 60");
            Assert.False(gate.isOpen);
            Assert.False(way.enabled);
            // Holding UpArrow for a full 60 frames: a shut gate keeps the hero below gate y plus
            // 0.6 and in the same stage.
            Hold("UpArrow", () => false, 60);
            Assert.True(LocalHero.transform.position.y < gate.transform.position.y + 0.6f);
            Assert.Same(stage, Ctrl.cur_stage);

            GateKey key = UnityEngine.Object.FindObjectsOfType<GateKey>().Single();
            WalkTo(key.transform.position.x, key.transform.position.y);
            Player.Play(PickUp + "wait 10");
            // Picking the key up destroys it.
            Assert.True(key == null);

            WalkTo(before.x, before.y);
            Player.Play(PickUp + "wait 60");
            Assert.True(gate.isOpen);
            Assert.True(InState(gate.GetComponent<Animator>(), "opened"));
            Assert.True(way.enabled);
            GoThrough(gate.stageWay, () => Ctrl.cur_stage != stage);
            // The scene loaded is the one the gate's way names.
            Assert.Equal(gate.stageWay.to_scene_name, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ABossRoomsWayOutPlaysTheLevelChangeAndTheNextLevelsStagesFollow()
        {
            ToHall();
            // At most eight stages on from the hall before the boss room must be reached.
            for (int i = 0; i < 8 && !SceneManager.GetActiveScene().name.StartsWith("boss_"); i++)
                GoOn();
            Assert.StartsWith("boss_", SceneManager.GetActiveScene().name);
            Assert.Equal(StageLevel.level_1, Ctrl.level);
            Assert.True(Ctrl.stageIndex >= 5);

            GameStage boss = Ctrl.cur_stage;
            // the room's boss falls: its gate opens
            foreach (Monster m in boss.GetComponentsInChildren<Monster>())
            {
                // Setting the networked alive flag false on each boss stands in for the boss's
                // fall and opens the room's gate.
                if (m.m_isBoss)
                    m.NetworkisAlive = false;
            }
            StageWay exit = boss.exit_ways.Single();
            Assert.True(exit.isToNextLayer);
            Assert.StartsWith("level_2_stage_", exit.to_scene_name);
            // Done as soon as the level change animation appears, before the next level's stage
            // loads.
            GoThrough(exit, () => UnityEngine.Object.FindObjectsOfType<ToNextLevelAnim>().Length > 0);
            Assert.True(InState(UnityEngine.Object.FindObjectsOfType<ToNextLevelAnim>().Single().GetComponent<Animator>(), "stageChange1"));
            // The level is already level_2 while the change plays.
            Assert.Equal(StageLevel.level_2, Ctrl.level);

            Player.Play("wait 200");
            Assert.Equal(exit.to_scene_name, SceneManager.GetActiveScene().name);
            Assert.Contains("stage The courtyard: corridor", Lines(Screen("")));
            // The index starts again at 0 in the new level, and the boss stage object is
            // destroyed.
            Assert.Equal(0, Ctrl.stageIndex);
            Assert.True(boss == null);
            GoOn();
            Assert.StartsWith("level_2_", SceneManager.GetActiveScene().name);
            Assert.Equal(1, Ctrl.stageIndex);
        }
    }
}
