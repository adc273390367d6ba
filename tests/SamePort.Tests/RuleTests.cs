/*
 * Checks the framing, reply and block rules of the device commands by driving them directly and
 * watching what they send. A small Probe subclass builds frames by hand to test the checksum, the
 * length field and reply gating. The other tests bind a UDP socket at the device endpoint, feed
 * blocks through disposeCorrectData or replies through examineArrayOrDispose, and read back the
 * request frames. Objects tied to the forms are created and called through the shared App fixture
 * with Get, Do or Post.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace SamePort.Tests
{
    /// <summary>
    /// The frame and block rules that the device panel's jobs rest on.
    /// </summary>
    [Collection("program")]
    public class RuleTests
    {
        readonly App app;
        /// <summary>
        /// Loopback endpoint that each socket test binds a UdpClient to, so requests from commands
        /// built with it can be read.
        /// </summary>
        readonly IPEndPoint device = new IPEndPoint(IPAddress.Parse("127.0.0.7"), 16098);

        public RuleTests(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Minimal command that fills its frame with a known pattern and keeps the payload of any
        /// accepted reply.
        /// </summary>
        class Probe : abCommand
        {
            public byte[] Payload;
            public int Length;

            public override void disposeSendArray()
            {
                // Writes the command byte and a big-endian length; data byte i is i*7 truncated to
                // a byte, so Length 4 gives 0, 7, 14, 21.
                sendArray[cmdid.cmd] = 0x83;
                sendArray[cmdid.len] = (byte)(Length >> 8);
                sendArray[cmdid.len + 1] = (byte)Length;
                for (int i = 0; i < Length; i++)
                    sendArray[cmdid.data + i] = (byte)(i * 7);
            }

            public override void disposeCorrectData(byte[] arr)
            {
                Payload = arr;
            }

            public byte[] Frame()
            {
                // The checksum pass runs after the body is written, then only the first sendLen
                // bytes are returned.
                disposeSendArray();
                disposeSendArrayXor();
                return sendArray.Take(sendLen).ToArray();
            }

            public void Sent()
            {
                sendValidFlag = true;
            }
        }

        [Fact]
        public void XorCoversBytesOneToTheDataEndAndLengthIsNPlusNineUpTo256()
        {
            Probe probe = new Probe { Length = 4 };
            byte[] frame = probe.Frame();
            // Four data bytes plus 9 bytes of framing give 13; the last byte is the XOR of bytes 1
            // to 11, leaving out the leading 0x23.
            Assert.Equal(13, frame.Length);
            Assert.Equal(0x23, frame[0]);
            Assert.Equal(frame.Skip(1).Take(11).Aggregate((x, y) => (byte)(x ^ y)), frame[12]);
            Assert.Equal(App.Frame(0x83, 0, 7, 14, 21), frame);

            // A length of 257 leaves the frame at the previous 13 bytes, while 256 is taken and
            // gives 256 + 9 = 265.
            probe.Length = 257;
            Assert.Equal(13, probe.Frame().Length);
            probe.Length = 256;
            Assert.Equal(265, probe.Frame().Length);
        }

        [Fact]
        public void OnlyOneReplyIsTakenPerSendUnlessRepliesAreTakenWithoutOne()
        {
            Probe probe = new Probe();
            string status = null;
            probe.StatusRetEvent += s => status = s;
            byte[] reply = App.Frame(0x83, 5, 6, 7);

            // Until Sent marks a request as sent, replies are ignored and no status is raised.
            probe.examineArrayOrDispose(reply);
            Assert.Null(status);
            probe.Sent();
            probe.examineArrayOrDispose(reply);
            Assert.Equal(new byte[] { 5, 6, 7 }, probe.Payload);
            Assert.Equal("有正确的返回数据", status);
            // The same reply after one has been accepted is dropped, so each send takes one reply.
            probe.Payload = null;
            probe.examineArrayOrDispose(reply);
            Assert.Null(probe.Payload);

            probe.Sent();
            // Eleven bytes, one short of the 12-byte reply, raise the length status and use up the
            // send, so the full reply after it is dropped.
            probe.examineArrayOrDispose(reply.Take(11).ToArray());
            Assert.Equal("长度不对", status);
            probe.examineArrayOrDispose(reply);
            Assert.Null(probe.Payload);

            // With this flag set, every reply is taken and the last payload wins.
            probe.sendValidFlag_noRequire = true;
            probe.examineArrayOrDispose(reply);
            probe.examineArrayOrDispose(App.Frame(0x83, 8));
            Assert.Equal(new byte[] { 8 }, probe.Payload);
        }

        static byte[] Block(byte value, int length)
        {
            return Enumerable.Repeat(value, length).ToArray();
        }

        static int Address(byte[] frame)
        {
            // Big-endian 32-bit address from bytes 2 to 5 of a request frame.
            return frame[2] << 24 | frame[3] << 16 | frame[4] << 8 | frame[5];
        }

        [Fact]
        public void ReadTakesRoundedUpBlocksAndKeepsOnlyTheRemainderOfTheLast()
        {
            using (UdpClient udp = new UdpClient(device))
            {
                IPEndPoint from = null;
                var read = app.Get(() => new readSystemInfoCONCMDNewFormRAW(app.Form5, app.Form1, app.Form1.socketTest, device));
                // Each 256-byte block makes the command request the next block 256 bytes further
                // on; after the third, Available shows no request was sent.
                for (int step = 0; step < 3; step++)
                {
                    read.disposeCorrectData(Block((byte)(step + 1), 256));
                    if (step < 2)
                        Assert.Equal(0x0801F400 + 256 * (step + 1), Address(udp.Receive(ref from)));
                }
                // The result is 600 bytes: two full blocks and only the first 88 bytes of the
                // third.
                Assert.Equal(Block(1, 256).Concat(Block(2, 256)).Concat(Block(3, 88)), read.StepsRecArray);
                Assert.Equal(0, udp.Available);
            }
        }

        [Fact]
        public void WriteSendsEveryBlockAsFullLengthFramesWithTheImageRemainderLast()
        {
            using (UdpClient udp = new UdpClient(device))
            {
                IPEndPoint from = null;
                app.Do(() => Form2.refreshCount = 1);
                byte[] image = app.Get(() => app.Form5.returnSystemInfoArray());
                var write = app.Get(() => new writeSystemInfoCONCMDNewFormRAW(app.Form5, app.Form1, app.Form1.socketTest, device));
                app.Do(() => write.sendMethodAndRecSimple());
                // Every write frame is 265 bytes with its data at offset 8; the third carries the
                // last 88 image bytes, and each 0x82, 1 reply moves to the next block.
                for (int step = 0; step < 3; step++)
                {
                    byte[] frame = udp.Receive(ref from);
                    Assert.Equal(265, frame.Length);
                    Assert.Equal(0x0801F400 + 256 * step, Address(frame));
                    Assert.Equal(image.Skip(256 * step).Take(256), frame.Skip(8).Take(image.Length - 256 * step > 256 ? 256 : 88));
                    if (step < 2)
                        write.examineArrayOrDispose(App.Frame(0x82, 1));
                }
                // Post is used where a message is expected, and TakeMessage then reads the
                // completion message.
                app.Post(() => write.examineArrayOrDispose(App.Frame(0x82, 1)));
                Assert.Equal("写入完成 !", app.TakeMessage());
            }
        }

        [Fact]
        public void EarlierVariantsSendToTheirDeviceAndRequestEveryBlockWithItsOwnChecksum()
        {
            using (UdpClient udp = new UdpClient(device))
            {
                IPEndPoint from = null;
                app.Do(() => Form2.refreshCount = 1);
                app.Get(() => new queryFacility2(app.Form2, app.Form1, app.Form1.socketTest, device)).sendMethodAndRecSimple();
                Assert.Equal(App.Frame(0xff), udp.Receive(ref from));

                var read = app.Get(() => new readSystemInfoCONCMDNewForm(app.Form5, app.Form1, app.Form1.socketTest, device));
                read.disposeCorrectData(Block(1, 256));
                byte[] frame = udp.Receive(ref from);
                Assert.Equal(0x0801F500, Address(frame));
                // This variant's request has its checksum, the XOR of bytes 1 to 7, at offset 8.
                Assert.Equal(new byte[] { 0x23, frame.Take(8).Skip(1).Aggregate((x, y) => (byte)(x ^ y)) }, new[] { frame[0], frame[8] });

                var info = app.Get(() => new readDeviceInfoCONCMD(app.Form2, app.Form1, app.Form1.socketTest, device));
                for (byte step = 1; step <= 3; step++)
                    info.disposeCorrectData(Block(step, 256));
                Assert.Equal(Block(1, 256).Concat(Block(2, 256)).Concat(Block(3, 88)), info.StepsRecArray);
            }
        }

        [Fact]
        public void ABadBlockShowsDataAbnormalAndStartsOverFromTheFirstBlock()
        {
            using (UdpClient udp = new UdpClient(device))
            {
                IPEndPoint from = null;
                var read = app.Get(() => new readSystemInfoCONCMDNewFormRAW(app.Form5, app.Form1, app.Form1.socketTest, device));
                read.disposeCorrectData(Block(1, 256));
                Assert.Equal(0x0801F500, Address(udp.Receive(ref from)));

                app.Post(() => read.disposeCorrectData(Block(2, 100)));
                Assert.Equal("数据异常 !", app.TakeMessage());
                // After the 100-byte block is rejected, the next block is stored from index 0 and
                // the second block is requested again, so reading starts over.
                read.disposeCorrectData(Block(9, 256));
                Assert.Equal(9, read.StepsRecArray[0]);
                Assert.Equal(0x0801F500, Address(udp.Receive(ref from)));
            }
        }
    }
}
