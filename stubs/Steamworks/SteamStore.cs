// Stand-in for the Steam client's local data (not the platform service): stats, achievements, leaderboards with their players' names and cloud files kept under persistentDataPath/Steam.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Steamworks
{
    internal sealed class SteamStore
    {
        public Dictionary<string, int> intStats { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, float> floatStats { get; set; } = new Dictionary<string, float>();
        public Dictionary<string, bool> achievements { get; set; } = new Dictionary<string, bool>();
        public Dictionary<string, Dictionary<ulong, int>> leaderboards { get; set; } = new Dictionary<string, Dictionary<ulong, int>>();
        public Dictionary<ulong, string> names { get; set; } = new Dictionary<ulong, string>();

        static SteamStore current;
        static string currentFolder;

        internal static string Folder
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Steam"); }
        }

        static string FilePath
        {
            get { return Path.Combine(Folder, "store.json"); }
        }

        // Reloaded whenever persistentDataPath points somewhere else.
        internal static SteamStore Current
        {
            get
            {
                if (current == null || currentFolder != Folder)
                {
                    currentFolder = Folder;
                    current = File.Exists(FilePath) ? JsonSerializer.Deserialize<SteamStore>(File.ReadAllText(FilePath)) : new SteamStore();
                }
                return current;
            }
        }

        internal void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
        }
    }
}
