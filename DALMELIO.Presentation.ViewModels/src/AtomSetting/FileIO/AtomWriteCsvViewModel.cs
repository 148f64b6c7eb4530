/*
 * Edits a write-CSV step: folder, file name, write mode, a header list, content and an
 * end-character choice, all bound to the step's AtomWriteCsvSetting. The radio and choice rows
 * write back through SelectItemChanged handlers that OnClean detaches. WriteCsvHeadersViewModel
 * mirrors the setting's header collection. Its add and remove commands only ask the setting to
 * change, and the rows follow through the setting's HeadersChanged event. UpdateControlStatus
 * passes the runtime flag to the header list, which disables its commands and rows.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomWriteCsvViewModel : AtomSettingViewModelBase
    {
        private AtomWriteCsvSetting _setting;
        protected static IList<System.Type> CompatibleTypes = new List<System.Type> { typeof(object) };

        public RefItemControlViewModel Content { get; private set; }

        public RefItemControlViewModel FileName { get; private set; }

        public RefItemControlViewModel Folder { get; private set; }

        public EnumRadiosHeaderViewModel Mode { get; private set; }

        public WriteCsvHeadersViewModel CsvHeaders { get; private set; }

        public ElementChoiceHeaderViewModel EndCharChoice { get; private set; }

        public AtomWriteCsvViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _setting = InputSetting as AtomWriteCsvSetting;
            Folder = new AtomRefItemControlViewModel(Atom, _setting, _setting.Folder)
            {
                DirectoryMode = DirectoryMode.SelectFolder,
                Description = "Folder",
            };

            FileName = new AtomRefItemControlViewModel(Atom, _setting, _setting.FileName)
            {
                Description = "FileName",
            };

            Content = new AtomRefItemControlViewModel(Atom, _setting, _setting.Content)
            {
                Description = "FileContent",
            };
            Mode = new EnumRadiosHeaderViewModel("FileWriteMode.Mode", typeof(FileWriteModeEnum), _setting.Mode);
            Mode.SelectItemChanged += Mode_SelectItemChanged; ;

            var endChars = AtomWriteCsvSetting.ConstStrings.Select(x => new ElementStringVM { Value = x.Value, Description = x.Description }).ToList();

            // Starts on the option whose value equals the saved EndChar, or else on the first
            // option. With no options, endChar is null and IndexOf returns -1.
            var endChar = endChars.FirstOrDefault(x => x.Value == _setting.EndChar) ?? endChars.FirstOrDefault();
            var index = endChars.IndexOf(endChar);
            EndCharChoice = new ElementChoiceHeaderViewModel("Atom.WriteCsv.EndChar", index, endChars);
            EndCharChoice.SelectItemChanged += EndCharChoice_SelectItemChanged;

            CsvHeaders = new WriteCsvHeadersViewModel(Atom);

            Items.Add(Folder);
            Items.Add(FileName);
            Items.Add(Mode);
            Items.Add(CsvHeaders);
            Items.Add(Content);
            Items.Add(EndCharChoice);
        }

        private void EndCharChoice_SelectItemChanged(object sender, System.EventArgs e)
        {
            // A null selected value is stored as an empty string.
            _setting.EndChar = (string)EndCharChoice.SelectedItem.GetValue() ?? string.Empty;
        }

        private void Mode_SelectItemChanged(object sender, System.EventArgs e)
        {
            _setting.Mode = (FileWriteModeEnum)Mode.SelectedItem.Value;
        }

        protected override void OnClean()
        {
            EndCharChoice.SelectItemChanged -= EndCharChoice_SelectItemChanged;
            Mode.SelectItemChanged -= Mode_SelectItemChanged;
            base.OnClean();
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            Folder.IsEnabled = !isRuntime;
            Mode.IsEnabled = !isRuntime;
            FileName.IsEnabled = !isRuntime;
            Content.IsEnabled = !isRuntime;
            // The header list is switched through IsRuntime, which disables its add and remove
            // commands and its existing header rows.
            CsvHeaders.IsRuntime = isRuntime;
        }
    }

    /// <summary>
    /// Keeps Headers holding one CsvHeaderViewModel per header RefItem in the setting, with
    /// Sequence numbered from 0 in list order.
    /// </summary>
    public class WriteCsvHeadersViewModel : HeaderControlViewModel
    {
        private AtomWriteCsvSetting _setting;
        private readonly IAtom _atom;
        private bool _isRuntime;
        public System.Collections.ObjectModel.ObservableCollection<CsvHeaderViewModel> Headers { get; private set; }

        public ButtonCommand RemoveHeaderCommand { get; private set; }

        public ButtonCommand AddHeaderCommand { get; private set; }

        /// <summary>
        /// The setter uses the commands and Headers, which the constructor creates. It applies to
        /// the header rows present at the moment it is set.
        /// </summary>
        public bool IsRuntime
        {
            get => _isRuntime;
            set
            {
                _isRuntime = value;
                RemoveHeaderCommand.IsEnabled = !value;
                AddHeaderCommand.IsEnabled = !value;
                Headers.Foreach(h => h.IsEnabled = !value);
                RaisePropertyChanged();
            }
        }

        public WriteCsvHeadersViewModel(IAtom atom)
        {
            _atom = atom;
            _setting = atom.Setting as AtomWriteCsvSetting;

            Headers = new System.Collections.ObjectModel.ObservableCollection<CsvHeaderViewModel>();
            RemoveHeaderCommand = new ButtonCommand("RemoveHeader", OnRemoveHeaderExecuted)
            {
                Description = "Delete",
                IsShowText = false,
                Icon = IconEnum.IDR_SVG_删除,
            };

            AddHeaderCommand = new ButtonCommand("AddHeader", OnAddHeaderExecuted)
            {
                Description = "Add",
                IsShowText = false,
            };
            // The subscription routes every later header change into Headers. OnClean removes it
            // so that the setting's event no longer holds this view model.
            _setting.HeadersChanged += OnHeadersChanged;

            // Replays the setting's current headers through OnHeadersChanged so that each existing
            // header gets a row, numbered 0, 1, 2 in order.
            OnHeadersChanged(null, new DALMELIO.Core.Collections.CollectionChangedArgs<RefItem<string>>(null, _setting.Headers.ToList()));

            Description = "Atom.WriteCsv.HeaderField";
        }

        private void OnAddHeaderExecuted(object obj)
        {
            // No row is added here. The new row appears when the setting raises HeadersChanged.
            _setting.AddHeader();
        }

        private void OnRemoveHeaderExecuted(object obj)
        {
            // The command parameter must be the row's CsvHeaderViewModel. Any other parameter is
            // ignored.
            if (obj is CsvHeaderViewModel vm)
            {
                _setting.RemoveHeader(vm.RefItem);
            }
        }

        private void OnHeadersChanged(object sender, DALMELIO.Core.Collections.CollectionChangedArgs<RefItem<string>> e)
        {
            // Added items are processed before removed ones, and each addition appends a row at
            // the end.
            foreach (var item in e.AddedItems)
            {
                AddHeader(item);
            }

            foreach (var item in e.RemovedItems)
            {
                RemoveHeader(item);
            }
        }

        private void RemoveHeader(RefItem<string> refItem)
        {
            // Rows are matched to the removed RefItem with ==. A header that has no row is
            // ignored.
            var vm = Headers.FirstOrDefault(x => x.RefItem == refItem);
            if (vm != null && Headers.Contains(vm))
            {
                Headers.Remove(vm);
                // Renumbers the remaining rows so that Sequence runs from 0 to Count-1. For
                // example, removing Sequence 1 from three rows leaves rows numbered 0 and 1.
                for (int i = 0; i < Headers.Count; i++)
                {
                    Headers[i].Sequence = i;
                }
            }
        }

        private void AddHeader(RefItem<string> refItem)
        {
            // Sequence is the row count before appending, so the new row's number equals its
            // index. For example, it is 2 when two rows already exist.
            var vm = new CsvHeaderViewModel(_atom, refItem)
            {
                Sequence = Headers.Count,
            };
            Headers.Add(vm);
        }

        protected override void OnClean()
        {
            base.OnClean();
            _setting.HeadersChanged -= OnHeadersChanged;
        }
    }
}
