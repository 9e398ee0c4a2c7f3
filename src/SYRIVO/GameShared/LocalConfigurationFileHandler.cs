using System.IO;
using UnityEngine;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Reads the configuration files shipped with the game, from the streaming assets folder.
    /// </summary>
    public class LocalConfigurationFileHandler : IConfigurationFileHandler
    {
        public string Load(string fileName)
        {
            return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, fileName));
        }
    }
}
