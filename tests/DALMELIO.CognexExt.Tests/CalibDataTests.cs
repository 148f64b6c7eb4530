using DALMELIO.CognexExt.Models.Atoms.Guide.Calibration;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// Hand-eye calibration data: without distortion correction only the N-point stage is used.
    /// </summary>
    public class CalibDataTests
    {
        [Fact]
        public void WithoutDistortionCorrection_TheDataIsCalibratedOnceTheNPointStageIs()
        {
            var data = new CalibData();
            var nPoint = ((NPointData)data.NPoint).Tool.Calibration;
            nPoint.AddPointPair(0, 0, 0, 0);
            nPoint.AddPointPair(10, 0, 1, 0);
            nPoint.AddPointPair(0, 10, 0, 1);
            nPoint.Calibrate();

            Assert.True(data.Calibrated);
        }
    }
}
