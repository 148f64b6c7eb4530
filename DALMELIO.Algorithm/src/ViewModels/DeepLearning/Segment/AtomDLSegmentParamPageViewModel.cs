/*
 * Builds the parameter page for the segmentation tool: a model file reference editor, a core count
 * box, an area threshold box and a Mkldnn checkbox, plus a GPU checkbox in GPU work mode. Each
 * value editor gets a setter lambda and a getter lambda that go straight to the shared setting
 * object, so the page keeps no copy of the values. Only a model file change also marks the atom
 * through an event handler, which OnClean must later detach.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;


namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Segment
{
    /// <summary>
    /// Parameter page for the segmentation tool; fields map one to one onto the setting object.
    /// </summary>
    class AtomDLSegmentParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        #region Properties
        public AtomDLSegmentSetting _setting { get; private set; }
        public AtomDLSegment _atom { get; private set; }

        public AtomRefItemControlViewModel DLModelPathVM;
        public IntTextBoxHeaderViewModel CpuCoreVM;
        public IntTextBoxHeaderViewModel AreaThresholdVM;
        public CheckBoxHeaderViewModel UseMkldnnVM;
        public CheckBoxHeaderViewModel UseGPUVM { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The setting's Atom must be non-null; the GPU check casts it to AtomDLBase and reads a
        /// field.
        /// </summary>
        public AtomDLSegmentParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomDLSegmentSetting setting)
        {
            this.Description = "Atom.Algorithm2D.AlgorithmParameter";
            this.VMType = AlgoPageViewModelType.AlgoSetting;
            this._setting = setting;
            // _atom is both the owner passed to the model path editor and the object whose
            // ParamsChanged the handler sets, so the setting's Atom must really be an
            // AtomDLSegment, not just some AtomDLBase.
            this._atom = setting.Atom as AtomDLSegment;

            // Changing the model file raises RefItemChanged, which flags ParamsChanged on the
            // atom.
            this.DLModelPathVM = new AtomRefItemControlViewModel(
                this._atom,
                this._setting,
                this._setting.DLModelPath)
            { Description = "Atom.Algorithm2D.DLModelPath", DirectoryMode = Presentation.ViewModels.Common.Reference.DirectoryMode.File, FileFilter = "Bin files (*.bin)|*.bin" };
            // This subscription keeps the page reachable from the reference editor until OnClean
            // removes it.
            this.DLModelPathVM.RefItemChanged += DLModelPathVM_RefItemChanged;

            this.CpuCoreVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.DLCPUCore",
                                (x) =>
                                {
                                    // The getter and setter read and write _setting at the moment
                                    // they are called, so the editor always shows the setting's
                                    // current value rather than a copy taken at construction.
                                    this._setting.CpuCoreNum = x;
                                },
                                () =>
                                {
                                    return this._setting.CpuCoreNum;
                                })
            { MinValue = 1 };

            // Area threshold is a whole number with floor 0, so zero is allowed.
            this.AreaThresholdVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.DLSegmentAreaThreshold",
                                (x) =>
                                {
                                    this._setting.AreaThreshold = x;
                                },
                                () =>
                                {
                                    return this._setting.AreaThreshold;
                                })
            { MinValue = 0 };
            // The Mkldnn flag is written straight to the setting; unlike a model path change it
            // does not set ParamsChanged on this page.
            this.UseMkldnnVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.DLSegmentUseMkldnn",
                                (x) =>
                                {
                                    this._setting.UseMkldnn = x;
                                },
                                () =>
                                {
                                    return this._setting.UseMkldnn;
                                });


            // Order added is the order shown on the page.
            this.Items.Add(this.DLModelPathVM);
            this.Items.Add(this.CpuCoreVM);
            this.Items.Add(this.AreaThresholdVM);
            this.Items.Add(this.UseMkldnnVM);
            // The GPU checkbox is created only in GPU work mode, leaving UseGPUVM null otherwise.
            if (((setting.Atom as AtomDLBase)._dLAtomWorkMode == DLAtomWorkMode.GPU))
            {
                // These lambdas capture the constructor's setting parameter instead of _setting;
                // both name the same object, since _setting is assigned from it and is only
                // privately settable.
                this.UseGPUVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.DLUseGpu",
                                (x) =>
                                {
                                    setting.UseGPU = x;
                                },
                                () =>
                                {
                                    return setting.UseGPU;
                                });
                // Added after the other four editors, so when present the GPU checkbox is the last
                // row on the page.
                this.Items.Add(this.UseGPUVM);
            }

        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Detaches the model path handler attached in the constructor.
        /// </summary>
        protected override void OnClean()
        {
            // Base cleanup runs first, then the one handler attached in the constructor is
            // removed.
            base.OnClean();
            this.DLModelPathVM.RefItemChanged -= DLModelPathVM_RefItemChanged;
            
        }
        private void DLLocateModelPathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            _atom.ParamsChanged = true;
        }
        private void DLModelPathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // The flag is set whatever the change mode or the values in e, so any kind of
            // reference change to the model marks the atom.
            _atom.ParamsChanged = true;
        }
        
        #endregion
    }
}
