/*
 * Tests the client's network layer at two depths. One test runs UnityNetWork against a loopback
 * TcpListener and inspects the real bytes on the wire. The others feed framed bytes straight into
 * Protocol.Receive and drain them with Update. Every frame the helpers build is a 4-byte length in
 * BitConverter's byte order, followed by a body that starts with a one-byte message code. Text
 * messages add a 16-bit length before the TextProtocol bytes. Each test subscribes its handlers,
 * calls StartTime before feeding data, and calls GameFixture.Clear first and StopNetWork at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Framing on the wire, the receive queue and the dispatch of each message shape.
    /// </summary>
    [Collection("Game")]
    public class NetworkTests
    {
        /// <summary>
        /// Concatenates the parts into one body and prepends its length. For example, a code byte
        /// plus one int gives a body of 5 and a frame of 9 bytes.
        /// </summary>
        private static byte[] Frame(params byte[][] parts)
        {
            MemoryStream payload = new MemoryStream();
            foreach (byte[] p in parts)
            {
                payload.Write(p, 0, p.Length);
            }
            byte[] body = payload.ToArray();
            byte[] frame = new byte[body.Length + 4];
            Array.Copy(BitConverter.GetBytes(body.Length), frame, 4);
            Array.Copy(body, 0, frame, 4, body.Length);
            return frame;
        }

        /// <summary>
        /// Lets single bytes sit among the byte[] arguments passed to Frame.
        /// </summary>
        private static byte[] B(params byte[] b)
        {
            return b;
        }

        /// <summary>
        /// Writes the int in BitConverter's byte order, the same order the frame header uses.
        /// </summary>
        private static byte[] I(int v)
        {
            return BitConverter.GetBytes(v);
        }

        /// <summary>
        /// Builds a 64-byte, zero-padded UTF-8 name field like the one in the account record. A
        /// name longer than 64 bytes makes Array.Copy throw.
        /// </summary>
        private static byte[] Name(string s)
        {
            byte[] field = new byte[64];
            byte[] utf = Encoding.UTF8.GetBytes(s);
            Array.Copy(utf, field, utf.Length);
            return field;
        }

        /// <summary>
        /// Only the first mOffset bytes of mData hold the encoded message. The frame is
        /// [T_TEXTPROTOCOL][i16 mOffset][those bytes], the same shape the first test reads back
        /// from sendTextProtocol.
        /// </summary>
        private static byte[] Text(TextProtocol tp)
        {
            byte[] body = new byte[tp.mOffset];
            Array.Copy(tp.mData, body, tp.mOffset);
            return Frame(B((byte)ObneTra.ProtocolType.T_TEXTPROTOCOL), BitConverter.GetBytes((short)tp.mOffset), body);
        }

        /// <summary>
        /// Reads the 4-byte length, then exactly that many bytes, and returns the body without its
        /// header. The 5000 ms ReadTimeout makes an absent frame throw instead of blocking the test
        /// forever.
        /// </summary>
        private static byte[] ReadFrame(NetworkStream s)
        {
            byte[] head = new byte[4];
            s.ReadTimeout = 5000;
            s.ReadExactly(head, 0, 4);
            byte[] body = new byte[BitConverter.ToInt32(head, 0)];
            s.ReadExactly(body, 0, body.Length);
            return body;
        }

        /// <summary>
        /// Polls every 5 ms for up to 5 seconds and returns without error either way, so callers
        /// assert afterwards.
        /// </summary>
        private static void Until(Func<bool> cond)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            while (!cond() && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void RequestsAreFramedOnTheWireAndRepliesComeBackThroughTheReceiveThread()
        {
            GameFixture.Clear();
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint for the
            // client to dial.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                UnityNetWork net = UnityNetWork.Instance;
                net.IPAddress = "127.0.0.1";
                net.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                net.StartNetWork();
                // Blocks until StartNetWork has connected to the listener.
                TcpClient peer = listener.AcceptTcpClient();
                NetworkStream stream = peer.GetStream();
                Until(() => net.IsNetConnect());
                Assert.True(net.IsNetConnect());

                // A 300-byte request with a code in byte 0 and a marker in the last byte. The peer
                // must receive it unchanged once ReadFrame strips the 4-byte header.
                byte[] request = new byte[300];
                request[0] = (byte)PackageType.PT_C2S_GetBagData;
                request[299] = 0x7f;
                net.SendData(request);
                Assert.Equal(request, ReadFrame(stream));

                // A text request as GameClient sends it: [50][i16 mOffset][values], decoded back.
                TextProtocol tp = new TextProtocol("C2S_FamilyWater");
                tp.push(-7);
                tp.push("水 water");
                tp.push(123456);
                Assert.True(GameClient.Instance.sendTextProtocol(tp));
                byte[] text = ReadFrame(stream);
                Assert.Equal((byte)ObneTra.ProtocolType.T_TEXTPROTOCOL, text[0]);
                // The i16 equals the number of bytes after the first three, which are the one code
                // byte and the two length bytes.
                Assert.Equal(text.Length - 3, BitConverter.ToInt16(text, 1));
                List<TextProtocolData> values = new List<TextProtocolData>();
                Assert.Equal("C2S_FamilyWater", TextProtocol.decode(text, 3, text.Length - 3, values));
                Assert.Equal(new object[] { -7, "水 water", 123456 }, values.ConvertAll(v => v.mValue).ToArray());

                // The peer's reply reaches its handler on the next drain.
                int created = 0;
                net.MyProtocol.MyEvent.OnCreate += r => created = r;
                net.MyProtocol.StartTime();
                byte[] reply = Frame(B((byte)PackageType.PT_C2S_CreateRole), I(42));
                stream.Write(reply, 0, reply.Length);
                // Update runs inside the poll because the reply written by the peer is raised to
                // OnCreate on a drain. The 42 it carries must be what the handler receives.
                Until(() => { net.MyProtocol.Update(); return created != 0; });
                Assert.Equal(42, created);
                peer.Close();
            }
            finally
            {
                UnityNetWork.Instance.StopNetWork();
                listener.Stop();
            }
        }

        [Fact]
        public void EachMessageShapeReachesItsHandlerWithTheValuesWritten()
        {
            GameFixture.Clear();
            Protocol protocol = UnityNetWork.Instance.MyProtocol;
            ProtocolEvent ev = protocol.MyEvent;
            Account account = null;
            List<RepurchaseItem> items = null;
            byte[] maps = null;
            string textName = null;
            List<TextProtocolData> textValues = null;
            ServerInfoType infoType = 0;
            string info = null;
            ev.OnGetAccountInfo += a => account = a;
            ev.OnGetRepurchaseList += l => items = l;
            ev.OnGetMapList += d => maps = d;
            ev.mTextProtocols["S2C_Custom"] = (n, l) => { textName = n; textValues = l; };
            ev.OnTPGetServerInfo += (t, s) => { infoType = t; info = s; };

            // A record (pushed by the server): valid, name, gender, job, level, player index, money ...
            byte[] acc = new byte[145];
            // Offsets in the record: valid flag at 0, 64-byte name at 1-64, bytes 65 and 66, i16
            // level at 67, player index at 69 and money at 73. The rest of the 145 bytes stays
            // zero.
            acc[0] = 1;
            Array.Copy(Name("Hero"), 0, acc, 1, 64);
            acc[65] = 1;
            acc[66] = 1;
            Array.Copy(BitConverter.GetBytes((short)12), 0, acc, 67, 2);
            Array.Copy(I(9001), 0, acc, 69, 4);
            Array.Copy(I(500), 0, acc, 73, 4);
            // The map list is an i16 count of 2 followed by the ints 3 and 8. It is kept in a
            // variable because its handler's bytes are compared to it later.
            byte[] mapList = Frame(B((byte)PackageType.PT_C2S_GetMapList), BitConverter.GetBytes((short)2), I(3), I(8));
            TextProtocol custom = new TextProtocol("S2C_Custom");
            custom.push(5);
            custom.push("five");
            TextProtocol serverInfo = new TextProtocol("S2C_GetServerInfo");
            serverInfo.push(1);
            serverInfo.push("hello");

            protocol.StartTime();
            // All five frames are queued before a single Update. The repurchase body is an int
            // count of 2, then for each item a byte index followed by ints for type, ID and count,
            // as the asserts read them back.
            foreach (byte[] frame in new[]
            {
                Frame(B((byte)S2CProtocol.S2C_AccountInfo), acc),
                Frame(B((byte)PackageType.PT_C2S_GetRepurchaseList), I(2), B(1), I(2), I(1001), I(3), B(2), I(1), I(2002), I(1)),
                mapList, Text(custom), Text(serverInfo),
            })
            {
                protocol.Receive(frame, frame.Length);
            }
            protocol.Update();

            Assert.True(account.mValid);
            Assert.Equal("Hero", account.mMainRoleName);
            Assert.Equal(12, account.mLevel);
            Assert.Equal(9001, account.mPlayerIndex);
            Assert.Equal(500, account.mMoney);
            Assert.Equal(2, items.Count);
            Assert.Equal(new[] { 1, 2, 1001, 3 }, new[] { items[0].mIndex, items[0].mType, items[0].mID, items[0].mItemNum });
            Assert.Equal(new[] { 2, 1, 2002, 1 }, new[] { items[1].mIndex, items[1].mType, items[1].mID, items[1].mItemNum });
            // The raw handler gets the whole message, code byte included.
            Assert.Equal(mapList.AsSpan(4).ToArray(), maps);
            Assert.Equal("S2C_Custom", textName);
            Assert.Equal(new object[] { 5, "five" }, textValues.ConvertAll(v => v.mValue).ToArray());
            // S2C_GetServerInfo reaches the typed OnTPGetServerInfo event, with its first pushed
            // int as the type and its string as the text.
            Assert.Equal((ServerInfoType)1, infoType);
            Assert.Equal("hello", info);
            UnityNetWork.Instance.StopNetWork();
        }

        [Fact]
        public void SplitAndCoalescedReadsAreEachHandledWhole()
        {
            GameFixture.Clear();
            Protocol protocol = UnityNetWork.Instance.MyProtocol;
            List<int> seen = new List<int>();
            protocol.MyEvent.OnNotifyTaskOver += id => seen.Add(id);
            // Packs (id, x, y) into one int. For example, 7*1000 + 1 + 20 = 7021, with x = 1.5 and
            // y = 20.5 truncated by the casts.
            protocol.MyEvent.OnPlayerMoveTo += (id, x, y) => seen.Add(id * 1000 + (int)x + (int)y);
            protocol.StartTime();

            // One message in three reads, the first cutting the length header.
            byte[] move = Frame(B((byte)S2CProtocol.S2C_PlayerMoveTo), I(7), BitConverter.GetBytes(1.5f), BitConverter.GetBytes(20.5f));
            // The first read holds 2 of the 4 header bytes. The second completes the header and
            // adds 4 of the 13 body bytes, so nothing may be raised before the third read.
            protocol.Receive(move, 2);
            protocol.Update();
            protocol.Receive(move.AsSpan(2, 6).ToArray(), 6);
            protocol.Update();
            Assert.Empty(seen);
            protocol.Receive(move.AsSpan(8).ToArray(), move.Length - 8);
            protocol.Update();
            Assert.Equal(new[] { 7021 }, seen);

            // Two messages and the start of a third in one read; the rest of the third later.
            byte[] a = Frame(B((byte)S2CProtocol.S2C_NotifyTaskOver), I(11));
            byte[] b = Frame(B((byte)S2CProtocol.S2C_NotifyTaskOver), I(12));
            byte[] c = Frame(B((byte)S2CProtocol.S2C_NotifyTaskOver), I(13));
            // Only 3 bytes of c arrive here, cutting its length header, so a and b are raised in
            // order while c waits for the rest.
            byte[] read = new byte[a.Length + b.Length + 3];
            a.CopyTo(read, 0);
            b.CopyTo(read, a.Length);
            Array.Copy(c, 0, read, a.Length + b.Length, 3);
            protocol.Receive(read, read.Length);
            protocol.Update();
            Assert.Equal(new[] { 7021, 11, 12 }, seen);
            protocol.Receive(c.AsSpan(3).ToArray(), c.Length - 3);
            protocol.Update();
            Assert.Equal(new[] { 7021, 11, 12, 13 }, seen);

            // After EndTime nothing is raised, and what was queued or half received is dropped with the ended
            // session's handlers: only the next session's handler gets what comes after StartTime.
            protocol.Receive(a, a.Length);
            protocol.Receive(b, 5);
            protocol.EndTime();
            protocol.Update();
            protocol.MyEvent.OnNotifyTaskOver += id => seen.Add(id);
            protocol.StartTime();
            protocol.Receive(c, c.Length);
            protocol.Update();
            Assert.Equal(new[] { 7021, 11, 12, 13, 13 }, seen);
            UnityNetWork.Instance.StopNetWork();
        }

        [Fact]
        public void UnknownCodesAreLoggedAndSkipped()
        {
            GameFixture.Clear();
            Protocol protocol = UnityNetWork.Instance.MyProtocol;
            List<int> seen = new List<int>();
            protocol.MyEvent.OnNotifyTaskCancel += id => seen.Add(id);
            protocol.StartTime();
            TextProtocol unknownText = new TextProtocol("S2C_NoSuchName");
            unknownText.push(1);
            // The three frames with no handler (a code one below S2C_Ping, code 250 and an
            // unregistered text name) come before the valid cancel. If 77 arrives alone, each
            // unknown frame was passed over by its length without stopping the drain.
            byte[][] frames =
            {
                Frame(B((byte)(S2CProtocol.S2C_Ping - 1)), I(1)),
                Frame(B(250), I(2), I(3)),
                Text(unknownText),
                Frame(B((byte)S2CProtocol.S2C_NotifyTaskCancel), I(77)),
            };
            // Console output is captured in a StringWriter to check the log lines, and restored in
            // finally so later tests don't keep writing into it.
            StringWriter log = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(log);
            try
            {
                foreach (byte[] f in frames)
                {
                    protocol.Receive(f, f.Length);
                }
                protocol.Update();
            }
            finally
            {
                Console.SetOut(old);
            }
            Assert.Equal(new[] { 77 }, seen);
            Assert.Contains("unknown code " + ((int)S2CProtocol.S2C_Ping - 1), log.ToString());
            Assert.Contains("unknown code 250", log.ToString());
            Assert.Contains("unknown text protocol S2C_NoSuchName", log.ToString());
            UnityNetWork.Instance.StopNetWork();
        }
    }
}
