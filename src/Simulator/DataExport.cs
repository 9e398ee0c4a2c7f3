using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SYRIVO.GameShared;
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// Writes the runner's entries as CSV files under the persistent data path: a header with the
    /// entry's field names, then one row per session, in the order the sessions were played.
    /// </summary>
    public class DataExport
    {
        private Runner m_runner;

        public DataExport(Runner runner)
        {
            m_runner = runner;
        }

        /// <summary>
        /// Every player's sessions in one file, simulation_players.csv.
        /// </summary>
        public void ExportMultiplePlayers()
        {
            Write("simulation_players.csv", m_runner.Entries);
        }

        /// <summary>
        /// The sessions of the player with this UID, in simulation_player_UID.csv; a player that
        /// does not exist gives a file with the header only.
        /// </summary>
        public void ExportData(string player)
        {
            Write("simulation_player_" + player + ".csv", m_runner.Entries.Where(e => e.player == player));
        }

        private static void Write(string fileName, IEnumerable<Runner.Entry> entries)
        {
            FieldInfo[] fields = typeof(Runner.Entry).GetFields();
            var lines = new List<string> { string.Join(",", fields.Select(f => f.Name)) };
            foreach (Runner.Entry entry in entries)
            {
                lines.Add(string.Join(",", fields.Select(f => f.GetValue(entry))));
            }
            string path = Path.Combine(Application.persistentDataPath, fileName);
            File.WriteAllLines(path, lines);
            Logging.Log("Exported " + (lines.Count - 1) + " sessions to " + path);
        }
    }
}
