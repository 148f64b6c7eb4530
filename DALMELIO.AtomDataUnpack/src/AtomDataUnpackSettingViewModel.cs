/*
 * Backs the atom's settings window with a reference editor for DataSet. Whenever that reference
 * changes, it rebuilds the atom's output items from the referenced list, so names and types appear
 * before any run. Values are filled in only later by DoRun. The change handler is attached in the
 * constructor and detached in OnClean.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DataSetItem = DALMELIO.Services.Zalnovio.DataItem;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AtomDataUnpack
{
    /// <summary>
    /// 数据解包原子配置VM
    /// </summary>
    public class AtomDataUnpackSettingViewModel : AtomSettingViewModelBase
    {
        #region Properties

        /// <summary>
        /// 数据集配置项RefItemControlViewModel
        /// </summary>
        public RefItemControlViewModel DataSetVM { get; set; }
        /// <summary>
        /// The settings window uses the normal size.
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Normal;

        public AtomDataUnpackSetting Setting { get; set; }

        public AtomDataUnpack AtomModel { get; set; }

        #endregion

        #region Construtors

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomDataUnpackSettingViewModel(IAtom atom) : base(atom)
        {
            AtomModel = atom as AtomDataUnpack;
            // Both casts use as, so DataSetVM is created only when the atom carries an
            // AtomDataUnpackSetting.
            Setting = atom.Setting as AtomDataUnpackSetting;
            //数据集，创建Vm
            if (Setting != null)
            {
                DataSetVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, Setting.DataSet);
                DataSetVM.Description = "AtomDataUnpack.DataSet";
                // Removing before adding keeps the handler attached exactly once.
                DataSetVM.RefItemChanged -= DataSetVM_RefItemChanged;
                DataSetVM.RefItemChanged += DataSetVM_RefItemChanged;
            }
        }

        List<string> outputItemIds = new List<string>();
        private void DataSetVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            object obj = Setting.GetReferencedData(Setting.DataSet);
            // Outputs are cleared before the null check, so a reference that resolves to null
            // leaves the atom with no output items.
            AtomModel.ClearOutputItems();
            List<object> datasetList = obj as List<object>;
            if (obj == null)
                return;
            foreach (var item in datasetList)
            {
                if (item is DataSetItem dataItem)
                {
                    DataSetItem dataSetItem = item as DataSetItem;
                    // Only the name and type are registered here, and entries that are not
                    // DataSetItem are skipped.
                    AtomModel.AddOutputItem(dataSetItem.Name, false, dataSetItem.Type);
                }
            }


           
        }

        #endregion



        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The handler is detached before DataSetVM is cleaned, so no further reference change
            // reaches this view model.
            DataSetVM.RefItemChanged -= DataSetVM_RefItemChanged;
            DataSetVM.Clean();
        }
    }
}
