using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using DALMELIO.DevelopmentAPI;
using DALMELIO.ProcessBridge;
using Xunit;

namespace DALMELIO.DevelopmentAPI.Tests
{
    /// <summary>
    /// The client talks to the VP program's end of the bridge, played here by the test in the same
    /// process. One client for all tests: every client's reader takes the VP program's replies.
    /// </summary>
    public class ClientAPITests
    {
        private static readonly ClientAPI Client = new ClientAPI();
        private static readonly CrossProcessCommunication VP = Open();

        private static CrossProcessCommunication Open()
        {
            var vp = new CrossProcessCommunication();
            vp.CreateOrOpen();
            return vp;
        }

        private static void AssertReceived(CommunicationDataType type, object data)
        {
            CommunicationData received = VP.ReadClient();
            Assert.Equal(type, received.DataType);
            Assert.Equal(data, received.Data);
        }

        [Fact]
        public void Commands_reach_the_VP_program_in_order()
        {
            Client.TurnOn();
            Client.SetVariable("Speed", 5);
            Client.Login("admin", "123");
            Client.Logout();
            Client.TurnOff();

            AssertReceived(CommunicationDataType.VPOStart, "TurnOn");
            AssertReceived(CommunicationDataType.VariableWrite, "Speed,5");
            AssertReceived(CommunicationDataType.LogIn, "admin,123");
            AssertReceived(CommunicationDataType.LogOut, "Logout");
            AssertReceived(CommunicationDataType.VPOCancel, "TurnOff");
            Assert.Null(VP.ReadClient());
        }

        [Fact]
        public void GetVariable_returns_the_value_the_VP_program_answers_and_null_for_a_missing_one()
        {
            Task answer = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    CommunicationData request;
                    while ((request = VP.ReadClient()) == null)
                    {
                        VP.WaitForClientCommandEvent();
                    }
                    Assert.Equal(CommunicationDataType.VariableRead, request.DataType);
                    // The VP program answers only for a variable it holds.
                    if ((string)request.Data == "Speed")
                    {
                        VP.VPWriteToClient(new CommunicationData(CommunicationDataType.VariableRead, 42.5));
                    }
                }
            });

            Assert.Equal(42.5, Client.GetVariable("Speed"));
            Assert.Null(Client.GetVariable("Missing"));
            answer.Wait();
        }

        [Fact]
        public void Window_requests_ask_the_VP_program_for_the_named_window()
        {
            var control = Client.GetHMIWindow("Main", 300, 200);
            Client.GetDesignerWindow(640, 480);

            Assert.Equal(300, control.Width);
            AssertReceived(CommunicationDataType.GetHMIMinAndParentWindow, "Main");
            AssertReceived(CommunicationDataType.GetDesignWindow, "DesignerWindowHandle");
        }

        [Fact]
        public void Load_starts_the_solution_embedded_and_Close_ends_it()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string program = Path.Combine(dir, "solution.sh");
            File.WriteAllText(program, "#!/bin/sh\necho \"$@\" > \"$0.args\"\nexec sleep 60\n");
            Process.Start("chmod", "+x " + program).WaitForExit();
            Environment.SetEnvironmentVariable("BrasaVikPlus", null);

            Client.Load(program);
            for (int i = 0; i < 100 && !File.Exists(program + ".args"); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            var watch = Stopwatch.StartNew();
            Client.Close();

            Assert.True(watch.Elapsed.TotalSeconds < 30);
            Assert.Equal(program + " -Embedding", File.ReadAllText(program + ".args").Trim());
        }
    }
}
