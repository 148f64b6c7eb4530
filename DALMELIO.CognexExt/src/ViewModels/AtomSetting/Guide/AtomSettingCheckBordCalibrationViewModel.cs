/*
 * Backs the settings panel of a calibration atom. It resolves the image referenced by the
 * setting's RefImage, shows it on the shared RecordDisplayHost and hands it to an inner
 * calibration view model as its input image. Handlers subscribed in the constructor keep these in
 * step afterwards: a new reference choice pushes the image to both, each record raised by the
 * calibration setting replaces the display, and the atom's running state and the IZalnovioService
 * status both drive IsEnabled. InitCogRecord must run before the first SetImage call because it
 * assigns DisplayHost, and OnClean removes each subscription the constructor made.
 */
using System;
using Cognex.VisionPro;
using System.Collections.Generic;
using DALMELIO.CognexExt.Models.Atoms.Guide.CheckBordCalibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;


namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Guide
{
    public class AtomSettingCheckBordCalibrationViewModel : AtomSettingViewModelBase
    {
        #region Custom Property

        private ICogRecordControlService _cogRecordControlService;
        private IList<Type> _compatibleTypes;
        /// <summary>
        /// Both MySetting and MyAtom come from "as" casts, so they are null when the atom or its
        /// setting is of another type; the constructor dereferences them without a check, so it
        /// needs an atom of the matching calibration type.
        /// </summary>
        private AtomSettingCheckBordCalibration MySetting { get; set; }
        private AtomCheckBordCalibration MyAtom { get; set; }
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Normal;
        public DALMELIO.Presentation.ViewModels.Common.Reference.RefInputItemControlViewModel RefImageViewModel { get; set; }

        public InnerAtom_CheckBordCalibration_ViewModel Calibration_ViewModel { get; set; }

        public DALMELIO.CognexExt.UserControls.RecordDisplayHost DisplayHost { get; private set; }

        /// <summary>
        /// Backing field for IsShowWattingMask; the setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private bool isShowWattingMask;
        public bool IsShowWattingMask
        {
            get => isShowWattingMask;
            set
            {
                isShowWattingMask = value;
                RaisePropertyChanged(nameof(IsShowWattingMask));
            }
        }

        #endregion


        public AtomSettingCheckBordCalibrationViewModel(IAtom atom) : base(atom)
        {
            MySetting = atom.Setting as AtomSettingCheckBordCalibration;
            MyAtom=atom as AtomCheckBordCalibration;
            // Must come before the SetImage calls below, because it assigns DisplayHost.
            InitCogRecord();

            ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().StatusChanged += AtomSettingCheckBordCalibrationViewModel_StatusChanged;
            // Calling the handler once with null arguments applies the current service status at
            // once instead of waiting for its first change; the handler ignores both arguments.
            AtomSettingCheckBordCalibrationViewModel_StatusChanged(null, null);

            // Null when nothing is referenced yet, in which case the display is left as it is.
            var imageData = MySetting.GetReferencedData(MySetting.RefImage);
            if (imageData != null)
            {
                DisplayHost.SetImage(imageData as Cognex.VisionPro.ICogImage, Atom as IAtomCog);
            }

            RefImageViewModel = new AtomRefInputItemControlViewModel(atom, MySetting.RefImage, null)
            { ShowSelectType = false, IsNameEditable = false, Name = "CalibrationEnum.InputImage".Translate() ,ShowHeader=false};
            RefImageViewModel.RefInputItemChanged += RefImageViewModel_RefInputItemChanged;


            MySetting.CheckBordCalibration.RecordChanged += CheckBordCalibration_RecordChanged;
            Calibration_ViewModel = new ViewModels.InnerAtoms.InnerAtom_CheckBordCalibration_ViewModel(MySetting.CheckBordCalibration);
            // The inner view model gets the same image as the display; the cast yields null when
            // the referenced data is not an ICogImage.
            Calibration_ViewModel.MySetting.InputImage=imageData as Cognex.VisionPro.ICogImage;

            MyAtom.RunningStateChanged += MyAtom_RunningStateChanged;
        }

        #region Method

        /// <summary>
        /// Item1 is true while the atom runs: editing is disabled and the waiting mask shown. When
        /// it stops with Completed, the referenced image is read again and redisplayed; any other
        /// end status leaves the display unchanged.
        /// </summary>
        private void MyAtom_RunningStateChanged(object sender, Tuple<bool, AtomStatus> e)
        {
            IsEnabled = !e.Item1;
            IsShowWattingMask = e.Item1;

            if(!e.Item1)
            {
                if(e.Item2== AtomStatus.Completed)
                {
                    var imageData = MySetting.GetReferencedData(MySetting.RefImage);
                    if (imageData != null)
                    {
                        DisplayHost.SetImage(imageData as Cognex.VisionPro.ICogImage, Atom as IAtomCog);
                    }
                }
            }
        }

        /// <summary>
        /// A Running status disables editing and any other status enables it.
        /// MyAtom_RunningStateChanged also writes IsEnabled, so whichever handler fires last
        /// decides the value.
        /// </summary>
        private void AtomSettingCheckBordCalibrationViewModel_StatusChanged(object value1, object value2)
        {
            if (ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().Status == RunningStatus.Running)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }


        private void CheckBordCalibration_RecordChanged(object sender, ICogRecord e)
        {
            // A null record is ignored, so the display keeps what it last showed.
            if (e != null)
            {
                DisplayHost.SetRecord(e, Atom as IAtomCog);
            }
        }


        /// <summary>
        /// 初始化相关内容
        /// </summary>
        private void InitCogRecord()
        {
            _compatibleTypes = new List<Type>();
            _compatibleTypes.Add(typeof(ICogImage));
            _compatibleTypes.Add(typeof(ICogRecord));
            _cogRecordControlService = ServiceManager.Instance.GetService<ICogRecordControlService>();
            // DisplayHost is a shared instance rather than one created per view model, which is
            // why OnClean only drops the reference instead of disposing it.
            DisplayHost = DALMELIO.CognexExt.UserControls.RecordDisplayHost.InstanceUsedByAtom;
        }
        /// <summary>
        /// Detaches every handler the constructor attached, so the setting, the atom and the
        /// service no longer hold this view model through their events, then cleans the inner
        /// calibration view model.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            MySetting.CheckBordCalibration.RecordChanged -= CheckBordCalibration_RecordChanged;
            RefImageViewModel.RefInputItemChanged -= RefImageViewModel_RefInputItemChanged;
            MyAtom.RunningStateChanged -= MyAtom_RunningStateChanged;

            ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().StatusChanged -= AtomSettingCheckBordCalibrationViewModel_StatusChanged;
            Calibration_ViewModel.Clean();
            DisplayHost = null;
        }

        /// <summary>
        /// Unlike the constructor, a null lookup here leaves both the inner view model's input
        /// image and the display untouched.
        /// </summary>
        private void RefImageViewModel_RefInputItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            var imageData = MySetting.GetReferencedData(MySetting.RefImage);
            if (imageData != null)
            {
                Calibration_ViewModel.MySetting.InputImage = imageData as Cognex.VisionPro.ICogImage;
                DisplayHost.SetImage(imageData as Cognex.VisionPro.ICogImage, Atom as IAtomCog);
            }
        }
        #endregion
    }
}
