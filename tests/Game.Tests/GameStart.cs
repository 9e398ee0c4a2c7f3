using System;
using System.IO;
using System.Linq;
using Play;
using SYRIVO.GameShared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start as play does it, for the tests: a new device (the host reset, a fresh persistent folder
    // unless one is given), the Splash scene with play's arguments, then frames until initialization
    // completes, declining the first-time Facebook prompt as play does. `player` goes to GameProgress's
    // player data hook, which sets up the player before the game uses it. Answers the folder.
    static class GameStart
    {
        public static string Start(string[] args, string folder = null, Action<PlayerData> player = null)
        {
            Host.Reset();
            Host.PersistentDataPath = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Program.RegisterScenes(Arguments.Parse(args));
            Host.LoadFirstScene("Splash");
            if (player != null)
                GameProgress.Instance.SetPlayerDataHook(player);
            Assert.True(Host.RunUntil(() => { Program.DeclineFirstTimePrompt(); return Initialized(); }, 30));
            return Host.PersistentDataPath;
        }

        // The text shown at the path, or null when none is on the screen.
        public static string Screen(string path) { return Host.TextsOnScreen().FirstOrDefault(t => t.Key == path).Value; }

        public static bool Initialized() { return GameProgress.Instance != null && GameProgress.Instance.IsInitialized; }
    }
}
