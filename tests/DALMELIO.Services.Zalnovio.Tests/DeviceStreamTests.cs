using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// The framed TCP stream, 3D map saving and the serial port parameters.
    /// </summary>
    public class DeviceStreamTests
    {
        /// <summary>
        /// One frame as the stream sender writes it: four 0xA5, the length, the payload, four 0xE6.
        /// </summary>
        private static byte[] Frame(params byte[] payload)
        {
            return new byte[] { 165, 165, 165, 165 }.Concat(BitConverter.GetBytes(payload.Length))
                .Concat(payload).Concat(new byte[] { 230, 230, 230, 230 }).ToArray();
        }

        /// <summary>
        /// Runs a stream server on loopback, lets a plain socket write the given pieces with a
        /// pause between them, and returns the first <paramref name="count"/> payloads received.
        /// </summary>
        private static byte[][] ReceiveOverStream(int count, params byte[][] pieces)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new ServerStream { IP = "127.0.0.1", Port = port };
            var received = new BlockingCollection<byte[]>();
            server.DataReceivedDataStream += (sender, data) => received.Add(data);
            server.Start();
            try
            {
                using (var peer = new TcpClient())
                {
                    peer.NoDelay = true;
                    peer.Connect(IPAddress.Loopback, port);
                    var stream = peer.GetStream();
                    foreach (var piece in pieces)
                    {
                        stream.Write(piece, 0, piece.Length);
                        Thread.Sleep(200);
                    }
                    var payloads = new byte[count][];
                    for (int i = 0; i < count; i++)
                    {
                        Assert.True(received.TryTake(out payloads[i], 5000), "payload " + i + " not received");
                    }
                    return payloads;
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void StreamServer_TwoFramesInOneWrite_DeliversBothPayloads()
        {
            var payloads = ReceiveOverStream(2, Frame(1, 2, 3).Concat(Frame(4, 5, 6, 7)).ToArray());
            Assert.Equal(new byte[] { 1, 2, 3 }, payloads[0]);
            Assert.Equal(new byte[] { 4, 5, 6, 7 }, payloads[1]);
        }

        [Fact]
        public void StreamServer_AFrameWrittenWithThePartOfTheNext_DeliversBothPayloads()
        {
            var second = Frame(4, 5, 6, 7, 8, 9, 10, 11, 12, 13);
            var payloads = ReceiveOverStream(2,
                Frame(1, 2, 3).Concat(second.Take(10)).ToArray(),
                second.Skip(10).ToArray());
            Assert.Equal(new byte[] { 1, 2, 3 }, payloads[0]);
            Assert.Equal(new byte[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, payloads[1]);
        }

        [Fact]
        public void StreamServer_APeerThatCloses_IsRemoved()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new ServerStream { IP = "127.0.0.1", Port = port };
            var added = new ManualResetEventSlim();
            var removed = new ManualResetEventSlim();
            server.ClientAdded += client => added.Set();
            server.ClientRemoved += client => removed.Set();
            server.Start();
            try
            {
                using (var peer = new TcpClient())
                {
                    peer.Connect(IPAddress.Loopback, port);
                    Assert.True(added.Wait(5000));
                }
                Assert.True(removed.Wait(5000));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// A fast save of a height map: once DoSave returns, the file is whole and can be read.
        /// </summary>
        [Fact]
        public void ZmapFastSave_FileIsCompleteWhenDoSaveReturns()
        {
            const int width = 1000, height = 1000;
            var data = new ushort[width * height];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (ushort)(i % 60000);
            }
            var image = new Mock<IImage3DData>();
            image.Setup(i => i.Data).Returns(data);
            image.Setup(i => i.Width).Returns(width);
            image.Setup(i => i.Height).Returns(height);
            image.Setup(i => i.XResolution).Returns(1f);
            image.Setup(i => i.YResolution).Returns(1f);
            image.Setup(i => i.ZResolution).Returns(1f);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zmap");
            try
            {
                new ZmapInfo { FilePath = path, Image3DData = image.Object }.DoSave(true);

                string[] lines;
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode))
                {
                    lines = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                Assert.Equal(height + 1, lines.Length);
                Assert.Equal(string.Join(",", data.Skip((height - 1) * width).Take(width)), lines[height]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
