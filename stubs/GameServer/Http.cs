// Stand-in for the game's servers (see Program.cs): the web side, a tiny HTTP/1.1 server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// GET only, one request per connection:
    ///   /static/Android/&lt;AccountType&gt;.txt   update note "version,url,force"
    ///   /static/serverlist.txt, /static/serverlist.txt2   server lists (header row, then id, name,
    ///       host, port, webapi, state, minVersion; tab separated)
    ///   /loginex?username=&amp;password=   web sign-in: the identify code, or 403 for an empty name or password
    ///   /res/&lt;path&gt;   a file of res/; /res/resEdition.unity3D is the version list built from res/
    ///       ("path\tMD5" a line; res/Resources is read locally by the client and not listed)
    /// </summary>
    internal class Http
    {
        public const string VERSION_LIST = "resEdition.unity3D";

        private Server mServer;
        private TcpListener mListener;

        public Http(Server server)
        {
            mServer = server;
        }

        public int Start(int port)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)mListener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            mListener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = mListener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    string line;
                    while ((line = reader.ReadLine()) != null && line != string.Empty)
                    {
                    }
                    if (requestLine == null)
                    {
                        return;
                    }
                    string target = requestLine.Split(' ')[1];
                    int query = target.IndexOf('?');
                    string path = Uri.UnescapeDataString(query < 0 ? target : target.Substring(0, query));
                    Dictionary<string, string> args = ParseQuery(query < 0 ? string.Empty : target.Substring(query + 1));
                    int status = 200;
                    byte[] body = Answer(path, args, ref status);
                    Console.WriteLine("http " + status + " " + target);
                    string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 403 ? "Forbidden" : "Not Found") +
                        "\r\nContent-Length: " + body.Length + "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (IOException)
            {
            }
        }

        private byte[] Answer(string path, Dictionary<string, string> args, ref int status)
        {
            string http = "http://127.0.0.1:" + mServer.HttpPort + "/";
            // The client adds a texture-format folder that it picks from the device (InitGame.Awake);
            // every format gets the same files.
            foreach (string format in new string[] { "IP_L/", "QS_L/", "RGBA16/", "RGBA32/" })
            {
                if (path.StartsWith("/res/" + format))
                {
                    path = "/res/" + path.Substring(5 + format.Length);
                }
            }
            if (path.StartsWith("/static/Android/") && path.EndsWith(".txt"))
            {
                return Encoding.UTF8.GetBytes("1.0," + http + ",0");
            }
            if (path == "/static/serverlist.txt" || path == "/static/serverlist.txt2")
            {
                string list = "id\tname\thost\tport\twebapi\tstate\tminVersion\n" +
                    "1\t本地服务器\t127.0.0.1\t" + mServer.GamePort + "\t" + http + "\t0\t\n";
                return Encoding.UTF8.GetBytes(list);
            }
            if (path == "/loginex")
            {
                string code = mServer.World.SignIn(Get(args, "username"), Get(args, "password"));
                if (code == null)
                {
                    status = 403;
                    return new byte[0];
                }
                return Encoding.UTF8.GetBytes(code);
            }
            if (path == "/res/" + VERSION_LIST)
            {
                return Encoding.UTF8.GetBytes(VersionList());
            }
            if (path.StartsWith("/res/") && !path.Contains(".."))
            {
                string file = Path.Combine(mServer.ResDir, path.Substring(5));
                if (File.Exists(file))
                {
                    return File.ReadAllBytes(file);
                }
            }
            status = 404;
            return new byte[0];
        }

        private string VersionList()
        {
            StringBuilder text = new StringBuilder();
            string root = Path.GetFullPath(mServer.ResDir);
            List<string> files = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                string name = Path.GetRelativePath(root, file).Replace('\\', '/');
                if (name.StartsWith("Resources/") || name == VERSION_LIST)
                {
                    continue;
                }
                using (FileStream stream = File.OpenRead(file))
                {
                    string md5 = Convert.ToHexString(MD5.HashData(stream));
                    text.Append(name).Append('\t').Append(md5).Append('\n');
                }
            }
            return text.ToString();
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }
            return args;
        }

        private static string Get(Dictionary<string, string> args, string key)
        {
            string value;
            return args.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
