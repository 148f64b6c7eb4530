using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Blob;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using WelmeFen;
using Xunit;

namespace DALMELIO.Algorithm.Wrapper.Tests
{
    /// <summary>
    /// Tool settings and calibrations are kept in the solution file as XML and must come back as
    /// they were saved.
    /// </summary>
    public class ToolSettingsTests
    {
        private static XElement ThroughText(XElement element)
        {
            return XElement.Parse(element.ToString());
        }

        [Fact]
        public void BlobSettingsComeBackWithTheirFiltersAndMorphologySteps()
        {
            var parameter = new BlobParameter { RefineBinaryImage = true };
            parameter.BinaryParam.BinaryType = DalreNo_Enum_BlobTool_ImageBinaryMethod.HardDynamic;
            parameter.BinaryParam.HardFixedParam.Threshold = 77;
            var area = (NumericBlobResultFilter<double>)BlobResultFilter.CreateFilter(BlobResultFilterType.Area);
            area.MinThreshold = 12.5;
            area.MaxThreshold = 900;
            var kind = (EnumBlobResultFilter<BlobType>)BlobResultFilter.CreateFilter(BlobResultFilterType.BlobType);
            kind.FilterValue = BlobType.Hole;
            kind.Include = false;
            parameter.ResultFilters.Add(area);
            parameter.ResultFilters.Add(kind);
            parameter.Morphs.Add(DalreNo_Enum_BlobTool_MorphologyOperatorType.Dilate_Vertical);
            parameter.Morphs.Add(DalreNo_Enum_BlobTool_MorphologyOperatorType.Erode_Horizontal);

            var loaded = new BlobParameter();
            loaded.Deserialize(ThroughText(parameter.Serialize()));

            Assert.True(loaded.RefineBinaryImage);
            Assert.Equal(DalreNo_Enum_BlobTool_ImageBinaryMethod.HardDynamic, loaded.BinaryParam.BinaryType);
            Assert.Equal(77, loaded.BinaryParam.HardFixedParam.Threshold);
            var loadedArea = Assert.IsType<NumericBlobResultFilter<double>>(loaded.ResultFilters[0]);
            Assert.Equal(12.5, loadedArea.MinThreshold);
            Assert.Equal(900, loadedArea.MaxThreshold);
            var loadedKind = Assert.IsType<EnumBlobResultFilter<BlobType>>(loaded.ResultFilters[1]);
            Assert.Equal(BlobType.Hole, loadedKind.FilterValue);
            Assert.False(loadedKind.Include);
            Assert.Equal(new[] { DalreNo_Enum_BlobTool_MorphologyOperatorType.Dilate_Vertical, DalreNo_Enum_BlobTool_MorphologyOperatorType.Erode_Horizontal }, loaded.Morphs.ToArray());
        }

        [Fact]
        public void SavedCheckerboardCalibrationReloadsItsTransformAndPointPairs()
        {
            var result = new CheckerBoardResult { RMS = 0.25, PointDist = 2, CodeSkipInBoard = 4, MapType = CheckerBoardMapType.Affine };
            result.Transform_Img2Calibed_Array = new double[,] { { 2, 0, 10 }, { 0, 3, -5 }, { 0, 0, 1 } };
            result.ImgPoints.Add(new VPPoint(100, 200));
            result.BoardPoints.Add(new VPPoint(1, 2));

            var loaded = new CheckerBoardResult();
            loaded.Deserialize(ThroughText(result.Serialize()));

            Assert.Equal(0.25, loaded.RMS);
            Assert.Equal(CheckerBoardMapType.Affine, loaded.MapType);
            Assert.Equal(1, loaded.Transform_Img2Calibed_Array[2, 2]);
            loaded.Transform_Img2Calibed.Transform(1, 1, out double x, out double y);
            Assert.Equal(12, x, 9);
            Assert.Equal(-2, y, 9);
            Assert.Equal(200, loaded.ImgPoints.Single().Y);
            Assert.Equal(1, loaded.BoardPoints.Single().X);
        }

        [Fact]
        public void BlobContourKeepsAllItsPointsWhenSaved()
        {
            var blob = new BlobSingleResult { ContourPoints = new UnmanagedArray<DPoint>(3) };
            blob.ContourPoints[2] = new DPoint(7, 8);
            var result = new BlobResult();
            result.Items.Add(blob);

            var loaded = new BlobResult();
            loaded.Deserialize(ThroughText(result.Serialize()));

            var points = loaded.Items.Single().ContourPoints;
            Assert.Equal(3, points.Length);
            Assert.Equal(8, points[2].Y);
        }

        [Fact]
        public void NPointTransformReloadsUnderACommaDecimalCulture()
        {
            var saved = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var result = new NPointResult { Transform = new VPTransform(0.5, 0, 0, 1.5, 10.25, -3) };

                var loaded = new NPointResult();
                loaded.Deserialize(ThroughText(result.Serialize()));

                loaded.Transform.Transform(2, 2, out double x, out double y);
                Assert.Equal(11.25, x, 9);
                Assert.Equal(0, y, 9);
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void EdgePatternModelWithAnEmptyFineArrayLoadsAgain()
        {
            var model = new EdgePatternModel
            {
                CoarseProbes = new DalreNo_Structure_EdgePatternNewTool_Probe[0],
                CoarseDisplayPoints = new VPPoint[0],
                FineFieldArrayLow = new int[0],
                FineFieldArrayHigh = new[] { 4, 5 },
                FineDipoleIndicesLow = new int[0],
                FineDipoleIndicesHigh = new int[0],
                FineDipolesLow = new DalreNo_Structure_EdgePatternNewTool_Dipole[0],
                FineDipolesHigh = new DalreNo_Structure_EdgePatternNewTool_Dipole[0],
                FineDisplayPoints = new VPPoint[0],
            };

            var loaded = new EdgePatternModel();
            loaded.Deserialize(ThroughText(model.Serialize()));

            Assert.Empty(loaded.FineFieldArrayLow);
            Assert.Equal(new[] { 4, 5 }, loaded.FineFieldArrayHigh);
        }
    }
}
