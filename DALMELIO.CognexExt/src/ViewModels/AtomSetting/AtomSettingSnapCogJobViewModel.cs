/*
 * Opens the Cognex QuickBuild job editor for the job held in the atom's AtomSnapCogJobSetting. The
 * Edit command starts a separate STA thread that runs the form with its own Windows Forms message
 * loop.
 */
using Cognex.VisionPro.QuickBuild;
using System;
using System.Threading;
using System.Windows;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingSnapCogJobViewModel : AtomSettingViewModelBase
    {
        public AtomSettingSnapCogJobViewModel(IAtom atom) : base(atom)
        {
            EditCommand = new ButtonCommand("Edit", OnEditCommandExecuted);
        }

        public ButtonCommand EditCommand { get; set; }

        /// <summary>
        /// Application.Run blocks only the new thread until the form closes, so the UI thread and
        /// this method return at once. The "done" log line marks that the thread was started, not
        /// that editing finished.
        /// </summary>
        private void OnEditCommandExecuted(object obj)
        {
            Logger.ForceWriteLine("Create Thread [OnEditCommandExecuted] {0}, {1}  >>>> started", "Edit CogJob", "OnEditCommandExecuted");
            Thread runningThread = new Thread(() =>
            {
                //show dialog
                try
                {
                    var form = new CogJobForm(true)
                    {
                        Tag = "",
                        Subject = (Atom.Setting as AtomSnapCogJobSetting).Job,
                        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
                        WindowState = System.Windows.Forms.FormWindowState.Maximized
                    };

                    System.Windows.Forms.Application.Run(form);
                }
                catch(Exception ex)
                {
                    // Errors in building or running the form are logged here, because an exception
                    // left unhandled on this thread would end the process.
                    RunningLog.WriteError(VPModule.UI, "Edit CogJob", "0x004112C0", ex.Message);
                }
            });
            // Windows Forms needs a single-threaded apartment, and the state has to be set before
            // Start.
            runningThread.SetApartmentState(ApartmentState.STA);
            runningThread.Start();
            Logger.ForceWriteLine("Create Thread [OnEditCommandExecuted] {0}, {1}  >>>> done", "Edit CogJob", "OnEditCommandExecuted");
        }
    }
}
