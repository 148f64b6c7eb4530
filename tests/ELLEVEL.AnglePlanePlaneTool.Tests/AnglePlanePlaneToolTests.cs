using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro3D;
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ELLEVEL.Tests
{
    public class AnglePlanePlaneToolTests
    {
        // Feature 0x800 needs a licence, and the licence stand-in refuses: the tool ends in its own
        // not-licensed message.
        [Fact]
        public void RunWithoutLicenceEndsInNotLicensedMessage()
        {
            var tool = new AnglePlanePlaneTool
            {
                InputImage = new CogImage16Range(),
                Plane1 = new Cog3DPlane(new Cog3DVect3(0, 0, 1), 0),
                Plane2 = new Cog3DPlane(new Cog3DVect3(0, 1, 0), 0),
            };

            using (new AnglePlanePlaneEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("授权验证失败!", tool.RunStatus.Message);
            Assert.Equal(0, tool.Result.Degree);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new AnglePlanePlaneTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        // The unit button, pressed twice, shows the result in degrees again as first shown.
        [Fact]
        public void UnitButtonToggledTwiceShowsTheSameDegrees()
        {
            var tool = new AnglePlanePlaneTool { Result = new AnglePlanePlaneResults(Math.PI / 18, 10, "") };
            using (var edit = new AnglePlanePlaneEditV2 { Subject = tool })
            {
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                var text = (TextBox)typeof(AnglePlanePlaneEditV2).GetField("tb_tilt", flags).GetValue(edit);
                var click = typeof(AnglePlanePlaneEditV2).GetMethod("bt_tilt_Click", flags);
                Assert.Equal("10.000", text.Text);

                click.Invoke(edit, new object[] { null, EventArgs.Empty });
                click.Invoke(edit, new object[] { null, EventArgs.Empty });

                Assert.Equal("10.000", text.Text);
            }
        }
    }
}
