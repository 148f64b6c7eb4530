/*
 * Drives a three-tab step wizard for a set-fixture atom on top of AtomFeatureViewModelBase. Next
 * moves the tab index from 0 up to 2. On the last tab, simple mode steps the feature grabbing
 * manager forward, and in advance mode, or when the manager has no further step, the user is asked
 * whether to close the window. Previous works the other way round, and its button stays enabled
 * only while the tab index is above zero. Import and export use the ".setfixture" extension.
 */
using System.Xml.Serialization;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector
{
    internal class AtomSetFixtureSettingViewModel : AtomFeatureViewModelBase
    {
        public AtomSetFixtureSettingViewModel(IAtom atom)
            : base(atom)
        {
            // Switched off at construction, before any navigation can happen.
            FeatureGrabbingPackgeViewModel.AllowAdvanceMode = false;
            // Starts disabled; the first Next command enables it.
            PreviousStepCommand = new ButtonCommand("PreviousStep", OnPreviousStepCommandExecuted, null, null)
            {
                Description = "Atom.SetFixture.PreviousStep",
                IsEnabled = false,
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Backward
            };
            NextStepCommand = new ButtonCommand("NextStep", OnNextStepCommandExecuted, null, null)
            {
                Description = "Atom.SetFixture.NextStep",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Foreward
            };
        }

        public ButtonCommand PreviousStepCommand { get; set; }

        public ButtonCommand NextStepCommand { get; set; }
        /// <summary>
        /// Gets the file extension of FeatureGrabbingPackgeExportImport
        /// </summary>
        protected override string FeatureGrabbingPackgeExportImportExtension => ".setfixture";

        /// <summary>
        /// In simple mode the manager is asked to step back first, and the tab changes only when
        /// PreviousStep returns false. The index is never moved below 0.
        /// </summary>
        private void OnPreviousStepCommandExecuted(object obj)
        {
            if (FeatureGrabbingPackgeViewModel.IsAdvanceMode)
            {
                if (SelectedTabControlIndex > 0) SelectedTabControlIndex--;
            }
            else
            {
                if (!FeatureGrabbingPackgeViewModel.ManagerViewModel.PreviousStep())
                {
                    if (SelectedTabControlIndex > 0) SelectedTabControlIndex--;
                }
            }

            if (SelectedTabControlIndex == 0)
            {
                PreviousStepCommand.IsEnabled = false;
            }
            else
            {
                PreviousStepCommand.IsEnabled = true;
            }
        }

        /// <summary>
        /// Example: from tab 1 the index becomes 2. A further Next on tab 2 leaves the index
        /// unchanged and either advances the manager or asks to finish.
        /// </summary>
        private void OnNextStepCommandExecuted(object obj)
        {
            if (SelectedTabControlIndex < 2)
            {
                SelectedTabControlIndex++;
            }
            else if (FeatureGrabbingPackgeViewModel.IsAdvanceMode)
            {
                ShowFinishMessage();
            }
            else if (!FeatureGrabbingPackgeViewModel.ManagerViewModel.NextStep())
            {
                ShowFinishMessage();
            };

            // Enabled after every Next, even one that only showed the finish prompt.
            PreviousStepCommand.IsEnabled = true;
        }

        /// <summary>
        /// Answering Yes closes the AtomSetting window. Any other answer leaves the wizard where it
        /// is.
        /// </summary>
        private void ShowFinishMessage()
        {
            var messageService = ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>();
            var result = messageService.ShowMessageBox("Atom.SetFixture.Confirm".Translate(), "Atom.SetFixture.AreYouSureToExit?".Translate(), Core.Enums.MessageBoxButtonEnum.YesNo);
            if (result == Core.Enums.MessageBoxResultExtend.Yes)
            {
                var windowService = ServiceManager.Instance.GetService<IWindowPopupService>();
                windowService.CloseWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.AtomSetting);
            }
        }
    }
}
