using System;
using System.Linq;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The monsters of issue 14 met in the start stage, where each test puts the kinds it needs beside the hero
    /// (at (0, 0)): a strike and a shot that hurt the hero, a kill, and the rules of the kinds' own branches.
    /// </summary>
    public class MonstersTests
    {
        /// <summary>A played record to the start stage, with monsters of those prefab paths at those places.</summary>
        static void InStartStage(params (string path, float x, float y)[] monsters)
        {
            StartAtMenu(Played(0));
            foreach (var m in monsters)
                MonsterKinds.Place(StartStage, m.path, m.x, m.y);
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice);
        }

        static void Until(Func<bool> condition, int max, string what)
        {
            for (int i = 0; i < max && !condition(); i++)
                Player.Play("wait 1");
            Assert.True(condition(), what);
        }

        static Monster Find(string name)
        {
            return GameObject.Find(name).GetComponent<Monster>();
        }

        static int HeroHp
        {
            get { return LocalHero.propertiesInspector.CurrentHp; }
        }

        [Fact]
        public void AGoblinsStrikeHurtsTheHero()
        {
            InStartStage((GoblinPrefabs.Goblin, 1.5f, 0f));
            Until(() => HeroHp < 100, 600, "the goblin's strike lands");
            // its attack of 6 against the hero's defence
            Assert.Equal(95, HeroHp);
            Assert.Contains(Lines(Screen("")), l => l.StartsWith("monster goblin hp 30/30 at"));
        }

        [Fact]
        public void TheHerosBlowsKillARootedPlantWhichDropsItsSoul()
        {
            InStartStage((PlantPrefabs.Shooter, 1f, 0f));
            Monster plant = Find("plant_shooter");
            for (int i = 0; i < 30 && plant.isAlive; i++)
                Player.Play(Attack + "wait 20\n");
            Assert.False(plant.isAlive);
            string screen = Screen("wait 60\n");
            Assert.Contains("monster plant_shooter hp 0/50 dead at", screen);
            // its soul, on the ground
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Soul>());
        }
    }
}
