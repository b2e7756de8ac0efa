using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// The receive side of UnityNetWork (Protocol.cs holds the message records; this file the
    /// class itself). The network thread hands in the bytes it reads; they are cut into whole
    /// messages and queued. Between StartTime and EndTime, Update raises the queued messages as
    /// MyEvent's events on the main thread, once a frame.
    /// </summary>
    public class Protocol
    {
        private ProtocolEvent mEvent = new ProtocolEvent();
        // Whole messages (code at byte 0); null marks a lost connection.
        private Queue<byte[]> mMessages = new Queue<byte[]>();
        // Received bytes not yet forming a whole frame.
        private byte[] mBuffer = new byte[8192];
        private int mReceived;
        private bool mStarted;

        public ProtocolEvent MyEvent
        {
            get { return mEvent; }
        }

        public void StartTime()
        {
            mStarted = true;
        }

        /// <summary>
        /// Stops handling messages; whatever is queued or half received is dropped, and so are the
        /// handlers of the session that ends (the next GameClient's Init subscribes anew).
        /// </summary>
        public void EndTime()
        {
            lock (mMessages)
            {
                mEvent = new ProtocolEvent();
                mStarted = false;
                mMessages.Clear();
                mReceived = 0;
            }
        }

        /// <summary>
        /// Network thread: appends count bytes and queues every whole frame
        /// [i32 payload length][payload] they complete.
        /// </summary>
        public void Receive(byte[] data, int count)
        {
            lock (mMessages)
            {
                if (mReceived + count > mBuffer.Length)
                    Array.Resize(ref mBuffer, Math.Max(mBuffer.Length * 2, mReceived + count));
                Array.Copy(data, 0, mBuffer, mReceived, count);
                mReceived += count;

                int start = 0;
                while (mReceived - start >= 4)
                {
                    int length = BitConverter.ToInt32(mBuffer, start);
                    if (mReceived - start - 4 < length)
                        break;
                    byte[] message = new byte[length];
                    Array.Copy(mBuffer, start + 4, message, 0, length);
                    mMessages.Enqueue(message);
                    start += 4 + length;
                }
                Array.Copy(mBuffer, start, mBuffer, 0, mReceived - start);
                mReceived -= start;
            }
        }

        /// <summary>
        /// Network thread: the connection ended without StopNetWork.
        /// </summary>
        public void ConnectionLost()
        {
            lock (mMessages)
            {
                mMessages.Enqueue(null);
            }
        }

        /// <summary>
        /// Main thread, once a frame: raises every queued message in arrival order. A lost
        /// connection is handled like a broken session, by GameClient.ReConnect.
        /// </summary>
        public void Update()
        {
            while (mStarted)
            {
                byte[] message;
                lock (mMessages)
                {
                    if (mMessages.Count == 0)
                        return;
                    message = mMessages.Dequeue();
                }
                if (message == null)
                {
                    GameClient.Instance.ReConnect();
                    return;
                }
                mEvent.Dispatch(message);
            }
        }
    }
}
