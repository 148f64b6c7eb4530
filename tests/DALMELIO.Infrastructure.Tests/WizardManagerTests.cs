using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Infrastructure.Services;
using Xunit;

namespace DALMELIO.Infrastructure.Tests
{
    /// <summary>
    /// The wizard as the solution manager uses it to create a new blank solution while one is open:
    /// it starts the closing wizard, whose task the wizard window runs once the wizard is open (here
    /// on another thread) and which closes the wizard when the solution is closed, then loads the
    /// blank solution.
    /// </summary>
    public class WizardManagerTests
    {
        [Fact]
        public void Startup_ReturnsOnceItsTaskHasClosedTheWizard_SoTheCallersNextStepComesAfterTheTask()
        {
            var wizard = new WizardManager();
            wizard.IsOpenChanged += (sender, e) =>
            {
                var task = wizard.Task;
                if (wizard.IsOpen && task != null)
                    Task.Run(task);
            };
            var steps = new List<string>();

            wizard.Startup("", "Closing", () => Task.Run(() =>
            {
                Thread.Sleep(100);
                steps.Add("closed");
                wizard.Close();
            }), double.NaN, true);
            steps.Add("blank loaded");

            Assert.Equal(new[] { "closed", "blank loaded" }, steps);
        }
    }
}
