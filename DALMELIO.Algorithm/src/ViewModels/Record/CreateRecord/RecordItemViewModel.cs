/*
 * Presents one RecordItem as a selectable row. Atoms holds the choices, and SelectedAtom writes
 * the chosen atom's Id and DisplayName straight into the wrapped item, keeping the model in step
 * with the selection.
 */
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Collections.ObjectModel;

namespace DALMELIO.Algorithm.ViewModels.Record.CreateRecord
{
    public class RecordItemViewModel : ViewModel
    {
        #region 字段

        /// <summary>
        /// Set once in the constructor and exposed without a setter; every selection change below
        /// is written into this same object.
        /// </summary>
        private RecordItem _recordItem;
        private IAtom _selectedAtom;
        private ObservableCollection<IAtom> _atoms = new ObservableCollection<IAtom>();
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="recordItem"></param>
        public RecordItemViewModel(RecordItem recordItem)
        {
            _recordItem = recordItem;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 记录项对象
        /// </summary>
        public RecordItem RecordItem
        {
            get => _recordItem;
        }

        /// <summary>
        /// 算法列表
        /// </summary>
        public ObservableCollection<IAtom> Atoms
        {
            get => _atoms;
            set
            {
                if (_atoms != value)
                {
                    _atoms = value;
                    RaisePropertyChanged("Atoms");
                }
            }
        }
        /// <summary>
        /// 当前选中的算法
        /// </summary>
        public IAtom SelectedAtom
        {
            get => _selectedAtom;
            set
            {
                if (_selectedAtom != value)
                {
                    _selectedAtom = value;
                    RaisePropertyChanged("SelectedAtom");
                    // Example: choosing an atom with Id "a1" sets AtomId to "a1" and AtomName to
                    // that atom's DisplayName, while choosing null clears both to empty strings;
                    // assigning the atom already selected skips this entirely.
                    if (value != null)
                    {
                        _recordItem.AtomId = value.Id;
                        _recordItem.AtomName = value.DisplayName;
                    }
                    else
                    {
                        _recordItem.AtomId = string.Empty;
                        _recordItem.AtomName = string.Empty;
                    }
                }
            }
        }
    }
    #endregion
}
