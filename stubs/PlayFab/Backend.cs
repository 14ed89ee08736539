// Stand-in for the game's PlayFab title on the server: accounts, read-only data and statistics, kept in backend.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PlayFab
{
    internal sealed class BackendAccount
    {
        public string PlayFabId { get; set; }
        public string FacebookId { get; set; }
        public string CustomId { get; set; }
        public string FullName { get; set; }
        public string DisplayName { get; set; }
        public Dictionary<string, string> ReadOnlyData { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
    }

    internal sealed class BackendFile
    {
        public List<BackendAccount> Accounts { get; set; } = new List<BackendAccount>();
    }

    /// <summary>
    /// Loaded at first use after each scene start (a new scene also forgets who is logged in);
    /// written after each change.
    /// </summary>
    internal static class Backend
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true, PropertyNameCaseInsensitive = true };
        private static BackendFile _file;
        private static string _path;
        private static string _sessionId;

        static Backend()
        {
            UnityEngine.Engine.SceneReset += () =>
            {
                _file = null;
                _sessionId = null;
            };
        }

        public static List<BackendAccount> Accounts
        {
            get
            {
                if (_file == null) Load();
                return _file.Accounts;
            }
        }

        /// <summary>The logged-in player, or null.</summary>
        public static BackendAccount Player
        {
            get { return _sessionId == null ? null : Find(_sessionId); }
            set { _sessionId = value == null ? null : value.PlayFabId; }
        }

        public static BackendAccount Find(string playFabId)
        {
            return Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
        }

        /// <summary>A new account whose id (16 hex digits) is derived from the key it is found by.</summary>
        public static BackendAccount Create(string key)
        {
            string id;
            int attempt = 0;
            do
            {
                // The seed is the key on the first try and key#1, key#2 and so on after a
                // collision, so a key gets the same id in every fresh backend file, while PlayFab
                // assigns its ids itself.
                string seed = attempt == 0 ? key : key + "#" + attempt;
                id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(seed))).Substring(0, 16);
                attempt++;
            } while (Find(id) != null);

            BackendAccount account = new BackendAccount { PlayFabId = id };
            Accounts.Add(account);
            return account;
        }

        public static void Save()
        {
            if (_file == null) Load();
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(_file, Options));
        }

        private static void Load()
        {
            _path = Path.Combine(UnityEngine.Engine.DataFolder, "backend.json");
            _file = null;
            if (File.Exists(_path))
            {
                try
                {
                    _file = JsonSerializer.Deserialize<BackendFile>(File.ReadAllText(_path), Options);
                }
                catch (JsonException e)
                {
                    throw new InvalidDataException("Cannot read the backend file " + _path + ": " + e.Message, e);
                }
            }
            if (_file == null) _file = new BackendFile();
            if (_file.Accounts == null) _file.Accounts = new List<BackendAccount>();
            foreach (BackendAccount account in _file.Accounts)
            {
                if (account.ReadOnlyData == null) account.ReadOnlyData = new Dictionary<string, string>();
                if (account.Statistics == null) account.Statistics = new Dictionary<string, int>();
            }
        }
    }
}
