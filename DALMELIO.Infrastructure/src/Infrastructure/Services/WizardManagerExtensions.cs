using System;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Services
{
    public static class WizardManagerExtensions
    {
        /// <summary>
        /// Starts a wizard whose task reports its own progress (a bar, not a ring), offering the
        /// given buttons.
        /// </summary>
        public static void Startup(this IWizardManager manager, string title, string message, Action task,
            double progressValue = 0, WizardButtonEnum wizardButtonStyle = WizardButtonEnum.None)
        {
            manager.Startup(title, message, task, progressValue, wizardButtonStyle, false);
        }
    }
}
