using System.IO;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The saved login and settings, kept in config.txt under Application.persistentDataPath, one
    /// value a line: user name, password, last server ID, show other players (True/False). Read
    /// once when first used; a missing file gives no user, server -1 and players shown. Changes
    /// take effect at once in memory and are written by SaveConfig.
    /// </summary>
    public class ConfigManager
    {
        private static ConfigManager m_self = null;
        public static ConfigManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ConfigManager();
                }
                return m_self;
            }
        }

        public string Username = string.Empty;
        public string Password = string.Empty;
        public int ServerID = -1;
        public bool IsShowPlayer = true;

        private string ConfigPath
        {
            get { return Path.Combine(Application.persistentDataPath, "config.txt"); }
        }

        public ConfigManager()
        {
            if (File.Exists(ConfigPath))
            {
                string[] lines = File.ReadAllText(ConfigPath).Replace("\r", string.Empty).Split('\n');
                Username = lines[0];
                Password = lines[1];
                ServerID = int.Parse(lines[2]);
                IsShowPlayer = bool.Parse(lines[3]);
            }
        }

        public void SaveConfig()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(ConfigPath, Username + "\n" + Password + "\n" + ServerID + "\n" + IsShowPlayer + "\n");
        }
    }
}
