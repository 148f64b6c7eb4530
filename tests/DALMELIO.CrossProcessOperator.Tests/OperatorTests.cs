using System.Threading.Tasks;
using DALMELIO.CrossProcessOperator;
using DALMELIO.ProcessBridge;
using Xunit;

namespace DALMELIO.CrossProcessOperator.Tests
{
    /// <summary>
    /// The operator's shared client talks to the VP program's end of the bridge, played here by
    /// the test in the same process.
    /// </summary>
    public class OperatorTests
    {
        [Fact]
        public void Static_calls_drive_the_VP_program_through_the_shared_client()
        {
            var vp = new CrossProcessCommunication();
            vp.CreateOrOpen();

            Operator.TurnOn();
            Operator.SetVariable("Count", 7);
            Task answer = Task.Run(() =>
            {
                Assert.Equal(CommunicationDataType.VPOStart, vp.ReadClient().DataType);
                Assert.Equal("Count,7", vp.ReadClient().Data);
                CommunicationData request;
                while ((request = vp.ReadClient()) == null)
                {
                    vp.WaitForClientCommandEvent();
                }
                Assert.Equal("Count", request.Data);
                vp.VPWriteToClient(new CommunicationData(CommunicationDataType.VariableRead, 7));
            });

            Assert.Equal(7, Operator.GetVariable("Count"));
            answer.Wait();
        }

        [Fact]
        public void Window_requests_are_handed_to_the_host()
        {
            string asked = null;
            Operator.OnGetHMIWindow += (name, width, height) => asked = name + " " + width + "x" + height;

            Operator.GetHMIWindow("Main", 300, 200);

            Assert.Equal("Main 300x200", asked);
        }
    }
}
