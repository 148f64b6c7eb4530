using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Services.Zalnovio.Device.LightController;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Device/Camera3D and Device/LightController: 3D scan files and light protocol rules.
    /// </summary>
    public class DeviceVisionTests
    {
        [Fact]
        public void CompressedZMap_SavedAndLoaded_GivesBackTheScan()
        {
            const int w = 300, h = 200;
            var heights = new ushort[w * h];
            var intensity = new ushort[w * h];
            for (int i = 0; i < heights.Length; i++)
            {
                heights[i] = (ushort)(i * 37 % 65521);
                intensity[i] = (ushort)(i % 256);
            }
            var zmap = new DCZMapData { DataWidth = w, DataHeight = h, XResolution = 0.01f, ZResolution = 0.002f, YResolution = 0.05f, Data = heights, Intensity = intensity };
            var path = Path.GetTempFileName();
            try
            {
                zmap.Save(path, ZMapDataSaveMode.Data | ZMapDataSaveMode.Intensity);
                Assert.True(DCZMapData.IsCompressedFile(path));

                var loaded = new DCZMapData();
                loaded.LoadFromFile(path);
                Assert.Equal(w, loaded.DataWidth);
                Assert.Equal(h, loaded.DataHeight);
                Assert.Equal(0.002f, loaded.ZResolution);
                Assert.Equal(0.05f, loaded.YResolution);
                Assert.Equal(heights, loaded.Data);
                Assert.Equal(intensity, loaded.Intensity);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PointCloud_SavedAsPcd_LoadsTheSamePoints()
        {
            var pcd = new PcdData { Width = 2, Height = 1, PointCount = 2 };
            pcd.Points.Add(new PcdPoint3D { X = 1.5f, Y = -2f, Z = 0.25f });
            pcd.Points.Add(new PcdPoint3D { X = 3f, Y = 4f, Z = -5.5f });
            var path = Path.GetTempFileName();
            try
            {
                pcd.Save(path);
                var loaded = new PcdData();
                loaded.LoadFromFile(path);
                Assert.Equal(2, loaded.PointCount);
                Assert.Equal(2, loaded.Points.Count);
                Assert.Equal(-2f, loaded.Points[0].Y);
                Assert.Equal(-5.5f, loaded.Points[1].Z);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PointCloud_ConvertedToHeightMap_GivesTheHeightsInResolutionSteps()
        {
            var pcd = new DcPcdData { Width = 2, Height = 2, PointCount = 4, XResolution = 0.1f, YResolution = 0.1f, ZResolution = 0.5f };
            foreach (var z in new[] { 1f, 2f, 0f, 3.5f })
            {
                pcd.Points.Add(new PcdPoint3D { Z = z });
            }

            var zmap = Image3DHelper.ConvertPcdToZmap(pcd);

            Assert.Equal(new ushort[] { 2, 4, 0, 7 }, zmap.Data);
        }

        [Fact]
        public void BinaryPointCloud_WhoseFirstDataByteIsALineFeed_LoadsTheSamePoints()
        {
            var floats = new[] { BitConverter.ToSingle(new byte[] { 10, 0, 0x80, 0x3F }, 0), 2f, 3f };
            var path = Path.GetTempFileName();
            try
            {
                using (var fs = File.Create(path))
                {
                    var header = Encoding.ASCII.GetBytes("VERSION 0.7\nFIELDS x y z\nSIZE 4 4 4\nTYPE F F F\nCOUNT 1 1 1\nWIDTH 1\nHEIGHT 1\nVIEWPOINT 0 0 0 1 0 0 0\nPOINTS 1\nDATA binary\n");
                    fs.Write(header, 0, header.Length);
                    foreach (var f in floats)
                    {
                        fs.Write(BitConverter.GetBytes(f), 0, 4);
                    }
                }

                var loaded = new PcdData();
                loaded.LoadFromFile(path);
                Assert.Single(loaded.Points);
                Assert.Equal(floats, new[] { loaded.Points[0].X, loaded.Points[0].Y, loaded.Points[0].Z });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AsciiPointCloud_LoadedWhereTheDecimalSeparatorIsAComma_ReadsTheDotDecimals()
        {
            var path = Path.GetTempFileName();
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                File.WriteAllText(path, "VERSION 0.7\nFIELDS x y z\nSIZE 4 4 4\nTYPE F F F\nCOUNT 1 1 1\nWIDTH 1\nHEIGHT 1\nVIEWPOINT 0 0 0 1 0 0 0\nPOINTS 1\nDATA ascii\n1.5 -2 0.25\n");
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var loaded = new PcdData();
                loaded.LoadFromFile(path);
                Assert.Equal(1.5f, loaded.Points[0].X);
                Assert.Equal(0.25f, loaded.Points[0].Z);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void HeightMap_SavedWhereTheDecimalSeparatorIsAComma_LoadsItsResolutions()
        {
            var zmap = new ZMapData { DataWidth = 2, DataHeight = 1, XResolution = 0.25f, ZResolution = 0.5f, YResolution = 1.5f, Data = new ushort[] { 3, 4 } };
            var path = Path.GetTempFileName();
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                zmap.Save(path, ZMapDataSaveMode.Z);
                var loaded = new ZMapData();
                loaded.LoadFromFile(path);
                Assert.Equal(0.25f, loaded.XResolution);
                Assert.Equal(0.5f, loaded.ZResolution);
                Assert.Equal(1.5f, loaded.YResolution);
                Assert.Equal(new ushort[] { 3, 4 }, loaded.Data);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void LightProtocol_TcpRange_TellsTcpFromSerial()
        {
            Assert.True(LightCommunicationProtocolEnum.TCP.IsTcpProtocol());
            Assert.True(LightCommunicationProtocolEnum.UserCustomTCP10.IsTcpProtocol());
            Assert.False(LightCommunicationProtocolEnum.UserCustomSerialPort10.IsTcpProtocol());
            Assert.True(LightCommunicationProtocolEnum.LHLMDSerialPort.IsSerialPortProtocol());
        }
    }
}
