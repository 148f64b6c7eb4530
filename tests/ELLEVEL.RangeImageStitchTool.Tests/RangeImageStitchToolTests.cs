using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro3D;
using MathNet.Numerics.LinearAlgebra;
using Xunit;

namespace ELLEVEL.Tests
{
    public class RangeImageStitchToolTests
    {
        private static CogImage16Range RangeImage()
        {
            return new CogImage16Range(new CogImage16Grey(8, 8), null, new Cog3DTransformLinear());
        }

        // Feature 1024 (the operator's SfNextSf) is not in the licence service's default profile,
        // so a calibrated run ends in the operator's own not-licensed message.
        [Fact]
        public void CalibratedRunWithoutLicenceEndsInTheOperatorsMessage()
        {
            var tool = new RangeImageStitchTool { InputImage = RangeImage(), InputImage2 = RangeImage() };
            tool.Operator.TransModel1 = true;
            tool.Operator.TransModel2 = true;
            using (var editor = new RangeImageStitchEditV2 { Subject = tool })
            {
                tool.Run();

                Assert.Same(tool, editor.Subject);
            }

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("缺少License!", tool.RunStatus.Message);
            Assert.Null(tool.Result.OutputStitchImage);
        }

        [Fact]
        public void RunWithoutInputImagesIsAnErrorAndUncalibratedRunReportsIt()
        {
            var tool = new RangeImageStitchTool();
            tool.Run();
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);

            tool.InputImage = RangeImage();
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("Imagenulll", tool.RunStatus.Message);
        }

        // The result a successful stitch leaves carries an empty message; an uncalibrated run after
        // it still reports the error.
        [Fact]
        public void UncalibratedRunAfterASuccessfulOneIsAnError()
        {
            var tool = new RangeImageStitchTool { InputImage = RangeImage(), InputImage2 = RangeImage() };
            tool.Result = new RangeImageStitchResults { Message = "", OutputStitchImage = RangeImage() };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Null(tool.Result.OutputStitchImage);
        }

        [Fact]
        public void PixelsStrictlyInsideARegionBecomePlaneToolPoints()
        {
            var region = new CogPolygon();
            region.AddVertex(2, 2, 0);
            region.AddVertex(6, 2, 1);
            region.AddVertex(6, 6, 2);
            region.AddVertex(2, 6, 3);
            var planeTool = new PlaneEstimatorTool();
            int before = planeTool.Points.Count;

            new RangeImageStitchTool().PushPointsInRegion2PlaneTool(RangeImage(), ref planeTool, region);

            // Pixels 3..5 on each axis; those on the outline (2) are left out.
            Assert.Equal(before + 9, planeTool.Points.Count);
            Assert.Equal(3, planeTool.Points[before].X);
            Assert.Equal("point", planeTool.PointSpaceName);
        }

        [Fact]
        public void CalcTransformationRecoversARigidMotion()
        {
            var source = new List<Vector<double>>();
            var target = new List<Vector<double>>();
            foreach (var p in new[] { new[] { 0.0, 0, 0 }, new[] { 4.0, 0, 0 }, new[] { 0.0, 3, 0 }, new[] { 0.0, 0, 2 }, new[] { 1.0, 2, 5 } })
            {
                source.Add(Vector<double>.Build.DenseOfArray(p));
                // A quarter turn about Z, then a shift by (1, 2, 3).
                target.Add(Vector<double>.Build.DenseOfArray(new[] { -p[1] + 1, p[0] + 2, p[2] + 3 }));
            }

            new RangeImageStitchProcess().CalcTransformation(source, target, out Matrix<double> m);

            var expected = Matrix<double>.Build.DenseOfArray(new double[,] { { 0, -1, 0, 1 }, { 1, 0, 0, 2 }, { 0, 0, 1, 3 }, { 0, 0, 0, 1 } });
            Assert.True((m - expected).FrobeniusNorm() < 1e-9, m.ToString());
        }
    }
}
