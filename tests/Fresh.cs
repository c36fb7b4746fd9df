using System;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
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
            // InControl's own static state: no pad plugged in, and no frame sampled yet (the frame count
            // starts over, so a frame number kept from the last run would skip a sampling).
            foreach (InputDevice device in InputManager.Devices.ToArray())
                InputManager.DetachDevice(device);
            typeof(InputManager).GetField("tickFrame", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -1);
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
