using System;
using System.Collections.Generic;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    public class MonstersTests
    {
        readonly ITestOutputHelper output;
        public MonstersTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>A played record to the start stage, with the monsters of those prefab paths placed in its
        /// room at those places (x, y), the hero at (0, 0).</summary>
        static void InStartStage(params (string path, float x, float y)[] monsters)
        {
            StartAtMenu(Played(0));
            foreach (var m in monsters)
                MonsterKinds.Place(StartStage, m.path, m.x, m.y);
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice);
        }

        [Fact]
        public void Explore()
        {
            InStartStage((GoblinPrefabs.Goblin, 3f, 0f), (GoblinPrefabs.Shooter, 5f, 0f), (GoblinPrefabs.Mage, 5f, -0.5f), (GoblinPrefabs.Mohicans, 4f, 0.4f));
            for (int i = 0; i < 8; i++)
                output.WriteLine(Screen("wait 60\n"));
        }
    }
}
