/*
 * Builds the settings panel for an atom that exports result data to CSV. The constructor creates
 * three reference pickers and two choice lists and adds them to Items. The choice lists show
 * translated enum names, and a translated-text-to-name dictionary maps the picked text back to the
 * enum value written into the setting. All five items are disabled while the Zalnovio service
 * reports Running and re-enabled otherwise. OnClean removes the status handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomSettingResultDataExportCSVViewModel : AtomSettingViewModelBase
    {
        AtomSettingResultDataExportCSV _setting;

        private IZalnovioService _zalnovioService { get; set; }

        private RefItemControlViewModel RefFAIDataVM { get; set; }

        private RefItemControlViewModel SavePathVM { get; set; }

        private RefItemControlViewModel FileNameVM { get; set; }

        private StringSettableChoiceHeaderViewModel GenereateModeVM { get; set; }

        private StringSettableChoiceHeaderViewModel SaveDataAreVM { get; set; }

        public Dictionary<string, string> GenereateModeTranslateDict = new Dictionary<string, string>();
        public Dictionary<string, string> SaveDataAreaTranslateDict = new Dictionary<string, string>();

        public AtomSettingResultDataExportCSVViewModel(IAtom atom) : base(atom)
        {
            // Assumes the input setting is an AtomSettingResultDataExportCSV; any other type
            // leaves _setting null and the next line throws.
            _setting = this.InputSetting as AtomSettingResultDataExportCSV;

            // The combined flags let this reference come from an atom, a variable, a recipe or a
            // group input.
            RefFAIDataVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.RefFAIData)
            {
                Description = "Atom.ExportCSV.RefFAIData",
                DataSourceFilter = DataSource.Atom |
                                   DataSource.Variable |
                                   DataSource.Recipe |
                                   DataSource.GroupInput
            };
            SavePathVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.RefSavePath)
            {
                Description = "Atom.ExportCSV.SavePath",
                DirectoryMode = DirectoryMode.SelectFolder
            };
            FileNameVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.RefFileName)
            {
                Description = "Atom.ExportCSV.FileName",
            };

            // TranslateGenereateModEnum runs here as an argument, so GenereateModeTranslateDict is
            // filled before the setter can look anything up in it.
            GenereateModeVM = new(
                "Atom.ExportCSV.GenereateMode",
                TranslateGenereateModEnum(),
                setter: new System.Action<string>(SetGenereateModeAction),
                getter: new System.Func<string>(GetGenereateModeAction))
            {
                Description = "Atom.ExportCSV.GenereateMode"
            };
            SaveDataAreVM = new(
                "Atom.ExportCSV.SaveDataArea",
                TranslateSaveDataAreaEnum(),
                setter: new System.Action<string>(SetSaveDataAreaAction),
                getter: new System.Func<string>(GetSaveDataAreaAction))
            {
                Description = "Atom.ExportCSV.SaveDataArea"
            };

            this.Items.Add(RefFAIDataVM);
            this.Items.Add(SavePathVM);
            this.Items.Add(FileNameVM);
            this.Items.Add(GenereateModeVM);
            this.Items.Add(SaveDataAreVM);

            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += _zalnovioService_StatusChanged;
            // Called once by hand to apply the current run state, since the event only reports
            // later changes.
            _zalnovioService_StatusChanged(null, null);
        }

        private void _zalnovioService_StatusChanged(object sender, System.EventArgs e)
        {
            // A missing service counts as not running, so the items stay editable.
            if (_zalnovioService != null && _zalnovioService.Status == RunningStatus.Running)
            {
                RefFAIDataVM.IsEnabled = false;
                SavePathVM.IsEnabled = false;
                FileNameVM.IsEnabled = false;
                GenereateModeVM.IsEnabled = false;
                SaveDataAreVM.IsEnabled = false;
            }
            else
            {
                RefFAIDataVM.IsEnabled = true;
                SavePathVM.IsEnabled = true;
                FileNameVM.IsEnabled = true;
                GenereateModeVM.IsEnabled = true;
                SaveDataAreVM.IsEnabled = true;
            }
        }

        /// <summary>
        /// Maps each translated label back to its enum name. For an enum name k, the key is the
        /// translation of "Atom.ExportCSV.GenereateMode." + k and the value is k. Clearing first
        /// keeps repeated calls from adding duplicates. ToDictionary throws if two names translate
        /// to the same text.
        /// </summary>
        public List<string> TranslateGenereateModEnum()
        {
            GenereateModeTranslateDict.Clear();
            var dict = Enum.GetNames(typeof(GenereateMode)).ToDictionary(k => TranslateHelper.Translate("Atom.ExportCSV.GenereateMode." + k), k => k);
            GenereateModeTranslateDict.AddRange(dict);

            return GenereateModeTranslateDict.Keys.ToList();
        }

        /// <summary>
        /// Same scheme as TranslateGenereateModEnum, with the "Atom.ExportCSV.SaveDataArea."
        /// prefix.
        /// </summary>
        public List<string> TranslateSaveDataAreaEnum()
        {
            SaveDataAreaTranslateDict.Clear();
            var dict = Enum.GetNames(typeof(SaveDataArea)).ToDictionary(k => TranslateHelper.Translate("Atom.ExportCSV.SaveDataArea." + k), k => k);
            SaveDataAreaTranslateDict.AddRange(dict);

            return SaveDataAreaTranslateDict.Keys.ToList();
        }

        /// <summary>
        /// Uses the same key prefix as TranslateSaveDataAreaEnum, so the text returned matches one
        /// of the offered choices.
        /// </summary>
        private string GetSaveDataAreaAction()
        {
            return TranslateHelper.Translate("Atom.ExportCSV.SaveDataArea." + this._setting.FileSaveDataArea.ToString());
        }

        private string GetGenereateModeAction()
        {
            return TranslateHelper.Translate("Atom.ExportCSV.GenereateMode." + this._setting.FileGenereateMode.ToString());
        }

        /// <summary>
        /// Text not found in the dictionary, or a name that fails to parse, leaves the setting
        /// unchanged.
        /// </summary>
        private void SetSaveDataAreaAction(string obj)
        {
            if (SaveDataAreaTranslateDict.TryGetValue(obj, out var value))
            {
                if (Enum.TryParse<SaveDataArea>(value, out var mode))
                {
                    _setting.FileSaveDataArea = mode;
                }
            }
        }

        /// <summary>
        /// Reverses GetGenereateModeAction: label to enum name through the dictionary, then name to
        /// GenereateMode value.
        /// </summary>
        private void SetGenereateModeAction(string obj)
        {
            if (GenereateModeTranslateDict.TryGetValue(obj, out var value))
            {
                if (Enum.TryParse<GenereateMode>(value, out var mode))
                {
                    _setting.FileGenereateMode = mode;
                }
            }
        }

        protected override void OnClean()
        {
            // Removes the handler so the service no longer calls into this view model after
            // cleanup.
            _zalnovioService.StatusChanged -= _zalnovioService_StatusChanged;
            base.OnClean();
        }
    }
}
