using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solvenex.Tests
{
    /// <summary>
    /// A program's start for each test: a fresh engine and network, empty PlayerPrefs in a file of the
    /// test's own, and the game's static singletons forgotten, as a new process would have them.
    /// </summary>
    public static class Fresh
    {
        public static string PrefsFile;

        public static void Start()
        {
            PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            Restart();
        }

        /// <summary>Starts the program again, keeping what was saved to PlayerPrefs.</summary>
        public static void Restart()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsFile);
            EngineHost.Reset();
            NetworkHost.Reset();
            foreach (Type t in typeof(GameSettingMgr).Assembly.GetTypes())
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (!t.IsGenericTypeDefinition && !f.IsLiteral && !f.IsInitOnly && f.FieldType == t)
                        f.SetValue(null, null);
                }
            }
        }
    }
}
