/*
 * Edits the region-of-interest part of an algorithm input: a match-region chooser, a fit-image
 * command, and the ROI geometry view model taken from a record view model. `MatchRegion.All` means
 * no separate ROI, so the fit button, the space-name selector and the reference switch are hidden
 * for it. When `ROISetting` raises `MatchRegionChanged`, `Setting_MatchRegionChanged` removes the
 * old ROI from the record and adds the setting's current ROI. When the chooser is used, its
 * callback also refreshes the visibility flags, fits the new ROI into the image and raises
 * `ROIChanged`. `OnClean` detaches the handler from `ROISetting`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels
{
    public class AlgoROISettingViewModel : ViewModel
    {
        private RefGeometryViewModel _refGeometryVM;

        private bool _isRectShowArrow;

        #region VM

        /// <summary>
        /// Combined with "region is not All" to produce `IsSpaceNameVisible`, both here and in
        /// `UpdateRecordVM` and the chooser callback.
        /// </summary>
        private bool _allowSelectSpaceName = true;

        public CommandBase FitImageCommand { get; }

        public AlgoROISetting ROISetting { get; }

        public VPRecordViewModel RecordVM { get; private set; }

        public EnumSettableChoiceHeaderViewModel MatchRegionVM { get; set; }

        private bool _allowFitImage = true;
        private bool _allowChangeMatchRegion = true;
        private bool _isSwitchReferenceVisible = true;
        private bool _isSpaceNameEnabled = true;
        private bool _isSpaceNameVisible = true;
        private string _imageCurrentSpaceName = "Root";
        public RefGeometryViewModel RefGeometryVM
        {
            get => _refGeometryVM;
            private set
            {
                _refGeometryVM = value;
                RaisePropertyChanged(nameof(RefGeometryVM));
            }
        }

        public string ImageCurrentSpaceName
        {
            get => _imageCurrentSpaceName;
            set
            {
                if (_imageCurrentSpaceName == value)
                    return;
                _imageCurrentSpaceName = value;
                RaisePropertyChanged(nameof(ImageCurrentSpaceName));
            }
        }

        /// <summary>
        /// Stored on `ROISetting.IsReference` and pushed to the current geometry view model; it
        /// raises no notification itself. A geometry view model fetched later reads this value when
        /// it is created.
        /// </summary>
        public bool AllowReference
        {
            get => ROISetting.IsReference;
            set
            {
                ROISetting.IsReference = value;
                if (RefGeometryVM != null)
                {
                    RefGeometryVM.AllowReference = value;
                }
            }
        }

        public bool AllowFitImage
        {
            get => _allowFitImage;
            set
            {
                if (_allowFitImage == value)
                    return;
                _allowFitImage = value;
                if (FitImageCommand != null)
                {
                    // Visible only when fitting is allowed and the region is not All; for example,
                    // `AllowFitImage = true` with region All still hides the button.
                    FitImageCommand.IsVisible = value && ROISetting.MatchRegion != MatchRegion.All;
                }
                RaisePropertyChanged(nameof(AllowFitImage));
            }
        }

        public bool AllowChangeMatchRegion
        {
            get => _allowChangeMatchRegion;
            set
            {
                if (_allowChangeMatchRegion == value)
                    return;
                _allowChangeMatchRegion = value;
                if (MatchRegionVM != null)
                {
                    // Reads the current enum member's field by name through reflection; the
                    // chooser stays hidden when that member carries `NoneEnumeratingAttribute`,
                    // even when changing is allowed.
                    MatchRegionVM.IsVisible = value && !ROISetting.MatchRegion.GetType()
                        .GetField(ROISetting.MatchRegion.ToString()).GetCustomAttributes(typeof(NoneEnumeratingAttribute), false).Any();
                }
                RaisePropertyChanged(nameof(AllowChangeMatchRegion));
            }
        }

        public bool AllowSelectSpaceName
        {
            get => _allowSelectSpaceName;
            set
            {
                if (_allowSelectSpaceName == value)
                    return;
                _allowSelectSpaceName = value;
                IsSpaceNameVisible = value && ROISetting.MatchRegion != MatchRegion.All;
                RaisePropertyChanged(nameof(AllowSelectSpaceName));
            }
        }

        /// <summary>
        /// Depends on the match region as well as the stored flag, so the chooser callback raises
        /// its notification after every region change.
        /// </summary>
        public bool IsSwitchReferenceVisible
        {
            get => _isSwitchReferenceVisible && ROISetting.MatchRegion != MatchRegion.All;
            set
            {
                if (_isSwitchReferenceVisible == value)
                    return;
                _isSwitchReferenceVisible = value;
                RaisePropertyChanged(nameof(IsSwitchReferenceVisible));
            }
        }

        public bool IsRectShowArrow
        {
            get
            {
                return _isRectShowArrow;
            }
            set
            {
                if (_isRectShowArrow == value)
                    return;
                _isRectShowArrow = value;
                RaisePropertyChanged(nameof(IsRectShowArrow));
            }
        }

        public bool IsSpaceNameEnabled
        {
            get => _isSpaceNameEnabled;
            set
            {
                if (_isSpaceNameEnabled == value)
                    return;
                _isSpaceNameEnabled = value;
                RaisePropertyChanged(nameof(IsSpaceNameEnabled));
            }
        }

        public bool IsSpaceNameVisible
        {
            get => _isSpaceNameVisible;
            set
            {
                if (_isSpaceNameVisible == value)
                    return;
                _isSpaceNameVisible = value;
                RaisePropertyChanged(nameof(IsSpaceNameVisible));
            }
        }

        /// <summary>
        /// Delegates to the current geometry view model. It reads null when there is none, and the
        /// setter does nothing in that case.
        /// </summary>
        public string SpaceName
        {
            get => RefGeometryVM?.SpaceName;
            set
            {
                if (RefGeometryVM != null && RefGeometryVM.SpaceName != value)
                {
                    RefGeometryVM.SpaceName = value;
                    RaisePropertyChanged(nameof(SpaceName));
                }
            }
        }

        /// <summary>
        /// Built from the translated "space name not exist" text followed by the current space
        /// name, or by nothing when there is no geometry view model.
        /// </summary>
        public string SpaceNameNotExistTip
        {
            get
            {
                return TranslateHelper.Translate("Atom.Algorithm2D.SpaceNameNotExist", true) + ": " + RefGeometryVM?.SpaceName;
            }
        }


        public InputSettingBase Setting { get; }

        /// <summary>
        /// Raised after the user changes the match region, and with it the ROI.
        /// </summary>
        public event Action<AlgoROISettingViewModel> ROIChanged;

        #endregion

        /// <summary>
        /// Order matters: `ROISetting` must be assigned before the chooser's visibility test and
        /// before `UpdateRecordVM`, which both read it. `excludedMatchRegion` is passed to the
        /// chooser unchanged.
        /// </summary>
        public AlgoROISettingViewModel(InputSettingBase setting, AlgoROISetting roiSetting, VPRecordViewModel recordVM, IList<Enum> excludedMatchRegion = null, bool isRectShowArrow = false)
        {
            this._isRectShowArrow = isRectShowArrow;
            ROISetting = roiSetting;
            Setting = setting;
            ROISetting.MatchRegionChanged += Setting_MatchRegionChanged;
            FitImageCommand = new ButtonCommand("FitImage", OnFitImage)
            {
                Description = "Atom.Algorithm2D.FitImage",
                Icon = IconEnum.ALGORITHM_FIT,
                IsVisible = (roiSetting.MatchRegion != MatchRegion.All),
            };
            // The chooser callback first changes the region, then refreshes the dependent
            // visibility flags, then fits the new ROI. `ROIChanged` fires last, so listeners see
            // the ROI already placed.
            MatchRegionVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.MatchRegion",
                  typeof(MatchRegion),
                  v =>
                  {
                      ROISetting.ChangeMatchRegion((MatchRegion)v, _isRectShowArrow);
                      IsSpaceNameVisible = ROISetting.MatchRegion != MatchRegion.All && _allowSelectSpaceName;
                      FitImageCommand.IsVisible = (roiSetting.MatchRegion != MatchRegion.All);
                      RaisePropertyChanged(nameof(IsSwitchReferenceVisible));
                      OnFitImage(null);
                      ROIChanged?.Invoke(this);
                  },
                  () => ROISetting.MatchRegion, excludedMatchRegion)
            {
                IsVisible = _allowChangeMatchRegion && !ROISetting.MatchRegion.GetType()
                    .GetField(ROISetting.MatchRegion.ToString()).GetCustomAttributes(typeof(NoneEnumeratingAttribute), false).Any(),
            };
            UpdateRecordVM(recordVM);
        }

        /// <summary>
        /// Replaces the record and, when the region is not All and an ROI exists, looks up the
        /// ROI's view model by ID. Otherwise `RefGeometryVM` keeps whatever it held before.
        /// </summary>
        public void UpdateRecordVM(VPRecordViewModel recordVM)
        {
            RecordVM = recordVM;
            if (ROISetting.MatchRegion != MatchRegion.All && ROISetting.ROI != null)
            {
                RefGeometryVM = RecordVM.GetROIVM(ROISetting.ROI.ID);
                RefGeometryVM.AllowReference = AllowReference;
            }
            IsSpaceNameVisible = ROISetting.MatchRegion != MatchRegion.All && _allowSelectSpaceName;
        }

        /// <summary>
        /// Uses the current state of `ROISetting` rather than the old/new arguments. It first finds
        /// the existing ROI in the record by its geometry ID, removes it, cleans its view model and
        /// clears the reference. It then re-adds the setting's ROI and fetches a fresh view model
        /// for it, unless the region is All or there is no ROI.
        /// </summary>
        private void Setting_MatchRegionChanged(AlgoROISetting setting, MatchRegion oldValue, MatchRegion newValue)
        {
            if (RefGeometryVM != null)
            {
                var geo = RecordVM.Record.ROIs.FirstOrDefault(x => x.ID == RefGeometryVM.GeometryVM.ID);
                RecordVM.Record.RemoveROI(new List<RefGeometryBase> { geo });
                RefGeometryVM.Clean();
                RefGeometryVM = null;
            }
            //创建调整ROI
            if (ROISetting.MatchRegion != MatchRegion.All && ROISetting.ROI != null)
            {
                RecordVM.Record.AddROI(new List<RefGeometryBase> { ROISetting.ROI });
                RefGeometryVM = RecordVM.GetROIVM(ROISetting.ROI.ID);
                RefGeometryVM.AllowReference = AllowReference;
                // `SpaceName` now comes from a different geometry view model, so bindings are told
                // to re-read it.
                RaisePropertyChanged(nameof(SpaceName));
            }
        }

        /// <summary>
        /// Detaches from `ROISetting` first so no region change can reach this instance while its
        /// children are being cleaned.
        /// </summary>
        protected override void OnClean()
        {
            ROISetting.MatchRegionChanged -= Setting_MatchRegionChanged;
            MatchRegionVM?.Clean();
            RefGeometryVM?.Clean();
            base.OnClean();
        }

        /// <summary>
        /// Does nothing without an image or an ROI. Otherwise it centres a rectangle covering 60%
        /// of each dimension of `RecordVM.Record.Image`; for example, 1000x800 gives x=200, y=160,
        /// width 600, height 480. The rectangle is fitted through the transform from "Pixel" space
        /// to the ROI's space.
        /// </summary>
        private void OnFitImage(object obj)
        {
            if (RecordVM.Image == null || RefGeometryVM == null)
                return;
            double fitScale = 0.6;
            var curRect = new VPRect((RecordVM.Record.Image.Width * (1 - fitScale)) / 2,
                (RecordVM.Record.Image.Height * (1 - fitScale)) / 2,
                (RecordVM.Record.Image.Width * fitScale),
                (RecordVM.Record.Image.Height * fitScale));
            // Any exception from the transform lookup or the fit is caught and discarded, and the
            // method simply returns.
            try
            {
                var pixel2Refspace = RecordVM.Image.GetTransform("Pixel", RefGeometryVM.SpaceName);
                RefGeometryVM?.FitToRect(curRect, pixel2Refspace);
            }
            catch
            {

            }
        }
    }
}
