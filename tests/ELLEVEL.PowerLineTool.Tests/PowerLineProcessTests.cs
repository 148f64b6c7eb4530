using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The native 2D vision engine is the stand-in stubs/native/Vision2D: it gives the tool a handle
    // and fails every search.
    public class PowerLineProcessTests
    {
        // As the tool runner does: create the tool, give it its image, run it. Untrained, it stops
        // before the engine; trained, feature 581 (in the licence service's default profile) lets it
        // search, and the engine's failure code comes back as the run's message. The tool marks a
        // failed run with the result value -1 (its own cast), not with Error.
        [Fact]
        public void RunReportsTheEngineFailureAsAnError()
        {
            var tool = new PowerLineTool();
            using var edit = new PowerLineEditV2 { Subject = tool };
            tool.InputImage = new CogImage8Grey(64, 64);

            tool.Run();
            Assert.Equal((CogToolResultConstants)(-1), tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);

            tool.TrainFlag = true;
            tool.Run();
            Assert.Equal((CogToolResultConstants)(-1), tool.RunStatus.Result);
            Assert.Equal("-1", tool.RunStatus.Message);
            Assert.Null(tool.Results.Segment);
        }

        // As a job file does: a configured, trained tool is saved and loaded again, and keeps its
        // expected line, calipers, search region, space and display settings, with its own engine
        // handle.
        [Fact]
        public void SavedAndLoadedToolKeepsItsSettings()
        {
            var tool = new PowerLineTool();
            tool.CogTrainLineParam_StartX = 10;
            tool.CogTrainLineParam_EndX = 50;
            tool.CaliperNumber = 8;
            tool.CaliperSearchLength = 24;
            tool.ROISpaceName = "@\\Fixture";
            tool.DisplayLineInResult = false;
            tool.TrainFlag = true;

            // The operator's licence service is not serializable, so it is written as a reference
            // to the running service; everything else goes through the tool's own serialization.
            var selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(LicenseService), new StreamingContext(StreamingContextStates.All), new RunningLicenseService());
            var formatter = new BinaryFormatter { SurrogateSelector = selector };
            var stream = new MemoryStream();
            formatter.Serialize(stream, tool);
            stream.Position = 0;
            var loaded = (PowerLineTool)formatter.Deserialize(stream);

            Assert.True(loaded.TrainFlag);
            Assert.Equal(10, loaded.CogTrainLineParam_StartX);
            Assert.Equal(50, loaded.CogTrainLineParam_EndX);
            Assert.Equal(8, loaded.CaliperNumber);
            Assert.Equal(24, loaded.CaliperSearchLength);
            Assert.Equal("@\\Fixture", loaded.ROISpaceName);
            Assert.False(loaded.DisplayLineInResult);
            Assert.NotEqual(0, loaded.PowerLineToolPtr);
            Assert.NotEqual(tool.PowerLineToolPtr, loaded.PowerLineToolPtr);
        }

        private class RunningLicenseService : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) { }
            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) => LicenseService.Instance;
        }

        [Fact]
        public void ExecuteAsksForAnImageAndAFindLineTool()
        {
            var process = new PowerLine_Process();
            var roi = new CogRectangleAffine();

            Assert.Equal("请输入有效的图像！", process.Execute(null, new CogFindLineTool(), roi, new DalreNo_Structure_ToolPtr_Advanced()).Message);
            Assert.Equal("请输入有效的直线卡尺工具！", process.Execute(new CogImage8Grey(10, 10), null, roi, new DalreNo_Structure_ToolPtr_Advanced()).Message);
        }
    }
}
