using System.Collections.Generic;
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The hand-eye N-point calibration, whose fit the stand-in engine cannot make.
    /// </summary>
    public class HandEyeTests
    {
        public HandEyeTests()
        {
            _ = Engine.Instance;
        }

        [Fact]
        public void CalibNPointEnd_AnswersTheRobotNG_WhenTheNPointFitFails()
        {
            var nPoints = new Dictionary<int, PointPair>();
            for (int i = 0; i < 3; i++)
            {
                nPoints[i] = new PointPair { ImageX = 10 * i, ImageY = i * i, RobotX = i, RobotY = 5 * i };
            }

            new CalibProcessor().CalibNPointEnd(new CalibCommand("Calib,1,HNME,0,0,0,0,0"), new CheckerboardData(), new NPointData(),
                new VPImage8Gray(16, 16), false, ToolCalculateModelConstants.LeastSquares, false, 0, 0, nPoints,
                new Dictionary<int, PointData>(), false, out _, out _, out _, out _, out _, out string reply, out string error);

            Assert.Equal("rCalib,1,HNME,NG", reply);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void NPointData_IsNoLongerCalibratedAfterAFailedCalibration_AndStillLoadsASavedOne()
        {
            var saved = new NPointData { Calibrated = true }.Serialize();
            var nPoint = new NPointData();
            nPoint.Deserialize(saved);

            Assert.False(nPoint.Calibrate(new VPImage8Gray(16, 16), out _));
            Assert.False(nPoint.Calibrated);
            nPoint.Deserialize(saved);
            Assert.True(nPoint.Calibrated);
            Assert.NotNull(nPoint.Result);
        }
    }
}
