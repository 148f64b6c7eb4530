using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Procedure/Atoms LogicalOperation, Guide and HandEye: bool logic of a flow, the robot guide pose
    /// and the calibration command protocol.
    /// </summary>
    public class AtomsGuideHandEyeTests
    {
        public AtomsGuideHandEyeTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
        }

        private static Point P(double x, double y, double r) => new Point { X = x, Y = y, Rotation = r };

        [Fact]
        public void LogicalOperation_AndOr_PublishEachItemResult()
        {
            var atom = new AtomLogicalOperation();
            atom.InitAtom(null, 0);
            var setting = (AtomLogicalOperationToolSetting)atom.Setting;
            setting.AddItem(LogicalOperationMethodEnums.And);
            setting.AddItem(LogicalOperationMethodEnums.OR);
            var and = setting.Items[0];
            var or = setting.Items[1];
            ((EditParameterBase)and.OperationParameter).Add("True");
            ((EditParameterBase)and.OperationParameter).Add("False");
            ((EditParameterBase)or.OperationParameter).Add("False");
            ((EditParameterBase)or.OperationParameter).Add("True");

            Assert.True(atom.Run(false));
            Assert.NotEqual(and.Name, or.Name);
            Assert.Equal(false, atom.OutputItems.GetValueByName(and.Name));
            Assert.Equal(true, atom.OutputItems.GetValueByName(or.Name));
        }

        [Fact]
        public void Grab_WorkpieceMovedAndTurned_GivesTurnedGrabPose()
        {
            // Taught: part at (100,100,0°), grab 10 to its right at 30°. Now the part is at (105,97) turned 90°.
            var grab = GuideAlgorithm.Grab(P(105, 97, 90), P(100, 100, 0), P(110, 100, 30), P(0, 0, 0),
                RotateDirection.CCW, out var relative);

            Assert.Equal(105, grab.X, 9);
            Assert.Equal(107, grab.Y, 9);
            Assert.Equal(120, grab.Rotation, 9);
            Assert.Equal(-5, relative.X, 9);
            Assert.Equal(7, relative.Y, 9);
            Assert.Equal(90, relative.Rotation, 9);
        }

        [Fact]
        public void Grab_ClockwiseRobot_SubtractsAngleAndOffsetRotation()
        {
            var grab = GuideAlgorithm.Grab(P(105, 97, 100), P(100, 100, 0), P(110, 100, 30), P(1, 2, 10),
                RotateDirection.CW, out _);

            Assert.Equal(106, grab.X, 9);
            Assert.Equal(109, grab.Y, 9);
            Assert.Equal(-60, grab.Rotation, 9);
        }

        [Fact]
        public void RobotCommand_SelectsItsStepAndGetsItsReply()
        {
            var start = new CalibStep(1, CalibCommandBuilderHelper.GenerateStartCommand("1", "0"));
            var sub = new CalibStep(2, CalibCommandBuilderHelper.GenerateSubCameraCommand("1", "1", "[X]", "[Y]", "[R]"));

            var received = new CalibCommand("Calib,1,HBF,1,0,200.5,30.5,30\0\0");

            Assert.True(sub.IsMatchCommand(received));
            Assert.False(start.IsMatchCommand(received));
            Assert.False(sub.IsMatchCommand(new CalibCommand("Calib,1,HBF,2,0,200.5,30.5,30")));
            Assert.Equal("200.5", received.X);
            Assert.Equal("rCalib,1,HBF,OK", received.ToReturnCommand(true));
            Assert.Equal("rCalib,1,HBF,NG", received.ToReturnCommand());
        }

        [Fact]
        public void NPointCommand_MirrorsOnlyItsAxes_AndSetterRebuildsCommand()
        {
            var cmd = new CalibCommand("Calib,1,HNMX,1,3,10,20,0");
            Assert.True(cmd.IsNPointCommand);
            Assert.True(cmd.NeedMirrorX);
            Assert.False(cmd.NeedMirrorY);
            Assert.False(cmd.NeedMirrorR);
            Assert.False(new CalibCommand("Calib,1,HNME,1,0,0,0,0").IsNPointCommand);

            cmd.Y = "25.5";
            Assert.Equal("Calib,1,HNMX,1,3,10,25.5,0", cmd.Command);
        }

        [Fact]
        public void NPointCommandNamingR_MirrorsTheRotation()
        {
            Assert.True(new CalibCommand("Calib,1,HNMR,1,12,10,20,5").NeedMirrorR);
            Assert.True(new CalibCommand("Calib,1,HNMXYR,1,12,10,20,5").NeedMirrorR);
            Assert.False(new CalibCommand("Calib,1,HNMXY,1,12,10,20,5").NeedMirrorR);
        }

        [Fact]
        public void CommandWithTooFewFields_IsRefused()
        {
            Assert.Throws<Exception>(() => new CalibCommand("Calib,1,SC,0"));
        }

        [Fact]
        public void TrainFile_WithDotDecimals_ReadsTheSameNumbersUnderACommaDecimalCulture()
        {
            var path = Path.GetTempFileName();
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                File.WriteAllLines(path, new[] { "RobotX,RobotY,RobotR,ImageX,ImageY,ImageR", "100.5,200.25,30,640.5,480,1.5" });
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                var data = new Setting_Train(null).ReadFile(path);

                Assert.Equal(100.5, data.RobotX);
                Assert.Equal(200.25, data.RobotY);
                Assert.Equal(640.5, data.ImageX);
                Assert.Equal(1.5, data.ImageR);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void CalibOriginData_SavedWithoutToolPoints_LoadsItsCommandsAndPoints()
        {
            var saved = new CalibOriginData { ToolX = 1.5 };
            saved.Commands.Add(new CalibCommand("Calib,1,HNM,1,1,10,20,0"));
            saved.ImagePoints.Add((5, 6));
            saved.RobotPoints.Add((10, 20));
            var xml = saved.Serialize();
            xml.Element("ToolPoints").Remove();

            var loaded = new CalibOriginData();
            loaded.Deserialize(xml);

            Assert.Equal("Calib,1,HNM,1,1,10,20,0", loaded.Commands[0].Command);
            Assert.Equal((5.0, 6.0), loaded.ImagePoints[0]);
            Assert.Equal((10.0, 20.0), loaded.RobotPoints[0]);
            Assert.Empty(loaded.ToolPoints);
            Assert.Equal(1.5, loaded.ToolX);
        }

        [Fact]
        public void MoveGrab_SimpleModeWithoutTrainItem_ReportsMissingDataInsteadOfFailing()
        {
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            var data = new DataSet_MoveGrab(new AtomGuideCalculationSetting());
            data.Workpiece.IsReferenceMode = false;
            data.Workpiece.CustomValue = new WorkpieceData();
            data.Train.IsReferenceMode = true;

            data.Calculate(SourceMode.Simple, null, P(0, 0, 0), RotateDirection.CCW, out _, out var errorCode);

            Assert.Equal("0x004112D0", errorCode);
        }
    }
}
