using BraveTro;
using Xunit;

namespace BraveTro.Tests
{
    public class DataFrameTests
    {
        [Fact]
        public void ToManagedFix3DFlagsAPointClampedOnXEvenWhenYAndZAreInRange()
        {
            var frame = new ManagedDataFrameFloat3DStruct();
            frame.FrameInfo.DataInfo.DataFormat = DataFormatType.FloatPointCloud;
            frame.FrameInfo.DataInfo.XPixResolution = 1;
            frame.FrameInfo.DataInfo.YPixResolution = 1;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos = -10;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos = -10;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos = -10;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement = 0.001f;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement = 0.001f;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement = 0.001f;
            // X lies below its origin; Y and Z lie inside the fixed range.
            frame.Data = new[] { new DataPointFloat3DStruct { X = -20, Y = 1, Z = 2 } };

            var fix = frame.ToManagedFix3D();

            Assert.Equal(0, fix.Data[0].X);
            Assert.Equal(4, fix.Data[0].Mask & 4);
        }
    }
}
