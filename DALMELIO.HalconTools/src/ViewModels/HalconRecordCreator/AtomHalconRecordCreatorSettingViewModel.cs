/*
 * Hosts the settings window for the record-creator atom. It creates a single page view model,
 * passing itself as that page's parent, and selects that page. The current and result previews are
 * both sent to the shared HalconRecordDisplayHost instance; the page calls UpdateCurrentRecord
 * when a background reference value changes.
 */
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.HalconTools.Models;
using DALMELIO.HalconTools.UserControls;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.HalconTools.ViewModels.HalconRecordCreator
{
    public class AtomHalconRecordCreatorSettingViewModel : AtomHalconSettingViewModelBase
    {
        #region 原子借用
        public AtomHalconRecordCreatorSetting mySetting;
        public AtomHalconRecordCreator myAtom;
        #endregion

        #region 属性
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;
        public AtomHalconRecordCreatorSettingPageViewModel PageViewModel { get; set; }
        public override ObservableCollection<string> PreviewNames { get; set; } = new ObservableCollection<string>()
        {
            "Current",
            "Result"
        };
        #endregion

        #region 数方法
        public AtomHalconRecordCreatorSettingViewModel(IAtom atom) : base(atom)
        {
            // Both values come from `as` casts. The page constructor reads atom.mySetting, so the
            // atom passed in must be an AtomHalconRecordCreator.
            myAtom = atom as AtomHalconRecordCreator;
            mySetting = atom.Setting as AtomHalconRecordCreatorSetting;

            // Passing this as parent is what lets the page's background editors trigger
            // UpdateCurrentRecord.
            PageViewModel = new AtomHalconRecordCreatorSettingPageViewModel(myAtom, this);
            PageVMs.Add(PageViewModel);
            SelectedPageVM = PageViewModel;
        }

        /// <summary>
        /// Builds the record from the base class's HalconAtom and hands it to the display instance
        /// shared by atoms. UpdateResultRecord does the same with the result record.
        /// </summary>
        public override void UpdateCurrentRecord()
        {
            var record = HalconAtom.CreateCurrentRecord();
            HalconRecordDisplayHost.InstanceUsedByAtom.DisplayRecord(record);
        }
        public override void UpdateResultRecord()
        {
            var record = HalconAtom.CreateResultRecord();
            HalconRecordDisplayHost.InstanceUsedByAtom.DisplayRecord(record);
        }

        protected override void OnClean()
        {
            base.OnClean();
            // PageViewModel is a settable property, hence the null-conditional call.
            PageViewModel?.Clean();
        }

        #endregion
    }
}
