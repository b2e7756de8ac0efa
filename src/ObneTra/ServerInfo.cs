/*
 * Holds one server entry: ID, name, IP, port, web API URL, state and minimum version.
 */
namespace ObneTra
{
    class ServerInfo
    {
        public int mID;
        public string mName;
        public string mIP;
        public int mPort;        
        public string mWebAPIUrl;
        public int state;
        public string MinVersion;
    }
}
