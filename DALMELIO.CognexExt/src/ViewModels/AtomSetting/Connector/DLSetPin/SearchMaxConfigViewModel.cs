/*
 * Lets the user pick or save a SearchMax pattern for one pin. The selected name is kept on the pin
 * view model. Choosing a name loads that pattern from the executor into the shared SearchMax
 * editor's subject. Saving stores the editor's current pattern under a name, refreshes the name
 * list and reselects that name.
 */
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Infrastructure.ViewModels;
using Cognex.VisionPro;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin
{
    public class SearchMaxConfigViewModel : ViewModel
    {
        public SearchMaxConfigViewModel(SearchPinExecutor searchPinExecutor,PinRectViewModel pinVM)
        {
            _searchPinExecutor = searchPinExecutor;
            this.PinVM = pinVM;
            this.SavePatternCommand = new DALMELIO.Infrastructure.Commands.ButtonCommand("SavePattern", OnSavePatternCommandExecuted);
        }

        /// <summary>
        /// 保存搜素模板
        /// </summary>
        public Infrastructure.Commands.ButtonCommand SavePatternCommand { get; private set; }
        public PinRectViewModel PinVM { get; private set; }

        public List<string> PatternNames
        {
            get
            {
                // Read fresh from the executor on each get, so raising "PatternNames" after a save
                // shows the new entry.
                return _searchPinExecutor.GetSearchMaxPatternNames();
            }
        }

        public string PatternName
        {
            get
            {
                return PinVM.SearchMaxPatternName;
            }
            set
            {
                // Same-name assignments stop here, so the editor's current pattern is not
                // overwritten by a reload.
                if (PinVM.SearchMaxPatternName == value) return;
                PinVM.SearchMaxPatternName = value;

                this.RaisePropertyChanged("PatternName");
                var pattern = _searchPinExecutor.GetSearchMaxPattern(value);
                // The shared editor instance receives the pattern, so the change is visible
                // wherever that editor is hosted.
                SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern = pattern;
            }
        }

        public void SaveDefaultPattern()
        {
            SavePattern(PinVM.Name);
        }

        public void SavePattern(string patternName)
        {
            // Whatever pattern the shared editor holds at this moment is what gets saved.
            _searchPinExecutor.SaveSearchMaxPattern(patternName, SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.Pattern);
            this.RaisePropertyChanged("PatternNames");
            // Assigning the name after the list refresh keeps the selection valid. If the name is
            // unchanged, no reload happens.
            this.PatternName = patternName;
        }

        protected override void OnClean()
        {
            base.OnClean();
            SavePatternCommand.Clean();
            SavePatternCommand = null;
            PinVM = null;
            _searchPinExecutor = null;
        }

        #region 2023.06.13

        private void OnSavePatternCommandExecuted(object obj)
        {
            // The folder is created up front so the save dialog can open in it, with the pin name
            // as the suggested file name.
            var folder = _searchPinExecutor.SearchMaxPatternFolder;
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }

            string tpath = System.IO.Path.Combine(folder, PinVM.Name);
            if (DialogUtilities.SaveFile(ref tpath, "evrinex file(*.evrinex)|*.evrinex"))
            {
                // Only the file name without extension is passed on. For example,
                // "...\PinA.evrinex" becomes pattern "PinA" in the executor's folder.
                var name = System.IO.Path.GetFileNameWithoutExtension(tpath);
                SavePattern(name);
            }
        }
        SearchPinExecutor _searchPinExecutor;
        #endregion
    }
}
