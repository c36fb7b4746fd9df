using System;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    public class Monsters2Tests
    {
        readonly ITestOutputHelper output;
        public Monsters2Tests(ITestOutputHelper output) { this.output = output; }

        static void InStartStage(string path, float x, float y)
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            GameObject go = UnityEngine.Object.Instantiate(EngineHost.Prefab(path));
            go.transform.SetParent(GameSystem.stageCtrl.cur_stage.monster_layer);
            go.transform.position = new Vector3(x, y, 0f);
            go.transform.localScale = new Vector3(1f, 1f, -1f);
            UnityEngine.Networking.NetworkServer.Spawn(go);
        }

        [Theory]
        [InlineData("Monsters/spider_larva")]
        [InlineData("Monsters/spider_tumour_grume")]
        [InlineData("Monsters/spider_tumour_venom")]
        [InlineData("Monsters/spider_venom_hunter")]
        [InlineData("Monsters/spider_nest")]
        [InlineData("Monsters/skeleton")]
        [InlineData("Monsters/skeleton_soldier")]
        [InlineData("Monsters/skeleton_sword")]
        [InlineData("Monsters/skeleton_axe")]
        [InlineData("Monsters/skeleton_archer")]
        [InlineData("Monsters/skeleton_mage")]
        [InlineData("Monsters/skeleton_bronze_guard")]
        [InlineData("Monsters/skeleton_rider")]
        [InlineData("Monsters/ghost")]
        [InlineData("Monsters/ghost_wood")]
        [InlineData("Monsters/demon_beetle")]
        [InlineData("Monsters/demon_imp")]
        [InlineData("Monsters/demon_eye")]
        [InlineData("Monsters/demon_mage")]
        [InlineData("Monsters/demon_elder")]
        [InlineData("Monsters/demon_orthrus_small")]
        [InlineData("Monsters/demon_orthrus")]
        [InlineData("Monsters/demon_tamer")]
        [InlineData("Monsters/demon_soldier")]
        [InlineData("Monsters/demon_zealot")]
        [InlineData("Monsters/demon_armor_spear")]
        [InlineData("Monsters/demon_armor_sword")]
        public void Explore(string path)
        {
            InStartStage(path, 2.5f, 0f);
            Console.WriteLine("##### " + path);
            for (int i = 0; i < 10; i++)
            {
                string sc = Screen("wait 30\n" + Attack + "wait 30\n" + Attack);
                foreach (string l in Lines(sc))
                    if (l.StartsWith("hero") || l.StartsWith("monster"))
                        Console.WriteLine("## " + l + "  " + (l.StartsWith("monster") ? "" : ""));
                foreach (Monster m in UnityEngine.Object.FindObjectsOfType<Monster>())
                    Console.WriteLine("##   " + m.name + " state " + StateOf(m));
            }
        }

        [Fact]
        public void Debug1()
        {
            InStartStage("Monsters/skeleton_soldier", 1.0f, 0f);
            Monster m = UnityEngine.Object.FindObjectsOfType<AI_Skull_Soldier>()[0].GetComponent<Monster>();
            Hero h = LocalHero;
            Collider2D hit = m.transform.Find("noumenon/damageObject").GetComponent<Collider2D>();
            Collider2D body = h.transform.Find("noumenon").GetComponent<Collider2D>();
            for (int i = 0; i < 200; i++)
            {
                Player.Play("wait 1");
                if (StateOf(m) == "attack0" || StateOf(m) == "attack1")
                    Console.WriteLine("## " + i + " " + StateOf(m) + " hit " + hit.enabled + " " + B(hit.bounds) + " body " + body.enabled + " " + B(body.bounds) + " hp " + h.propertiesInspector.CurrentHp + " dmg " + hit.GetComponent<DamageInfo>().damage+ " tag " + hit.tag + " " + Probe(h));
            }
        }

        static string Probe(Hero h)
        {
            var d = h.GetComponentInChildren<BodyCollideDetector>();
            var t = typeof(BodyCollideDetector);
            var f = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            return d.name + " delay " + t.GetField("isCanBeAttacked_forStartDelay", f).GetValue(d) + " list " + ((System.Collections.IList)t.GetField("other_damage_list", f).GetValue(d)).Count + " last " + t.GetField("lastAtk_actionName", f).GetValue(d) + " canbe " + typeof(Creature).GetField("m_isCanBeAttacked", f).GetValue(h);
        }

        static string B(Bounds b) { return "[" + b.min.x.ToString("0.00") + "," + b.min.y.ToString("0.00") + " - " + b.max.x.ToString("0.00") + "," + b.max.y.ToString("0.00") + "]"; }

        static string StateOf(Monster m)
        {
            Animator a = m.GetComponent<Animator>();
            foreach (string s in new[] { "idle", "move", "run", "attack0", "attack1", "skill", "dashAttack", "discover", "beAttackedA", "beAttackedB", "beKnockedDown", "die", "unactivated", "born", "hatch" })
                if (a.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer." + s)) return s;
            return "?";
        }
    }
}
