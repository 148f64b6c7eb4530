using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using WelmeFen;
using Xunit;

namespace DALMELIO.Algorithm.Wrapper.Tests
{
    /// <summary>
    /// What the tools hand the native engine and take back from it: regions in pixels, transforms
    /// in the engine's matrix, and the record the results are shown through. The engine itself is
    /// not here, so nothing below calls into it except the deep-learning availability check.
    /// </summary>
    public class NativeBridgeTests
    {
        [Fact]
        public void RoiIsHandedToTheEngineInPixelsAndReadBack()
        {
            var toPixel = new VPTransform(1, 0, 0, 1, 10, 20);
            var rect = new VPRectAffine(50, 60, 30, 40, 15);

            DalreNo_Structure_RegionTypeAndParam region = rect.VPGeometryToRegionParam(false, toPixel);

            Assert.Equal(DalreNo_Enum_RegionType.RotRectangle, region.Type);
            Assert.Equal(1, region.IsAdded);
            Assert.Equal(60f, region.RotRectangleParam.CenterX);
            Assert.Equal(80f, region.RotRectangleParam.CenterY);
            var back = Assert.IsType<VPRectAffine>(region.RegionParamToVPGeometry(new VPTransform(1, 0, 0, 1, -10, -20)));
            Assert.Equal(50, back.CenterX, 4);
            Assert.Equal(60, back.CenterY, 4);
            Assert.Equal(30, back.Width, 4);
        }

        [Fact]
        public void MasksCirclesAndOtherShapesGetTheirOwnRegionKinds()
        {
            DalreNo_Structure_RegionTypeAndParam mask = new VPCircle(5, 6, 7).VPGeometryToRegionParam(true, new VPTransform());
            DalreNo_Structure_RegionTypeAndParam line = new VPLineSegment(0, 0, 1, 1).VPGeometryToRegionParam(false, new VPTransform());

            Assert.Equal(DalreNo_Enum_RegionType.Circle, mask.Type);
            Assert.Equal(0, mask.IsAdded);
            Assert.Equal(360f, mask.CircleParam.AngleRange);
            Assert.Equal(DalreNo_Enum_RegionType.Invalid, line.Type);
            Assert.Null(line.RegionParamToVPGeometry(new VPTransform()));
        }

        [Fact]
        public void TransformSurvivesTheEngineMatrixBothWays()
        {
            var transform = new VPTransform(0.5, 2, -3, 4, 7, -8);

            VPTransform back = DALRENOHelper.StructureToVPTransform(DALRENOHelper.VPTransformToStructure(transform));

            back.Transform(3, 5, out double x, out double y);
            transform.Transform(3, 5, out double expectedX, out double expectedY);
            Assert.Equal(expectedX, x, 4);
            Assert.Equal(expectedY, y, 4);
        }

        [Fact]
        public void ResultRecordShowsGraphicsReadOnlyAndKeepsThemWhenSaved()
        {
            var record = new VPRecord { Name = "Result" };
            var changes = new List<RecordChangeMode>();
            record.RecordChanged += (r, mode, oldValue, newValue) => changes.Add(mode);
            var circle = new VPCircle(1, 2, 3);

            record.AddResultGraphic(new List<VPGeometry> { circle, null });
            var loaded = new VPRecord();
            loaded.Deserialize(XElement.Parse(record.Serialize().ToString()));

            Assert.False(circle.EnableEditROI);
            Assert.Equal(new[] { RecordChangeMode.AddResultGraphic }, changes.ToArray());
            var loadedCircle = Assert.IsType<VPCircle>(Assert.Single(loaded.ResultGraphics));
            Assert.Equal(3, loadedCircle.Radius);
        }

        [Fact]
        public void RecordPassesOnASpaceChangeOfItsImage()
        {
            var image = new VPImage8Gray(4, 4);
            var set = new VPRecord();
            set.SetImage(image);
            var built = new VPRecord(image, new List<RefGeometryBase>(), new List<VPGeometry>());
            var changes = new List<RecordChangeMode>();
            set.RecordChanged += (r, mode, oldValue, newValue) => changes.Add(mode);
            built.RecordChanged += (r, mode, oldValue, newValue) => changes.Add(mode);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            image.SetPixelToRootTransform(new VPTransform(1, 0, 0, 1, 5, 0));

            Assert.Equal(new[] { RecordChangeMode.ImageSpace, RecordChangeMode.ImageSpace }, changes.ToArray());
        }

        [Fact]
        public void DeepLearningToolsAreReportedUnavailableWithoutTheirLibrary()
        {
            Assert.False(DeepLearning_ToolBase.CheckToolCanInitialize("CPU"));
            Assert.False(DeepLearning_ToolBase.CheckToolCanInitialize("GPU"));
        }
    }
}
