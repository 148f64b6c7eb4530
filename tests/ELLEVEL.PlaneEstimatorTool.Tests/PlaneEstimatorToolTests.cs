using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro3D;
using PlaneEstimation;
using Xunit;

namespace ELLEVEL.Tests
{
    public class PlaneEstimatorToolTests
    {
        // A range image whose heights lie on z = 100 + 2x + 3y, every pixel valid.
        private static CogImage16Range TiltedRangeImage(int size)
        {
            var pixels = new CogImage16Grey(size, size);
            var heights = new short[size * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++) heights[y * size + x] = (short)(100 + 2 * x + 3 * y);
            Marshal.Copy(heights, 0, pixels.Get16GreyPixelMemory(CogImageDataModeConstants.Write, 0, 0, size, size).Scan0, heights.Length);
            return new CogImage16Range(pixels, null, new Cog3DTransformLinear());
        }

        private static List<CogPointMarker> Markers(params double[] xy)
        {
            var markers = new List<CogPointMarker>();
            for (int i = 0; i < xy.Length; i += 2) markers.Add(new CogPointMarker { X = xy[i], Y = xy[i + 1] });
            return markers;
        }

        // Feature 2048 is not in the licence service's default profile, so the run ends in the
        // operator's own not-licensed message. The editor is not created here: its
        // InitializeComponent reads the obfuscated string table and the missing .resx.
        [Fact]
        public void RunWithoutLicenceEndsInTheOperatorsMessage()
        {
            var tool = new PlaneEstimatorTool { InputImage = TiltedRangeImage(60) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("没有平面算子的License！请与VSPD联系。", tool.RunStatus.Message);
            Assert.Null(tool.Result.Plane);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new PlaneEstimatorTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        // As a job file does: a configured tool is saved and loaded again, and keeps its points,
        // point space, look method, neighbourhood and fit settings; a loaded point that is moved
        // still marks the tool changed.
        [Fact]
        public void SavedAndLoadedToolKeepsItsSettings()
        {
            var tool = new PlaneEstimatorTool
            {
                Points = Markers(10, 10, 40, 10, 10, 40),
                PointSpaceName = "@",
                Zlookmethod = ZLookMethod.SinglePixel,
                Neighthoodx = 7,
                Neighthoody = 9,
            };
            tool.Operator.Robustfittechnique = RobustFitTechnique.OptimizeRMS;
            tool.Operator.Param = 0.5;

            // The operator's licence service is not serializable, so it is written as a reference
            // to the running service; everything else goes through the tool's own serialization.
            var selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(LicenseService), new StreamingContext(StreamingContextStates.All), new RunningLicenseService());
            var formatter = new BinaryFormatter { SurrogateSelector = selector };
            var stream = new MemoryStream();
            formatter.Serialize(stream, tool);
            stream.Position = 0;
            var loaded = (PlaneEstimatorTool)formatter.Deserialize(stream);

            Assert.Equal(new[] { 10.0, 40.0, 10.0 }, loaded.Points.ConvertAll(p => p.X));
            Assert.Equal(new[] { 10.0, 10.0, 40.0 }, loaded.Points.ConvertAll(p => p.Y));
            Assert.Equal("@", loaded.PointSpaceName);
            Assert.Equal(ZLookMethod.SinglePixel, loaded.Zlookmethod);
            Assert.Equal(7, loaded.Neighthoodx);
            Assert.Equal(9, loaded.Neighthoody);
            Assert.Equal(RobustFitTechnique.OptimizeRMS, loaded.Operator.Robustfittechnique);
            Assert.Equal(0.5, loaded.Operator.Param);

            // A loaded point that is moved tells the tool its points changed.
            long flags = 0;
            loaded.Changed += (s, e) => flags |= e.StateFlags;
            loaded.Points[0].X = 20;
            Assert.NotEqual(0, flags & PlaneEstimatorTool.SfPoints);
        }

        // A copy of a tool whose points are given in another space reads them in that space too.
        [Fact]
        public void CopiedToolKeepsItsPointSpace()
        {
            var tool = new PlaneEstimatorTool { Points = Markers(10, 10, 40, 10, 10, 40), PointSpaceName = "@" };

            var copy = (PlaneEstimatorTool)((ICloneable)tool).Clone();

            Assert.Equal("@", copy.PointSpaceName);
            Assert.Equal(new[] { 10.0, 40.0, 10.0 }, copy.Points.ConvertAll(p => p.X));
        }

        private class RunningLicenseService : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) { }
            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) => LicenseService.Instance;
        }

        [Fact]
        public void EstimatorFitsThePlaneThroughTheNeighbourhoodsOfThePoints()
        {
            string message = null;
            Cog3DPlane plane = PlaneEstimator.Estimator(TiltedRangeImage(60), Markers(10, 10, 40, 10, 10, 40), "@CropRectMapSpace",
                ZLookMethod.Neighborhood, 3, 3, RobustFitTechnique.AllPoints, 1, 0, out double rms, out int used, ref message);

            Assert.Equal("", message);
            Assert.Equal(27, used);
            Assert.Equal(0, rms, 6);
            double n = Math.Sqrt(14);
            Assert.Equal(-2 / n, plane.Normal.X, 9);
            Assert.Equal(-3 / n, plane.Normal.Y, 9);
            Assert.Equal(1 / n, plane.Normal.Z, 9);
            Assert.Equal(100 / n, plane.Offset, 6);
        }

        [Fact]
        public void OptimizeRmsDropsTheFarthestSampleUntilTheFitIsGoodEnough()
        {
            CogImage16Range image = TiltedRangeImage(60);
            var spike = new short[] { 1000 };
            Marshal.Copy(spike, 0, image.GetPixelData().Get16GreyPixelMemory(CogImageDataModeConstants.Write, 30, 30, 1, 1).Scan0, 1);
            string message = null;

            Cog3DPlane plane = PlaneEstimator.Estimator(image, Markers(10, 10, 40, 10, 10, 40, 40, 40, 30, 30), "@CropRectMapSpace",
                ZLookMethod.SinglePixel, 1, 1, RobustFitTechnique.OptimizeRMS, 0.5, 0, out double rms, out int used, ref message);

            Assert.Equal(4, used);
            Assert.Equal(0, rms, 6);
            Assert.Equal(100 / Math.Sqrt(14), plane.Offset, 6);
        }

        [Fact]
        public void FewerThanThreeSamplesGiveNoPlane()
        {
            string message = null;
            // Pixel 0 is outside the accepted range, so only one point yields a sample.
            Cog3DPlane plane = PlaneEstimator.Estimator(TiltedRangeImage(60), Markers(0, 0, 20, 20, 0, 40), "@CropRectMapSpace",
                ZLookMethod.SinglePixel, 1, 1, RobustFitTechnique.AllPoints, 1, 0, out double rms, out int used, ref message);

            Assert.Null(plane);
            Assert.Equal(-1, rms);
            Assert.Equal("没有找到3个点!", message);
        }
    }
}
