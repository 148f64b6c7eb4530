/*
 * Settings view model for the Halcon engine atom. Besides the Current and Result previews of the
 * base class, it adds a Runtime preview in which the engine's HDev window operators draw straight
 * into the shared atom display host. Whenever Runtime is not selected, or the view model is
 * cleaned, the engine is pointed back at the atom's virtualWindow.
 */
using HalconDotNet;
using DALMELIO.HalconTools.Models;
using DALMELIO.HalconTools.ViewModels.HalconEngineExcutor;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.HalconTools.ViewModels
{
    public class AtomHalconEngineExcutorSettingViewModel : AtomHalconSettingViewModelBase
    {
        /// <summary>
        /// Both fields are filled with as-casts, so each is null when the atom or its setting is of
        /// another type.
        /// </summary>
        public AtomHalconEngineExcutorSetting mySetting;
        public AtomHalconEngineExcutor myAtom;
        public override AtomSettingWindowSize WindowSize
        {
            get
            {
                return AtomSettingWindowSize.HalconEngineExcutor;
            }
        }

        public AtomHalconEngineExcutorSettingPageViewModel PageViewModel { get; set; }

        protected override void OnClean()
        {
            base.OnClean();
            // Points the engine back at virtualWindow, so it no longer draws into the shared host
            // once this view is cleaned.
            this.myAtom.MyEngine.SetHDevOperators(new HDevOpMultiWindowImpl(new HalconDotNet.HTuple[] { this.myAtom.virtualWindow }));
            PageViewModel?.Clean();
        }

        /// <summary>
        /// These three names equal SegCurrentName, SegOperatorName and SegResultName, the values
        /// the base class compares the selection against.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> PreviewNames { get; set; } = new System.Collections.ObjectModel.ObservableCollection<string> { "Current", "Runtime", "Result" };
        public AtomHalconEngineExcutorSettingViewModel(IAtom atom) : base(atom)
        {
            this.myAtom = atom as AtomHalconEngineExcutor;
            this.mySetting = atom.Setting as AtomHalconEngineExcutorSetting;
            this.PageViewModel = new AtomHalconEngineExcutorSettingPageViewModel(this.myAtom, this);
            this.PageVMs.Add(PageViewModel);
            this.SelectedPageVM = PageViewModel;
        }

        public override void UpdateCurrentRecord()
        {
            var record = HalconAtom.CreateCurrentRecord();
            UserControls.HalconRecordDisplayHost.InstanceUsedByAtom.DisplayRecord(record);
        }

        public override void UpdateResultRecord()
        {
            var record = HalconAtom.CreateResultRecord();
            UserControls.HalconRecordDisplayHost.InstanceUsedByAtom.DisplayRecord(record);
        }

        public override void UpdateOtherRecords()
        {
            base.UpdateOtherRecords();

            // Runs after the base setter has redrawn Current or Result. Switching to Runtime
            // clears the host before the engine draws into it. Any other choice keeps the redrawn
            // record while the engine writes to virtualWindow.
            if (SelectedPreviewName == SegOperatorName)
            {
                UserControls.HalconRecordDisplayHost.InstanceUsedByAtom.Clear();
                this.myAtom.MyEngine.SetHDevOperators(new HDevOpMultiWindowImpl(new HalconDotNet.HTuple[] { UserControls.HalconRecordDisplayHost.InstanceUsedByAtom.MyHalconWindow }));
            }
            else
            {
                this.myAtom.MyEngine.SetHDevOperators(new HDevOpMultiWindowImpl(new HalconDotNet.HTuple[] { this.myAtom.virtualWindow }));
            }
        }
    }
}
