using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// Command line of the host: where the server stand-in listens, the data folder, the account, the phone.
    /// </summary>
    public class Options
    {
        public int GamePort = 8888;
        public int HttpPort = 8880;
        public string DataPath = "data";
        public string ResourcesRoot = "res/Resources";
        public string Account = "test";
        public string Password = "a";
        // The player is an Android phone, as the mobile build's users run it; --phone DEVICE names its graphics
        // device (the name picks the resource subfolder: "Adreno 320" gives QS_L/).
        public string Phone = "Adreno 320";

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
