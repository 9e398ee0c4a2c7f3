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

        // The session's peaks take in what a level-up reward adds during its actions, and the
        // cash from earnings is in the same units as the cash columns (dollars, not cents).
        [Fact]
        public void SimulatorExportsPeaksAndEarningsInTheCashUnits()
        {
            Host.Reset();
            Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "simulator-test-" + Guid.NewGuid().ToString("N"));

            Program.Run(Arguments.Parse(new[] { "Simulator", "--players", "5", "--turns", "3", "--seconds", "60" }));

            string[] lines = File.ReadAllLines(Path.Combine(Host.PersistentDataPath, "simulation_players.csv"));
            var header = lines[0].Split(',').ToList();
            var rows = lines.Skip(1).Select(l => l.Split(',')).ToList();
            Func<string[], string, double> col = (r, name) => double.Parse(r[header.IndexOf(name)]);
            Assert.All(rows, r => Assert.True(col(r, "cashMax") >= col(r, "cash") && col(r, "customersMax") >= col(r, "customers")));
            foreach (var player in rows.GroupBy(r => r[0]))
            {
                var s = player.ToList();
                for (int i = 1; i < s.Count; i++)
                {
                    double earned = col(s[i], "cashStart") - col(s[i - 1], "cash");
                    Assert.InRange(col(s[i], "cashFromEarnings") - col(s[i - 1], "cashFromEarnings"), earned * 0.99 - 1, earned * 1.01 + 1);
                }
            }
        }

        // A slot on today's weekday whose hour has passed is a week ahead (Monday 10:00 with the
        // Monday 8 slot gives the next Monday, 8:00 to 9:00).
        [Fact]
        public void PlayPatternSchedulesTodaysPassedSlotAWeekAhead()
        {
            var pattern = new Simulator.PlayPattern();
            pattern.AddSlot((int)DayOfWeek.Monday, 8);
            var monday = new DateTime(2024, 1, 1, 10, 0, 0);

            pattern.CalculateNextSession(monday);

            Assert.InRange(pattern.NextSession, monday.Date.AddDays(7).AddHours(8), monday.Date.AddDays(7).AddHours(9));
        }
    }
}
