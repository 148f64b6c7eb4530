/*
 * Builds the set-pin atom settings window as a navigation wizard. The top view model passes the
 * atom to SetPinNavigateManagerViewModel and does no work of its own in InitializeSettingItems.
 * The step view models share NavigateItemViewModel, which holds the atom, casts its setting to
 * AtomSetPinSetting and translates keys under the "Atom.SetPin." prefix. The image, calibration
 * and fixture steps each wrap one reference or inner-atom view model and forward its changes as
 * their own event. Each step's OnClean unsubscribes its handlers before cleaning the wrapped view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using NavigateStepType = DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.NavigateStepType;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    public class AtomSetPinSettingViewModel : AtomSettingViewModelBase
    {
        public AtomSetPinSettingViewModel(IAtom atom) : base(atom)
        {
            NavigateManagerVM = new SetPinNavigateManagerViewModel(atom as AtomSetPin);
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.XLarge;

        public SetPinNavigateManagerViewModel NavigateManagerVM { get; set; }

        protected override void InitializeSettingItems()
        {
            
        }

        /// <summary>
        /// The navigator is cleaned before the base and then set to null, so a repeated clean skips
        /// it through the null-conditional call.
        /// </summary>
        protected override void OnClean()
        {
            NavigateManagerVM?.Clean();
            NavigateManagerVM = null;
            base.OnClean();
        }
    }

    /// <summary>
    /// The second step. It wraps the run-mode calibration inner atom and re-raises its selected
    /// record as CalibrationRecordChanged.
    /// </summary>
    internal class NavigateCalibrationStepViewModel : NavigateItemViewModel
    {
        public NavigateCalibrationStepViewModel(AtomSetPin atom) : base(atom)
        {
            Tag = NavigateStepType.Calibration;
            Index = 2;
            Header = Tip = Translate("Calibration");
            InnerAtomCalibForRunModeVM = new InnerAtom_CalibForRunMode_ViewModel(Setting.CalibForRunModeInnerAtom);
            InnerAtomCalibForRunModeVM.SelectedRecordChanged += InnerAtomCalibForRunModeVM_SelectedRecordChanged;
        }

        public event EventHandler<ICogRecord> CalibrationRecordChanged;
        public InnerAtom_CalibForRunMode_ViewModel InnerAtomCalibForRunModeVM { get; set; }

        /// <summary>
        /// Each real change also calls Setting.ResetFixturePattern before notifying. Setting the
        /// same value returns early and leaves the pattern untouched.
        /// </summary>
        public bool UseCurrentCalibration
        {
            get => Setting.UseCurrentCalibration;
            set
            {
                if (Setting.UseCurrentCalibration == value)
                    return;

                Setting.UseCurrentCalibration = value;
                Setting.ResetFixturePattern();
                RaisePropertyChanged();
            }
        }

        public void UpdateRecord()
        {
            InnerAtomCalibForRunModeVM.UpdateDisplay();
        }

        protected override void OnClean()
        {
            InnerAtomCalibForRunModeVM.SelectedRecordChanged -= InnerAtomCalibForRunModeVM_SelectedRecordChanged;
            InnerAtomCalibForRunModeVM?.Clean();
            InnerAtomCalibForRunModeVM = null;
            base.OnClean();
        }

        /// <summary>
        /// Only ICogRecord payloads are forwarded; any other selection is dropped silently.
        /// </summary>
        private void InnerAtomCalibForRunModeVM_SelectedRecordChanged(object sender, object e)
        {
            if (e is ICogRecord record)
            {
                CalibrationRecordChanged?.Invoke(sender, record);
            }
        }
    }

    internal class NavigateFixtureStepViewModel : NavigateItemViewModel
    {
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly.
        /// </summary>
        public EventHandler<ICogRecord> FixtureRecordChanged;
        /// <summary>
        /// Set by the image handler and filled with graphics by the graphics handler, so an image
        /// must arrive before its graphics can be attached.
        /// </summary>
        private ICogRecord _record;

        public NavigateFixtureStepViewModel(AtomSetPin atom) : base(atom)
        {
            Tag = NavigateStepType.Fixture;
            Index = 3;
            Header = Tip = Translate("Fixture");
            InnerAtomPMAlignVM = new InnerAtom_PMAlign_ViewModel(Setting.PMAlignInnerAtom);

            Setting.PMAlignInnerAtom.UpdateImage += PMAlignInnerAtom_UpdateImage;
            Setting.PMAlignInnerAtom.UpdateGraphic += PMAlignInnerAtom_UpdateGraphic;
        }

        public InnerAtom_PMAlign_ViewModel InnerAtomPMAlignVM { get; set; }

        public void UpdateDisplay()
        {
            InnerAtomPMAlignVM.UpdateDisplay();
        }

        protected override void OnClean()
        {
            _record = null;
            Setting.PMAlignInnerAtom.UpdateImage -= PMAlignInnerAtom_UpdateImage;
            Setting.PMAlignInnerAtom.UpdateGraphic -= PMAlignInnerAtom_UpdateGraphic;
            InnerAtomPMAlignVM?.Clean();
            InnerAtomPMAlignVM = null;
            base.OnClean();
        }

        /// <summary>
        /// If no image has arrived yet, the graphics are ignored and FixtureRecordChanged is raised
        /// with null. Sub-records are cleared each time, so graphics never pile up. Example: two
        /// GraphicInfo items holding 3 and 2 graphics give one "PMAlignGraphics" sub-record with 5
        /// graphics.
        /// </summary>
        private void PMAlignInnerAtom_UpdateGraphic(Models.InnerAtoms.Base.InnerAtomBase atom, System.Collections.Generic.List<Models.InnerAtoms.Base.GraphicInfo> graphics)
        {
            if (_record != null)
            {
                _record.SubRecords.Clear();
                var cgc = new CogGraphicCollection();
                var rec = new CogRecord("PMAlignGraphics", typeof(CogGraphicCollection), CogRecordUsageConstants.Result, true, cgc, "");
                _record.SubRecords.Add(rec);

                foreach (var g in graphics)
                {
                    foreach (ICogGraphic o in g.Graphics)
                    {
                        cgc.Add(o);
                    }
                }
            }

            FixtureRecordChanged?.Invoke(this, _record);
        }

        /// <summary>
        /// Each new image replaces the whole record and its sub-records. No event is raised here;
        /// the next graphics update raises it.
        /// </summary>
        private void PMAlignInnerAtom_UpdateImage(Models.InnerAtoms.Base.InnerAtomBase atom, ICogImage image)
        {
            _record = new CogRecord("PMAlign", typeof(ICogImage), CogRecordUsageConstants.Result, true, image, "");
        }
    }

    /// <summary>
    /// The first step. It wraps the setting's image reference and re-raises its changes as
    /// InputImageChanged.
    /// </summary>
    internal class NavigateInputImageStepViewModel : NavigateItemViewModel
    {
        public event RefChangedEventHandler InputImageChanged;

        public NavigateInputImageStepViewModel(AtomSetPin atom) : base(atom)
        {
            Tag = NavigateStepType.InputImage;
            Index = 1;
            Header = Tip = Translate("Image");

            ImageVM = new Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(Atom, Setting, Setting.Image){ Description = Translate("Image") };
            // Removing the handler before adding it keeps it attached exactly once.
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            ImageVM.RefItemChanged += ImageVM_RefItemChanged;
        }
        
        public Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel ImageVM { get; set; }

        /// <summary>
        /// Forwards the sender, mode and arguments unchanged.
        /// </summary>
        private void ImageVM_RefItemChanged(object sender, Presentation.ViewModels.Common.Reference.RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            InputImageChanged?.Invoke(sender, mode, e);
        }

        protected override void OnClean()
        {
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            ImageVM?.Clean();
            base.OnClean();
        }
    }

    /// <summary>
    /// The base for the set-pin steps. It holds the atom and marks every step visible on
    /// construction.
    /// </summary>
    public abstract class NavigateItemViewModel : Presentation.ViewModels.Common.Wizard.NavigateBarItemViewModel
    {
        public NavigateItemViewModel(AtomSetPin atom)
        {
            Atom = atom;
            IsVisible = true;
        }

        public AtomSetPin Atom { get; set; }

        /// <summary>
        /// Evaluated on each access through an as cast, so it yields null if the atom's setting is
        /// not an AtomSetPinSetting.
        /// </summary>
        public AtomSetPinSetting Setting => Atom.Setting as AtomSetPinSetting;

        /// <summary>
        /// Example: "Calibration" is looked up as the key "Atom.SetPin.Calibration".
        /// </summary>
        public string Translate(string key)
        {
            return ("Atom.SetPin." + key).Translate();
        }

        /// <summary>
        /// A lazy iterator that pairs each enum value with the translation of its name. Example: a
        /// value named Fixture is translated from "Atom.SetPin.Fixture". Enum.GetValues throws if
        /// the type is not an enum.
        /// </summary>
        protected IEnumerable<KeyValuePair<Enum, string>> GetEnumValues(Type enumType)
        {
            var values = Enum.GetValues(enumType).Cast<Enum>();
            foreach (var value in values)
            {
                yield return new KeyValuePair<Enum, string>(value, Translate(value.ToString()));
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
        }
    }
}
