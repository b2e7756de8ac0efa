using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// Command line of the host: where the server stand-in listens, the data folder, the account, a phone.
    /// </summary>
    public class Options
    {
        public int GamePort = 8888;
        public int HttpPort = 8880;
        public string DataPath = "data";
        public string ResourcesRoot = "res/Resources";
        public string Account = "test";
        public string Password = "a";
        // --phone DEVICE: the player is an Android phone with that graphics device (its name picks the resource
        // subfolder, e.g. "Adreno 320" gives QS_L/); null plays the desktop player.
        public string Phone;

        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--game-port": o.GamePort = int.Parse(v); break;
                    case "--http-port": o.HttpPort = int.Parse(v); break;
                    case "--data": o.DataPath = v; break;
                    case "--resources": o.ResourcesRoot = v; break;
                    case "--user": o.Account = v; break;
                    case "--password": o.Password = v; break;
                    case "--phone": o.Phone = v; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }
    }
}
