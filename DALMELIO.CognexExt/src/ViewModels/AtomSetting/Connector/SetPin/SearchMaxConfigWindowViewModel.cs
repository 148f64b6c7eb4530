/*
 * Lets the user pick or save the SearchMax pattern tied to one pin. Choosing a name stores it on
 * the pin view model and loads that pattern from the shared setting into the single editor
 * instance SearchMaxEditor.InstanceUsedByAtomSetPin. Saving stores the editor's current pattern in
 * the setting under a name and then selects that name. Both paths depend on that one editor and
 * its subject being present.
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
    internal class SearchMaxConfigWindowViewModel : ViewModel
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
        public List<string> PatternNames => Setting.GetSearchMaxPatternNames();

        /// <summary>
        /// Selected pattern name
        /// </summary>
        public string PatternName
        {
            get => PinVM.SearchMaxPatternName;
            set
            {
                // If the name is unchanged, nothing is reloaded, so edits in the editor's current
                // pattern are kept.
                if (PinVM.SearchMaxPatternName == value)
                    return;
                PinVM.SearchMaxPatternName = value;
                RaisePropertyChanged(nameof(PatternName));
                //Update
                var pattern = Setting.GetSearchMaxPattern(value);
                // The pattern fetched by name replaces whatever pattern the shared editor subject
                // was holding.
                SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern = pattern;
            }
        }
        #endregion ===== Properties ====



        #region ... Constructors ...
        public SearchMaxConfigWindowViewModel(AtomSetPinSetting setting, PinRectViewModel pinVM)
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
            var defaultDir = Setting.SearchMaxPatternFolder;
            if (!Directory.Exists(defaultDir))
                Directory.CreateDirectory(defaultDir);
            // The save dialog opens in the SearchMax pattern folder, which is created if missing,
            // with the pin's name as the suggested file.
            var fileName = Path.Combine(defaultDir, PinVM.Name);
            if (DialogUtilities.SaveFile(ref fileName, "evrinex file(*.evrinex)|*.evrinex", null))
            {
                // The pattern name is the chosen file's name without folder or extension; the rest
                // of the dialog's path is not used.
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
            Setting.SaveSearchMaxPattern(patternName, SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern);
            // PatternNames is announced before PatternName is set, so a bound list already holds
            // the new name when the selection moves to it.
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
