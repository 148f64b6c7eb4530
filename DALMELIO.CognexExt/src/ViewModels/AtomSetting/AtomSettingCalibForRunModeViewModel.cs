/*
 * Runs the settings panel for a run-mode calibration atom. It binds the atom's input-image
 * reference and an inner-atom view model, and draws on the display host taken from
 * RecordDisplayHost.InstanceUsedByAtom. Editing is disabled while IZalnovioService reports Run.
 * The constructor sets up the display host first, then calls the status handler and the
 * reference-image handler once by hand, so the panel opens with the right enablement and the
 * current image. Selection changes in the inner atom are routed to the display, and OnClean
 * detaches every subscription the constructor made.
 */
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Windows;
using Cognex.VisionPro;
using Cognex.VisionPro.Display;

using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingCalibForRunModeViewModel : AtomSettingViewModelBase
    {
        #region atom setting item props

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Medium;

        public InnerAtom_CalibForRunMode_ViewModel InnerAtomCalibForRunModeViewModel { get; set; }

        public RefItemControlViewModel RefImageViewModel { get; set; }

        public AtomCalibForRunMode MyAtom { get; set; }
        public AtomSettingCalibForRunMode MyAtomSetting { get; set; }

        #endregion atom setting item props
        private IZalnovioService _zalnovioService;
        public RecordDisplayHost DisplayHost { get; private set; }
        private ICogRecordControlService _cogRecordControlService;
        private IList<Type> _compatibleTypes;

        public AtomSettingCalibForRunModeViewModel(IAtom atom) : base(atom)
        {
            // Must come first because DisplayHost is filled here and the reference-image handler
            // called at the end of the constructor draws on it; moved later, that call would hit a
            // null host.
            InitCogRecord();

            // The cast uses `as`, so the atom must be an AtomCalibForRunMode; any other type
            // leaves MyAtom null and the next line throws NullReferenceException.
            MyAtom = atom as AtomCalibForRunMode;
            MyAtomSetting = MyAtom.Settings;

            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += AtomSettingCalibForRunModeViewModel_StatusChanged;
            // The StatusChanged event only reports later changes, so the handler is called once
            // directly to set IsEnabled from the current status; it ignores both arguments, which
            // makes the nulls harmless.
            AtomSettingCalibForRunModeViewModel_StatusChanged(null, null);






            RefImageViewModel = new AtomRefItemControlViewModel(MyAtom, MyAtomSetting, MyAtomSetting.RefImage);
            RefImageViewModel.Description = TranslateHelper.Translate("Atom.CalibForRunMode.ViewModel.InputImage");
            RefImageViewModel.RefItemChanged += RefImageViewModel_RefItemChanged;

            InnerAtomCalibForRunModeViewModel = new InnerAtom_CalibForRunMode_ViewModel(MyAtomSetting.CalibForRunModeInnerAtom);
            //inner Atom回傳的資料要顯示在atom setting進去後的右邊畫面
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged += InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;


            //for the first time
            MyAtom.UpdateImageToInnerAtom();
            // Runs the same path as a user change of the reference, so the display shows the
            // current input image as soon as the panel opens; the handler ignores mode and event
            // args.
            RefImageViewModel_RefItemChanged(null, RefChangeMode.Setting, null);

        }

        /// <summary>
        /// Any status other than Run enables the panel. For example, Run disables it and every
        /// other value re-enables it. The status is read from the service fetched here, not from
        /// the arguments.
        /// </summary>
        private void AtomSettingCalibForRunModeViewModel_StatusChanged(object value1, object value2)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService.Status == RunningStatus.Run)
            {
                this.IsEnabled = false;
            }else
                this.IsEnabled = true;
        }

        /// <summary>
        /// Pushes the newly referenced image into the inner atom before resolving and showing it.
        /// When the reference resolves to null, the display keeps whatever it showed before.
        /// </summary>
        private void RefImageViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            MyAtom.UpdateImageToInnerAtom();
            var image = MyAtomSetting.GetReferencedData(MyAtomSetting.RefImage);
            if (image != null)
                DisplayHost.SetImage(image as ICogImage, this.Atom as IAtomCog);
        }

        /// <summary>
        /// A record is tested before an image, so a record selection shows its full graphics.
        /// Anything else, including a null selection, falls back to the atom's reference input
        /// image, for example when a selection is cleared.
        /// </summary>
        private void InnerAtomCalibForRunModeViewModel_SelectedRecordChanged(object sender, object e)
        {
            if (e is ICogRecord)
            {
                DisplayHost.SetRecord(e as ICogRecord, Atom as IAtomCog);

                return;
            }
            if (e is ICogImage)
            {
                DisplayHost.SetImage(e as ICogImage, Atom as IAtomCog);

                return;
            }
            var image = MyAtomSetting.GetReferencedData(MyAtomSetting.RefImage);
            if (image != null)
                DisplayHost.SetImage(image as ICogImage, this.Atom as IAtomCog);
        }

        /// <summary>
        /// Collects the two accepted data types and the record control service. It takes the
        /// display host from the static InstanceUsedByAtom property rather than creating one.
        /// </summary>
        private void InitCogRecord()
        {
            _compatibleTypes = new List<Type>
            {
                typeof(ICogImage),
                typeof(ICogRecord)
            };


            _cogRecordControlService = ServiceManager.Instance.GetService<ICogRecordControlService>();

            DisplayHost = RecordDisplayHost.InstanceUsedByAtom;
        }

        /// <summary>
        /// Removes the three subscriptions made in the constructor, so the service and the child
        /// view models no longer call back into this panel once it is closed, then cleans both
        /// children.
        /// </summary>
        protected override void OnClean()
        {
            RefImageViewModel.RefItemChanged -= RefImageViewModel_RefItemChanged;
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged -= InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;

            _zalnovioService.StatusChanged -= AtomSettingCalibForRunModeViewModel_StatusChanged;

            RefImageViewModel.Clean();
            InnerAtomCalibForRunModeViewModel.Clean();

            // Only this panel's reference is dropped; the host itself is the static instance and
            // keeps its content.
            DisplayHost = null;
        }
    }
}
