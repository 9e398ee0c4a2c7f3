using System.IO;
using Newtonsoft.Json;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// JSON text and the local files under Application.persistentDataPath. BigInt values go out
    /// as their M and E fields and come back the same.
    /// </summary>
    public static class JsonUtil
    {
        // Lets Operation keep its private constructor for deserialization.
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static string Encode(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T Decode<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static string LocalFullname(string file)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, file);
        }

        public static void Save(object obj, string file)
        {
            File.WriteAllText(LocalFullname(file), Encode(obj));
        }

        /// <summary>
        /// Returns the default (null) when the file does not exist; text that does not parse
        /// throws.
        /// </summary>
        public static T Load<T>(string file)
        {
            string path = LocalFullname(file);
            if (!File.Exists(path))
            {
                return default(T);
            }
            return Decode<T>(File.ReadAllText(path));
        }
    }
}
