/*
 * Edits the settings of a record-creating atom as two bound lists. One holds record items, where
 * each row picks one of the atom's available atoms. The other holds reference items built on the
 * same setting object. The constructor resolves the atom and its setting from the parent, wires
 * the add and remove commands, and loads both lists once from the setting. Add and remove each act
 * on only one list, chosen by IsVPTool. They change the setting model before the bound collection.
 */
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace DALMELIO.Algorithm.ViewModels.Record.CreateRecord
{
    public class AtomCreateRecordSettingPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        #region 字段
        private IFlowPageService _flowPageService;
        private AtomCreateRecordSetting _setting;

        /// <summary>
        /// Chooses which list the add and remove commands act on: true targets RecordItems and the
        /// setting's record items, false targets RecordRefItems and the setting's reference items.
        /// </summary>
        private bool _isVPTool = true;
        private bool _isControlEnabled = true;
        private ObservableCollection<RecordItemViewModel> _recordItems = new ObservableCollection<RecordItemViewModel>();
        private ObservableCollection<AtomRefItemControlViewModel> _recordRefItems = new ObservableCollection<AtomRefItemControlViewModel>();
        #endregion

        #region 属性

        public AtomCreateRecord Atom { get; private set; }

        /// <summary>
        /// DataTemplateKey
        /// </summary>
        public override string DataTemplateKey => "AtomAlgo.CreateRecord.SettingPage.DataTemplate";
        /// <summary>
        /// 是否使用VP工具
        /// </summary>
        public bool IsVPTool
        {
            get => _isVPTool;
            set
            {
                if (_isVPTool != value)
                {
                    _isVPTool = value;
                    RaisePropertyChanged("IsVPTool");
                }
            }
        }

        /// <summary>
        /// 控件是否可用
        /// </summary>
        public bool IsControlEnabled
        {
            get => _isControlEnabled;
            set
            {
                if (_isControlEnabled != value)
                {
                    _isControlEnabled = value;
                    RaisePropertyChanged("IsControlEnabled");
                }
            }
        }

        /// <summary>
        /// 创建数据集设置项列表
        /// </summary>
        public ObservableCollection<RecordItemViewModel> RecordItems
        {
            get => _recordItems;
            set
            {
                if (_recordItems != value)
                {
                    _recordItems = value;
                    RaisePropertyChanged("RecordItems");
                }
            }
        }
        public ObservableCollection<AtomRefItemControlViewModel> RecordRefItems
        {
            get => _recordRefItems;
            set
            {
                if (_recordRefItems != value)
                {
                    _recordRefItems = value;
                    RaisePropertyChanged("RecordRefItems");
                }
            }
        }

        /// <summary>
        /// 增加设置项命令
        /// </summary>
        public ICommand AddRecordItemCommand { get; set; }

        /// <summary>
        /// 移除设置项命令
        /// </summary>
        public ICommand RemoveRecordItemCommand { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parent">父级ViewMdoel</param>
        public AtomCreateRecordSettingPageViewModel(AtomAlgoSettingViewModelBase parent)
            : base(parent)
        {
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();

            Atom = Parent.Atom as AtomCreateRecord;
            _setting = parent.Atom.Setting as AtomCreateRecordSetting;

            AddRecordItemCommand = new Command("AddRecordItem", OnAddRecordItem);
            RemoveRecordItemCommand = new ButtonCommand("RemoveRecordItem", OnRemoveRecordItem)
            {
                Icon = IconEnum.DELETE,
                Description = "Delete",
            };

            // Runs last because loading reads the available atoms from Atom and the stored items
            // from _setting, both resolved just above.
            LoadRecordItems();
        }


        #endregion

        #region 方法

        /// <summary>
        /// 加载创建的数据集的设置项
        /// </summary>
        private void LoadRecordItems()
        {
            // The available atoms are fetched once and used as the lookup for every row, but each
            // row receives its own ObservableCollection copy, so changing one row's option list
            // does not touch another's.
            var availables = Atom.GetAvailableAtoms();
            var dataSetItems = new ObservableCollection<RecordItemViewModel>();
            foreach (var item in _setting.RecordItems)
            {
                // An item whose AtomId matches no available atom gets a null SelectedAtom; a new
                // row's selection already starts null, so that setter does nothing and the stored
                // AtomId and AtomName stay as saved. When a match is found, the setter writes the
                // atom's Id and DisplayName back into the item.
                var atom = availables.FirstOrDefault(a => a.Id == item.AtomId);
                dataSetItems.Add(new RecordItemViewModel(item) { SelectedAtom = atom, Atoms = new ObservableCollection<IAtom>(availables) });
            }
            // Each list is built in full and then assigned, so the view sees one RecordItems or
            // RecordRefItems property change instead of one collection change per item.
            RecordItems = dataSetItems;

            var refItems = new ObservableCollection<AtomRefItemControlViewModel>();
            foreach (var item in _setting.RecordRefItems)
            {
                refItems.Add(new AtomRefItemControlViewModel(this.Atom, _setting, item));
            }
            RecordRefItems = refItems;
        }

        /// <summary>
        /// 增加创建数据集的设置项命令
        /// </summary>
        /// <param name="obj">触发消息的对象</param>
        private void OnAddRecordItem(object obj)
        {
            if (IsVPTool)
            {
                // The setting creates and stores the new item first, then the row wrapping it is
                // shown; the row starts with no selected atom, so the item keeps whatever AtomId
                // AddItem gave it.
                RecordItems.Add(new RecordItemViewModel(_setting.AddItem()) { Atoms = new ObservableCollection<IAtom>(Atom.GetAvailableAtoms()) });
            }
            else
            {
                RecordRefItems.Add(new AtomRefItemControlViewModel(this.Atom, _setting, _setting.AddRefItem()));
            }
        }

        /// <summary>
        /// 删除创建数据集的设置项命令
        /// </summary>
        /// <param name="obj">触发消息的对象</param>
        private void OnRemoveRecordItem(object obj)
        {
            // obj is the row passed as command parameter; it leaves the bound list only when the
            // setting reports the item removed, so a null or wrong-typed parameter, or an item the
            // setting does not hold, changes neither the setting nor the list.
            if (IsVPTool)
            {
                RecordItemViewModel vm = obj as RecordItemViewModel;
                if (vm != null && _setting.RemoveItem(vm.RecordItem))
                {
                    RecordItems.Remove(vm);
                }
            }
            else
            {
                AtomRefItemControlViewModel vm = obj as AtomRefItemControlViewModel;
                if (vm != null && _setting.RemoveRefItem((vm.RefItem as RefItem<IVPRecord>)))
                {
                    RecordRefItems.Remove(vm);
                }
            }
        }
        #endregion
    }
}
