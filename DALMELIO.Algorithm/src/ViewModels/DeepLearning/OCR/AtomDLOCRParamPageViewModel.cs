/*
 * Builds the parameter page of the deep-learning OCR tool's settings dialog as a list of editor
 * view models, each reading and writing one field of the shared AtomDLOCRSetting through a getter
 * and setter lambda pair. The work-mode radio group sends every change through UpdateWorkMode,
 * which stores the mode and toggles which editors are visible. The constructor calls it once at
 * the end so the initial visibility matches the stored mode. Changing either model file path sets
 * the OCR atom's ParamsChanged flag, and OnClean detaches those two handlers again.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;


using DALMELIO.Algorithm.Models.DeepLearning;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.OCR
{
    class AtomDLOCRParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        #region Properties
        /// <summary>
        /// Edited in place: every editor lambda below writes straight into this object rather than
        /// into a copy held by the page.
        /// </summary>
        public AtomDLOCRSetting _setting { get; private set; }
        /// <summary>
        /// The setting's atom cast to AtomDLOCR; the two path editors are built with it and the
        /// path change handlers set its ParamsChanged flag.
        /// </summary>
        public AtomDLOCR _atom { get; private set; }

        /// <summary>
        /// Editor for the recognition model file, bound to _setting.DLModelPath and filtered to
        /// .bin files; it stays visible in every work mode.
        /// </summary>
        public AtomRefItemControlViewModel DLModelPathVM;
        /// <summary>
        /// Editor for the locate model file, bound to _setting.DLLocateModelPath; UpdateWorkMode
        /// shows it only for LocateAndRecognize.
        /// </summary>
        public AtomRefItemControlViewModel DLLocateModelPathVM;
        public IntTextBoxHeaderViewModel CpuCoreVM;
        public DoubleTextBoxHeaderViewModel DetThresholdVM;
        public DoubleTextBoxHeaderViewModel DetBoxThresholdVM;
        public DoubleTextBoxHeaderViewModel DetUnclipRatioVM;


        public EnumSettableRadiosHeaderViewModel MyOcrWorkModeVM;

        /// <summary>
        /// Created only when the atom runs in DLAtomWorkMode.GPU; for any other mode it stays null
        /// and is never added to Items.
        /// </summary>
        public CheckBoxHeaderViewModel UseGPUVM { get; set; }
        #endregion

        #region Constructor
        public AtomDLOCRParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomDLOCRSetting setting)
        {
            this.Description = "Atom.Algorithm2D.AlgorithmParameter";
            this.VMType = AlgoPageViewModelType.AlgoSetting;
            this._setting = setting;
            this._atom = setting.Atom as AtomDLOCR;

            // The setter goes through UpdateWorkMode instead of writing the setting directly, so a
            // new radio choice also shows or hides the locate-model and detection editors.
            this.MyOcrWorkModeVM = new EnumSettableRadiosHeaderViewModel(
                "Atom.Algorithm2D.OCRWorkMode",
                typeof(OcrWorkMode),
                (x) =>
                {
                    this.UpdateWorkMode((OcrWorkMode)x);
                },
                () =>
                {
                    return this._setting.MyOcrWorkMode;
                });

            this.DLModelPathVM = new AtomRefItemControlViewModel(
                this._atom,
                this._setting,
                this._setting.DLModelPath)
            { Description = "Atom.Algorithm2D.OCRRecModelPath", DirectoryMode = Presentation.ViewModels.Common.Reference.DirectoryMode.File, FileFilter = "Bin files (*.bin)|*.bin" };
            // Paired with the unsubscribe in OnClean; while attached, the editor's event holds a
            // delegate that references this page.
            this.DLModelPathVM.RefItemChanged += DLModelPathVM_RefItemChanged;

            this.DLLocateModelPathVM = new AtomRefItemControlViewModel(
                this._atom,
                this._setting,
                this._setting.DLLocateModelPath)
            { Description = "Atom.Algorithm2D.OCRLocatePath", DirectoryMode = Presentation.ViewModels.Common.Reference.DirectoryMode.File, FileFilter = "Bin files (*.bin)|*.bin" };
            this.DLLocateModelPathVM.RefItemChanged += DLLocateModelPathVM_RefItemChanged;

            // Core count editor whose lower bound is MinValue = 1, so the editor's range starts at
            // one core, not zero.
            this.CpuCoreVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.DLCPUCore",
                                (x) =>
                                {
                                    this._setting.CpuCoreNum = x;
                                },
                                () =>
                                {
                                    return this._setting.CpuCoreNum;
                                })
            { MinValue = 1 };

            // The three detection editors share the same shape, three digits and a lower bound of
            // 0, and are visible only in LocateAndRecognize mode.
            this.DetThresholdVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.DLOCRCharacterThreshold",
                                (x) =>
                                {
                                    this._setting.DetThreshold = x;
                                },
                                () =>
                                {
                                    return this._setting.DetThreshold;
                                })
            { NumberOfDigits = 3,MinValue = 0 };
            this.DetBoxThresholdVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.DLOCRDetBoxThreshold",
                                (x) =>
                                {
                                    this._setting.DetBoxThreshold = x;
                                },
                                () =>
                                {
                                    return this._setting.DetBoxThreshold;
                                })
            { NumberOfDigits = 3, MinValue = 0 };
            this.DetUnclipRatioVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.DLOCRClipRatio",
                                (x) =>
                                {
                                    this._setting.DetUnclipRatio = x;
                                },
                                () =>
                                {
                                    return this._setting.DetUnclipRatio;
                                })
            { NumberOfDigits = 3,MinValue = 0 };

            // Items is filled in this order, so the mode selector comes first and the locate model
            // precedes the recognition model even though its editor was created second.
            this.Items.Add(this.MyOcrWorkModeVM);
            this.Items.Add(this.DLLocateModelPathVM);
            this.Items.Add(this.DLModelPathVM);
            this.Items.Add(this.CpuCoreVM);
            this.Items.Add(this.DetThresholdVM);
            this.Items.Add(this.DetBoxThresholdVM);
            this.Items.Add(this.DetUnclipRatioVM);
            // The check casts the setting's atom to AtomDLBase rather than using _atom; the GPU
            // checkbox, when created, is appended after all other editors.
            if (((setting.Atom as AtomDLBase)._dLAtomWorkMode == DLAtomWorkMode.GPU))
            {
                this.UseGPUVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.DLUseGpu",
                                (x) =>
                                {
                                    setting.UseGPU = x;
                                },
                                () =>
                                {
                                    return setting.UseGPU;
                                });
                this.Items.Add(this.UseGPUVM);
            }

            // Must run after every editor exists, because UpdateWorkMode sets IsVisible on the
            // locate-path and detection editors; it also writes the current mode back into the
            // setting unchanged.
            UpdateWorkMode(this._setting.MyOcrWorkMode);
        }

        

       
        /// <summary>
        /// Stores the mode and shows the locate model and the three detection editors only for
        /// OcrWorkMode.LocateAndRecognize; every other mode hides them.
        /// </summary>
        public void UpdateWorkMode(OcrWorkMode mode)
        {
            this._setting.MyOcrWorkMode = mode;

            this.DLLocateModelPathVM.IsVisible = mode == OcrWorkMode.LocateAndRecognize;
            this.DetThresholdVM.IsVisible = mode == OcrWorkMode.LocateAndRecognize;
            this.DetBoxThresholdVM.IsVisible = mode == OcrWorkMode.LocateAndRecognize;
            this.DetUnclipRatioVM.IsVisible = mode == OcrWorkMode.LocateAndRecognize;

        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Runs the base cleanup first, then detaches the two path handlers attached in the
        /// constructor.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.DLModelPathVM.RefItemChanged -= DLModelPathVM_RefItemChanged;
            this.DLLocateModelPathVM.RefItemChanged -= DLLocateModelPathVM_RefItemChanged;
        }
        /// <summary>
        /// Any reference change to the locate model, whatever its RefChangeMode, only raises the
        /// atom's ParamsChanged flag; all three arguments are ignored.
        /// </summary>
        private void DLLocateModelPathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            _atom.ParamsChanged = true;
        }
        private void DLModelPathVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            _atom.ParamsChanged = true;
        }
        

        #endregion
    }
}
