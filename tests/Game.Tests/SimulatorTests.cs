using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J3: the Simulator scene, loaded as play loads it, plays its turns and exports one row per
    // session of each exported player.
    [Collection("Host")]
    public class SimulatorTests
    {
        [Fact]
        public void SimulatorSceneExportsOneRowPerSession()
        {
            Host.Reset();
            Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "simulator-test-" + Guid.NewGuid().ToString("N"));

            var screen = Program.Run(Arguments.Parse(new[] { "Simulator", "--players", "5", "--turns", "3", "--seconds", "60" }));

            Assert.StartsWith("Completed in", screen.Single(t => t.Key == "Runner/StatusText").Value);
            Assert.StartsWith("BusinessCount:", screen.Single(t => t.Key == "Runner/DetailText").Value);
            // A header, then one row per session.
            Assert.Equal(1 + 5 * 3, File.ReadAllLines(Path.Combine(Host.PersistentDataPath, "simulation_players.csv")).Length);
            for (int player = 1; player <= 5; player++)
            {
                string[] rows = File.ReadAllLines(Path.Combine(Host.PersistentDataPath, "simulation_player_" + player + ".csv"));
                Assert.Equal(new[] { "1", "2", "3" }, rows.Skip(1).Select(r => r.Split(',')[2]));
                Assert.All(rows.Skip(1), r => Assert.StartsWith(player + ",", r));
            }
        }
    }
}
