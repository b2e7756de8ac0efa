using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The TCP connection to the game server. Each message goes both ways as
    /// [i32 little-endian payload length][payload], byte 0 of the payload being its code.
    /// A background thread connects and reads; what it reads goes to MyProtocol, whose queue the
    /// main thread handles once a frame.
    /// </summary>
    public class UnityNetWork
    {
        private static UnityNetWork m_self;
        public static UnityNetWork Instance
        {
            get
            {
                if (m_self == null)
                    m_self = new UnityNetWork();
                return m_self;
            }
        }

        private string mIPAddress = string.Empty;
        private int mPort;
        private string mResIPAddress = string.Empty;
        private string mAndroidIpAddress = string.Empty;
        private string mServerListUrl = string.Empty;
        // Exists from the start: GameClient.Init subscribes to its events before any connection.
        private Protocol mProtocol = new Protocol();
        private TcpClient mClient;
        private bool mConnected;

        public string IPAddress
        {
            get { return mIPAddress; }
            set { mIPAddress = value; }
        }
        public int Port
        {
            get { return mPort; }
            set { mPort = value; }
        }
        // Prefix of the resource URLs.
        public string ResIPAddress
        {
            get { return mResIPAddress; }
            set { mResIPAddress = value; }
        }
        public string AndroidIpAddress
        {
            get { return mAndroidIpAddress; }
            set { mAndroidIpAddress = value; }
        }
        public string ServerListUrl
        {
            get { return mServerListUrl; }
            set { mServerListUrl = value; }
        }
        public Protocol MyProtocol
        {
            get { return mProtocol; }
        }

        public bool IsNetConnect()
        {
            return mConnected;
        }

        /// <summary>
        /// Connects to IPAddress:Port on a background thread, which then reads until the
        /// connection ends. A connection that ends without StopNetWork is reported to MyProtocol
        /// as lost.
        /// </summary>
        public void StartNetWork()
        {
            TcpClient client = new TcpClient();
            mClient = client;
            Thread thread = new Thread(delegate() { receive(client); });
            thread.IsBackground = true;
            thread.Start();
        }

        public void StopNetWork()
        {
            TcpClient client = mClient;
            mClient = null;
            mConnected = false;
            if (client != null)
                client.Close();
        }

        public void SendData(byte[] data)
        {
            try
            {
                byte[] frame = new byte[data.Length + 4];
                Array.Copy(BitConverter.GetBytes(data.Length), 0, frame, 0, 4);
                Array.Copy(data, 0, frame, 4, data.Length);
                lock (this)
                {
                    mClient.GetStream().Write(frame, 0, frame.Length);
                }
            }
            catch (Exception e)
            {
                Debug.Log("SendData: " + e.Message);
            }
        }

        private void receive(TcpClient client)
        {
            bool connected = false;
            try
            {
                client.Connect(mIPAddress, mPort);
                connected = true;
                mConnected = client == mClient;
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[8192];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    mProtocol.Receive(buffer, count);
                }
            }
            catch (Exception e)
            {
                Debug.Log("NetWork: " + e.Message);
            }
            if (client == mClient)
            {
                mConnected = false;
                if (connected)
                    mProtocol.ConnectionLost();
            }
        }
    }
}
