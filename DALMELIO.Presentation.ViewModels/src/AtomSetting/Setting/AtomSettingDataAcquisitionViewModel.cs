/*
 * Backs the settings dialog of a data acquisition atom: the outer view model shows one
 * DataAcquisitionViewModel row per AcquisitionSetting and keeps the rows in the same order as the
 * setting's Acquisitions list. Add and remove go through the setting, and its AcquisitionsChanged
 * event then creates or drops rows, while clear and the two move commands edit both lists directly
 * so their indexes stay aligned. Each row lets the user rename an acquisition, rejecting empty or
 * duplicate names, and pick one of five value types, which rebuilds its source reference. When the
 * dialog is cleaned up, the atom's acquisition table is created if its check reports false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting
{
    public class AtomSettingDataAcquisitionViewModel : AtomSettingViewModelBase
    {
        private IAtom _atom;
        private AtomDataAcquisitionSetting _setting;

        private ObservableCollection<DataAcquisitionViewModel> _acquisitions = new ObservableCollection<DataAcquisitionViewModel>();
        private DataAcquisitionViewModel _selectedAcquisition;

        public AtomSettingDataAcquisitionViewModel(IAtom atom) : base(atom)
        {
            AddCommand = new Command("Add",OnAdd);
            RemoveCommand = new ButtonCommand("Remove", OnRemove) { Icon = IconEnum.ARROW_LEFT_DOUBLE };
            ClearCommand = new Command("Clear", OnClear);
            MoveUpCommand = new Command("MoveUp", OnMoveUp);
            MoveDownCommand = new Command("MoveDown", OnMoveDown);
            OpenDBManagerCommand = new ButtonCommand("OpenDBManager", OnOpenDBManager);
            // Commands holds only the database manager command; add, remove, clear and the moves
            // are exposed through their own properties.
            Commands = new List<ICommand>() { 
                OpenDBManagerCommand
            };
        }

        public ObservableCollection<DataAcquisitionViewModel> Acquisitions
        {
            get
            {
                return _acquisitions;
            }
            set
            {
                if (_acquisitions != value)
                {
                    _acquisitions = value;
                    RaisePropertyChanged("Acquisitions");
                }
            }
        }

        public DataAcquisitionViewModel SelectedAcquisition
        {
            get { return _selectedAcquisition; }
            set
            {
                if (_selectedAcquisition != value)
                {
                    _selectedAcquisition = value;
                    RaisePropertyChanged("SelectedAcquisition");
                }
            }
        }

        public ICommand AddCommand { get; set; }

        public ICommand RemoveCommand { get; set; }

        public ICommand MoveUpCommand { get; set; }

        public ICommand MoveDownCommand { get; set; }

        public ICommand ClearCommand { get; set; }

        public ICommand OpenDBManagerCommand { get; set; }

        public List<ICommand> Commands { get; set; }

        /// <summary>
        /// The setting is taken from InputSetting here and must be an AtomDataAcquisitionSetting,
        /// since it is dereferenced right away; the event is hooked first, then one row is built
        /// per existing acquisition in list order.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _atom = Atom;
            _setting = InputSetting as AtomDataAcquisitionSetting;
            _setting.AcquisitionsChanged += OnAcquisitionsChanged;

            // 加载项
            foreach (var acq in _setting.Acquisitions)
            {
                _acquisitions.Add(new DataAcquisitionViewModel(acq,_atom));
            }
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;

        /// <summary>
        /// Added settings get new rows appended at the end; a removed setting drops the first row
        /// whose Name equals its own, so the right row goes only because names are kept unique by
        /// CheckName.
        /// </summary>
        private void OnAcquisitionsChanged(object sender, CollectionChangedArgs<AcquisitionSetting> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var addedSetting in e.AddedItems)
                {
                    Acquisitions.Add(new DataAcquisitionViewModel(addedSetting, _atom));
                }
            }
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var removedVM = Acquisitions.FirstOrDefault(c => c.Name.Equals(item.Name));
                    if (removedVM != null)
                    {
                        Acquisitions.Remove(removedVM);
                    }
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            _setting.AcquisitionsChanged -= OnAcquisitionsChanged;

            var atom = _setting.Atom as AtomDataAcquisition;
            // The atom's acquisition table is created only when CheckDataAcquisitionTable returns
            // false.
            if (!atom.CheckDataAcquisitionTable())
            {
                atom.CreateDataAcquisitionTable();
            }
        }

        /// <summary>
        /// The row list is not touched here; rows are added by OnAcquisitionsChanged when the
        /// setting reports new items.
        /// </summary>
        private void OnAdd(object obj)
        {
            _setting.AddItem();
        }

        /// <summary>
        /// The parameter must be a row view model; only its setting is removed here, and the row is
        /// dropped by OnAcquisitionsChanged, which matches it by name.
        /// </summary>
        private void OnRemove(object obj)
        {
            var vm = obj as DataAcquisitionViewModel;
            if (vm != null)
            {
                _setting.RemoveItem(vm.Setting);
            }
        }

        private void OnClear(object obj)
        {
            // Both lists are emptied here directly rather than through OnAcquisitionsChanged.
            _setting.Acquisitions.Clear();
            Acquisitions.Clear();
        }

        /// <summary>
        /// Swaps the selected row with the one above at the same indexes in both lists. Example:
        /// rows A, B, C with C selected at index 2 become A, C, B, the selection stays on C at
        /// index 1, and settings 1 and 2 swap the same way. Nothing moves with no selection or at
        /// index 0.
        /// </summary>
        private void OnMoveUp(object obj)
        {
            if (SelectedAcquisition != null)
            {
                var indexOfItem = Acquisitions.IndexOf(SelectedAcquisition);
                if (indexOfItem > 0)
                {
                    var temp = Acquisitions[indexOfItem - 1];
                    Acquisitions[indexOfItem - 1] = SelectedAcquisition;
                    Acquisitions[indexOfItem] = temp;
                    SelectedAcquisition = Acquisitions[indexOfItem - 1];

                    var tempSetting = _setting.Acquisitions[indexOfItem - 1];
                    // SelectedAcquisition already points at the moved row, so its Setting is the
                    // one placed at the upper index.
                    _setting.Acquisitions[indexOfItem - 1] = SelectedAcquisition.Setting;
                    _setting.Acquisitions[indexOfItem] = tempSetting;
                }
            }
        }

        private void OnMoveDown(object obj)
        {
            // With no selection IndexOf returns -1, and the last row cannot go lower, so the guard
            // keeps the index between 0 and Count-2; the swap then mirrors OnMoveUp.
            var indexOfItem = Acquisitions.IndexOf(SelectedAcquisition);
            if (indexOfItem >= 0 && indexOfItem < Acquisitions.Count-1)
            {
                var temp = Acquisitions[indexOfItem + 1];
                Acquisitions[indexOfItem + 1] = SelectedAcquisition;
                Acquisitions[indexOfItem] = temp;
                SelectedAcquisition = Acquisitions[indexOfItem + 1];

                var tempSetting = _setting.Acquisitions[indexOfItem + 1];
                _setting.Acquisitions[indexOfItem + 1] = SelectedAcquisition.Setting;
                _setting.Acquisitions[indexOfItem] = tempSetting;
            }
        }

        private void OnOpenDBManager(object obj)
        {
        }

        private bool IsAcquisitionsChanged()
        {
            return false;
        }

        private void BackupAcquisitions()
        {
        }
    }

    /// <summary>
    /// 数据采集的VM
    /// </summary>
    public class DataAcquisitionViewModel : Infrastructure.ViewModels.ViewModel
    {
        private AcquisitionSetting _setting;
        private string _name;
        private RefItemControlViewModel _sourceVM;
        private List<TypeViewModel> _types = new List<TypeViewModel>();
        private TypeViewModel _selectedType;
        private IAtom _atom;

        /// <summary>
        /// Types are built first because the selected type is looked up among them; a SourceType
        /// other than the five listed leaves SelectedType null. The source editor built here reuses
        /// the setting's existing Source and accepts only its current SourceType.
        /// </summary>
        public DataAcquisitionViewModel(AcquisitionSetting setting, IAtom atom)
        {
            _atom = atom;
            _setting = setting;
            InitTypes();
            _name = _setting.Name;
            _selectedType = Types.FirstOrDefault(t => t.Type == _setting.SourceType);
            _sourceVM = new AtomRefItemControlViewModel(_atom, _setting.Setting, _setting.Source);
            
            _sourceVM.CompatibleTypes = new List<Type>() { _setting.SourceType};
        }

        public AcquisitionSetting Setting => _setting;

        /// <summary>
        /// Null becomes empty and the value is trimmed before validation. A rejected name leaves
        /// both the field and the setting unchanged, yet the change notification still fires so the
        /// view shows the stored name again. The early equality test compares the untrimmed value.
        /// </summary>
        public string Name {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    string newName = value.Trim();
                    if (CheckName(newName))
                    {
                        _setting.Name = newName;
                        _name = newName;
                    }
                    RaisePropertyChanged("Name");
                }
            }
        }

        public RefItemControlViewModel SourceVM
        {
            get
            {
                return _sourceVM;
            }
            set
            {
                if (_sourceVM != value)
                {
                    _sourceVM = value;
                    RaisePropertyChanged("SourceVM");
                }
            }
        }

        public List<TypeViewModel> Types
        {
            get
            {
                return _types;
            }
            set
            {
                if (_types != value)
                {
                    _types = value;
                    RaisePropertyChanged("Types");
                }
            }
        }

        public TypeViewModel SelectedType
        {
            get
            {
                return _selectedType;
            }
            // Every non-null assignment, even of the same type, rewrites SourceType, replaces the
            // setting's Source with a fresh reference item of that type and swaps in a new source
            // editor, so any source picked before is dropped. Assigning null only clears the
            // selection.
            set
            {
                if (_selectedType != value)
                {
                    _selectedType = value;
                    RaisePropertyChanged("SelectedType");
                }
                if (_selectedType != null)
                {
                    _setting.SourceType = _selectedType.Type;
                    _setting.Source= _setting.Setting.CreateRefItem(_selectedType.Type);
                    SourceVM = new AtomRefItemControlViewModel(_atom, _atom.Setting, _setting.Source)
                    {
                        CompatibleTypes = new List<Type>() { _setting.SourceType }
                    };
                }
            }
        }

        /// <summary>
        /// Replaces the list with the five selectable types in this order; the constructor calls it
        /// before matching SourceType.
        /// </summary>
        private void InitTypes()
        {
            _types = new List<TypeViewModel>();
            _types.Add(new TypeViewModel { Type = typeof(string) });
            _types.Add(new TypeViewModel { Type = typeof(int) });
            _types.Add(new TypeViewModel { Type = typeof(bool) });
            _types.Add(new TypeViewModel { Type = typeof(double) });
            _types.Add(new TypeViewModel { Type = typeof(DateTime) });
        }

        /// <summary>
        /// 检查名称是否可用
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        private bool CheckName(string newName)
        {
            bool valid = true;
            if (string.IsNullOrWhiteSpace(newName))
            {
                valid = false;
                //"当前名称为空！"
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "Atom.DataAcquisition.NameEmpty", Core.Enums.MessageBoxButtonEnum.Ok);                
            }
            if (_setting.Setting.Acquisitions.Count(c => c.Name.Equals(newName)) > 0)
            {
                valid = false;
                //"当前名称已存在！"
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "Atom.DataAcquisition.NameExisted", Core.Enums.MessageBoxButtonEnum.Ok);               
            }
            return valid;
        }
    }

    public class TypeViewModel : Infrastructure.ViewModels.ViewModel
    {
        private Type _type;
        public Type Type
        {
            get

            {
                return _type;
            }
            // Description is refreshed from the type's short name on every non-null assignment,
            // for example typeof(int) gives Int32 and typeof(DateTime) gives DateTime.
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
                if (value != null)
                {
                    Description = value.Name;
                }
            }
        }

        public TypeViewModel()
        {
        }
    }
}
