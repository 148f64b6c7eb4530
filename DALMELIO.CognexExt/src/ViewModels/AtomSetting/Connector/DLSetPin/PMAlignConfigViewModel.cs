/*
 * Lets the user pick or save a PMAlign pattern for one pin. The chosen name lives on the pin view
 * model. Selecting a name loads that pattern from the executor into the shared PMAlign editor's
 * subject. Saving writes the editor's current pattern back through the executor, refreshes the
 * name list and then selects the saved name, which loads it into the editor again.
 */
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using Cognex.VisionPro;
using System.Security.Principal;
using Cognex.VisionPro.PMAlign;
using DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin
{
    public class PMAlignConfigViewModel : ViewModel
    {
        public PMAlignConfigViewModel(SearchPinExecutor searchPinExecutor,PinRectViewModel pinVM)
        {
            _searchPinExecutor = searchPinExecutor;
            this.PinVM = pinVM;
            this.SavePatternCommand = new Infrastructure.Commands.ButtonCommand("SavePattern", OnSavePatternCommandExecuted);
        }

        public PinRectViewModel PinVM { get; private set; }
        public Infrastructure.Commands.ButtonCommand SavePatternCommand { get; private set; }

        public List<string> PatternNames
        {
            get
            {
                // Queried from the executor on every read, so raising "PatternNames" is enough to
                // make the list show newly saved patterns.
                return _searchPinExecutor.GetPMAlignPatternNames();
            }
        }

        public string PatternName
        {
            get
            {
                return PinVM.PMAlignPatternName;
            }
            set
            {
                // Returns before loading when the name is unchanged, so reselecting the current
                // name does not replace whatever the editor holds now.
                if (PinVM.PMAlignPatternName == value) return;
                PinVM.PMAlignPatternName = value;

                this.RaisePropertyChanged("PatternName");
                // The pattern goes straight into the shared editor instance, so any other view
                // using that same editor sees the change too.
                var pattern = _searchPinExecutor.GetPMAlignPattern(value);
                PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern = pattern;
            }
        }

        private void OnSavePatternCommandExecuted(object obj)
        {
            // The folder is created before the dialog opens so the dialog can start in it. The
            // default file name is the pin's name.
            var folder = _searchPinExecutor.PMAlignPatternFolder;
            if(!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }

            string tpath = System.IO.Path.Combine(folder, PinVM.Name);
            if (DialogUtilities.SaveFile(ref tpath, "evrinex file(*.evrinex)|*.evrinex"))
            {
                // Only the bare file name is kept as the pattern name. For example, choosing
                // "...\Pin3.evrinex" saves a pattern named "Pin3" through the executor, whatever
                // folder was picked.
                var name = System.IO.Path.GetFileNameWithoutExtension(tpath);
                SavePattern(name);
            }
        }

        public void SaveDefaultPattern()
        {
            SavePattern(PinVM.Name);
        }

        public void SavePattern(string patternName)
        {
            _searchPinExecutor.SavePMAlignPattern(patternName, PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern);
            this.RaisePropertyChanged("PatternNames");
            // Setting the name after raising the list change keeps the selection in step with the
            // refreshed list. If the name was already selected, the guard in the setter skips
            // reloading.
            this.PatternName = patternName;
        }

        #region 2023.06.15
        SearchPinExecutor _searchPinExecutor;

        protected override void OnClean()
        {
            this._searchPinExecutor = null;
            base.OnClean();
            SavePatternCommand.Clean();
            SavePatternCommand = null;
            PinVM = null;
        }
        #endregion
    }
}
