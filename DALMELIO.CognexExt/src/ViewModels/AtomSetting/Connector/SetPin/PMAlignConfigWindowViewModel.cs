/*
 * Lets the user pick or save the PMAlign pattern tied to one pin. Choosing a name writes it to the
 * pin view model and loads the matching pattern from the shared setting into the single editor
 * instance PMAlignEditor.InstanceUsedByAtomSetPin. Saving takes whatever pattern that editor
 * currently holds, stores it in the setting under a name, and then selects that name. Both paths
 * go through that one editor, so its subject must exist before either runs.
 */
using Cognex.VisionPro.SearchMax;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    internal class PMAlignConfigWindowViewModel : ViewModel
    {
        #region ... Properties ...
        public ButtonCommand SavePatternCommand { get; }
        public AtomSetPinSetting Setting { get; }
        /// <summary>
        /// Related Pin
        /// </summary>
        public PinRectViewModel PinVM { get; }

        /// <summary>
        /// Candidate pattern candidates
        /// </summary>
        public List<string> PatternNames => Setting.GetPMAlignPatternNames();

        /// <summary>
        /// Selected pattern name
        /// </summary>
        public string PatternName
        {
            get => PinVM.PMAlignPatternName;
            set
            {
                // An unchanged name returns here, so the editor's current pattern is not replaced
                // by a reload.
                if (PinVM.PMAlignPatternName == value)
                    return;
                PinVM.PMAlignPatternName = value;
                RaisePropertyChanged(nameof(PatternName));
                //Update
                var pattern = Setting.GetPMAlignPattern(value);
                // The pattern is looked up in the setting by name and pushed into the shared
                // editor, replacing the one it was editing.
                PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern = pattern;
            }
        }
        #endregion ===== Properties ====



        #region ... Constructors ...
        public PMAlignConfigWindowViewModel(AtomSetPinSetting setting, PinRectViewModel pinVM)
        {
            Setting = setting;
            PinVM = pinVM;
            SavePatternCommand = new ButtonCommand("SavePattern", OnSavePatternCommandExecuted);
        }
        #endregion ===== Constructors ====


        #region ... Command Handlers ...
        private void OnSavePatternCommandExecuted(object obj)
        {
            //Save to setting to new content.
            var defaultDir = Setting.PMAlignPatternFolder;
            if (!Directory.Exists(defaultDir))
                Directory.CreateDirectory(defaultDir);
            // The dialog starts in the pattern folder and suggests the pin's name as the file
            // name; the folder is created first if it is missing.
            var fileName = Path.Combine(defaultDir, PinVM.Name);
            if (DialogUtilities.SaveFile(ref fileName, "evrinex file(*.evrinex)|*.evrinex", null))
            {
                // Only the chosen file's base name is kept as the pattern name; the folder and
                // extension picked in the dialog are not passed on.
                var patternName = Path.GetFileNameWithoutExtension(fileName);

                SavePattern(patternName);
            }
        }
        #endregion ===== Command Handlers ====

        #region ... Methods ... 
        public void SaveDefaultPattern()
        {
            SavePattern(PinVM.Name);
        }

        public void SavePattern(string patternName)
        {
            Setting.SavePMAlignPattern(patternName, PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern);
            // The list is re-announced before the name is set, so bindings that re-read
            // PatternNames already see the new entry when PatternName switches to it.
            RaisePropertyChanged(nameof(PatternNames));
            PatternName = patternName;
        }

        protected override void OnClean()
        {
            base.OnClean();
            SavePatternCommand.Clean();
        }
        #endregion ===== Methods ====
    }
}
