/*
 * A view model for a PMAlign pattern-matching step that keeps the tool, its stored settings and a
 * shared record display in step with each other. Bound properties read and write the settings
 * object, and the region-type setters also replace the regions on the tool. Commands grab a train
 * image from the step's image source, train the pattern, centre the pattern origin, fit regions to
 * the image and run the tool. Each of these ends by redrawing one of two views: the train view
 * (train image with extension graphics) or the search view (run image with interactive and result
 * graphics). An advanced mode opens the vendor's edit control in a modal window and then copies
 * its changes back into the settings.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.CognexExt.UserControls;
using Cognex.VisionPro.PMAlign;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Drawing;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_PMAlign_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// Empties the region-type lists, the available-data list and both translation tables of
        /// EnumTranslate, then releases the shared display host.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            TrainRegionTypeItems.Clear();
            SearchRegionTypeItems.Clear();
            AvailableData.Clear();
            EnumTranslate.enumToTranslate.Clear();
            EnumTranslate.translateToEnum.Clear();
            DisplayHost = null;
        }
        /// <summary>
        /// Backing store for the bound properties, taken from the atom's setting in the
        /// constructor.
        /// </summary>
        private InnerAtomSetting_PMAlign _settings { get; set; }
        private InnerAtom_PMAlign _atom { get; set; }
        /// <summary>
        /// The shared display instance that the train and search views draw into.
        /// </summary>
        public RecordDisplayHost DisplayHost { get; private set; }
        /// <summary>
        /// Set only while the advanced-mode dialog is open, and reset to null once it closes.
        /// </summary>
        private CogPMAlignEditV2 _editV2 { get; set; }
        public string ImageDataRefrence
        {
            get { return _settings.ImageDataKey; }
            // Unlike the other setters, this one always raises change notification, even when the
            // value is the same.
            set { _settings.ImageDataKey = value; RaisePropertyChanged("ImageDataRefrence"); }
        }
        public double RotationLow
        {
            get { return _settings.RotationLow; }
            // The equality check keeps a re-bind of the same value from raising a notification.
            set { if (_settings.RotationLow != value) { _settings.RotationLow = value; RaisePropertyChanged("RotationLow"); } }
        }
        public double RotationHigh
        {
            get { return _settings.RotationHigh; }
            set { if (_settings.RotationHigh != value) { _settings.RotationHigh = value; RaisePropertyChanged("RotationHigh"); } }
        }
        public double ScaleLow
        {
            get { return _settings.ScaleLow; }
            set { if (_settings.ScaleLow != value) { _settings.ScaleLow = value; RaisePropertyChanged("ScaleLow"); } }
        }
        public double ScaleHigh
        {
            get { return _settings.ScaleHigh; }
            set { if (_settings.ScaleHigh != value) { _settings.ScaleHigh = value; RaisePropertyChanged("ScaleHigh"); } }
        }
        public bool NeedCreateModel
        {
            get { return _settings.NeedCreateModel; }
            set { if (_settings.NeedCreateModel != value) { _settings.NeedCreateModel = value; RaisePropertyChanged("NeedCreateModel"); } }
        }
        public bool NeedIgnorePolarity
        {
            get { return _settings.NeedIgnorePolarity; }
            set { if (_settings.NeedIgnorePolarity != value) { _settings.NeedIgnorePolarity = value; RaisePropertyChanged("NeedIgnorePolarity"); } }
        }
        /// <summary>
        /// Translates between enum member names and display strings: Convert maps a name to a
        /// display string, and ConvertBack maps it back for Enum.TryParse.
        /// </summary>
        private CogToolRegionToCN EnumTranslate { get; set; } = new CogToolRegionToCN();
        private List<string> _rainRegionTypeItems;
        /// <summary>
        /// Display strings for each TrainRegion member, filled in the constructor and bound to a
        /// selector.
        /// </summary>
        public List<string> TrainRegionTypeItems
        {
            get { return _rainRegionTypeItems; }
            set
            {
                _rainRegionTypeItems = value;
                RaisePropertyChanged("TrainRegionTypeItems");
            }
        }
        private List<string> _searchRegionTypeItems;
        public List<string> SearchRegionTypeItems
        {
            get { return _searchRegionTypeItems; }
            set
            {
                _searchRegionTypeItems = value;
                RaisePropertyChanged("SearchRegionTypeItems");
            }
        }
        public string SelectedTrainRegionType
        {
            get
            {
                // Shows the stored enum as its translated display string.
                return EnumTranslate.Convert(_settings.TrainRegionType.ToString());
            }
            set
            {
                // A string that does not parse, or that names the current type, does nothing. No
                // region is rebuilt, so a region that is already edited is kept.
                if (Enum.TryParse(EnumTranslate.ConvertBack(value), out TrainRegion result) && _settings.TrainRegionType != result)
                {
                    _settings.TrainRegionType = result;
                    // For example, picking the CogCircle entry while a rectangle is set puts a
                    // fresh interactive circle on the pattern. Any member other than the two shape
                    // types clears the train region.
                    switch (result)
                    {
                        case TrainRegion.CogRectangleAffine:
                            _atom.CogTool.Pattern.TrainRegion = CreateRegion(typeof(CogRectangleAffine));
                            break;
                        case TrainRegion.CogCircle:
                            _atom.CogTool.Pattern.TrainRegion = CreateRegion(typeof(CogCircle));
                            break;
                        default:
                            _atom.CogTool.Pattern.TrainRegion = null;
                            break;
                    }
                    // The train view is redrawn first, and then the new region is fitted to the
                    // image and redrawn again.
                    UpdateTrainDisplay();
                    OnRegionSizeAdaptionTrain(null);
                }
            }
        }
        public string SelectedSearchRegionType
        {
            get
            {
                return EnumTranslate.Convert(_settings.SearchRegionType.ToString());
            }
            set
            {
                if (Enum.TryParse(EnumTranslate.ConvertBack(value), out SearchRegion result) && _settings.SearchRegionType != result)
                {
                    _settings.SearchRegionType = result;
                    // Values other than the two shapes and NULL store the new type but leave the
                    // tool's search region as it was.
                    if (result == SearchRegion.CogRectangleAffine)
                    {
                        _atom.CogTool.SearchRegion = CreateRegion(typeof(CogRectangleAffine));
                    }
                    else if (result == SearchRegion.CogCircle)
                    {
                        _atom.CogTool.SearchRegion = CreateRegion(typeof(CogCircle));
                    }
                    else if (result == SearchRegion.NULL)
                    {
                        _atom.CogTool.SearchRegion = null;
                    }
                    // As in the train setter, the view is redrawn and the search region is fitted
                    // to the image.
                    UpdateSearchDisplay();
                    OnRegionSizeAdaptionSearch(null);
                }
            }
        }
        private bool _searchRegionSelected = true;
        /// <summary>
        /// Chooses which view the display shows: true gives the search view over the run image, and
        /// false gives the train view over the train image.
        /// </summary>
        public bool SearchRegionSelected
        {
            get { return _searchRegionSelected; }
            set
            {
                _searchRegionSelected = value;
                if (!_searchRegionSelected)
                {
                    UpdateTrainDisplay();
                }
                else
                {
                    UpdateSearchDisplay();
                }
                RaisePropertyChanged("SearchRegionSelected");
            }
        }

        public ButtonCommand CenterOriginTrainRegionCommand { get; set; }
        public ButtonCommand RegionSizeAdaptionSearchCommand { get; set; }
        public ButtonCommand RegionSizeAdaptionTrainCommand { get; set; }
        public ButtonCommand GrabTrainImageCommand { get; set; }
        public ButtonCommand TrainCommand { get; set; }
        public ButtonCommand RunToolCommand { get; set; }
        public ButtonCommand DropDownOpenedCommand { get; set; }
        public ButtonCommand OpenPMAlignAdvanceModeCommand { get; set; }
        /// <summary>
        /// Names of the ICogImage data items that earlier parts of the procedure make available.
        /// The list is refreshed each time the drop-down opens.
        /// </summary>
        public ObservableCollection<string> AvailableData { get; set; } = new ObservableCollection<string>();
        public InnerAtom_PMAlign_ViewModel(IAtom atom) : base(atom)
        {
            // Both selector lists are built from every enum name, so the display strings line up
            // with what ConvertBack accepts.
            TrainRegionTypeItems = Enum.GetNames(typeof(TrainRegion)).Select(x => EnumTranslate.Convert(x)).ToList();
            SearchRegionTypeItems = Enum.GetNames(typeof(SearchRegion)).Select(x => EnumTranslate.Convert(x)).ToList();
            // The atom must be an InnerAtom_PMAlign. Otherwise _atom is null and the
            // OnDropDownOpened call right after it throws.
            _atom = atom as InnerAtom_PMAlign;
            // Runs before _settings is assigned, which works because it reads only _atom.
            OnDropDownOpened(null);
            _settings = atom.Setting as InnerAtomSetting_PMAlign;
            CenterOriginTrainRegionCommand = new ButtonCommand("CenterOriginTrainRegion", OnCenterOriginTrainRegion);
            RegionSizeAdaptionSearchCommand = new ButtonCommand("RegionSizeAdaptionSearch", OnRegionSizeAdaptionSearch);
            RegionSizeAdaptionTrainCommand = new ButtonCommand("RegionSizeTrainAdaption", OnRegionSizeAdaptionTrain);
            GrabTrainImageCommand = new ButtonCommand("GrabTrainImage", OnGrabTrainImage);
            TrainCommand = new ButtonCommand("Train", OnTrain);
            RunToolCommand = new ButtonCommand("RunTool", OnRunTool);
            DropDownOpenedCommand = new ButtonCommand("DropDownOpened", OnDropDownOpened);
            OpenPMAlignAdvanceModeCommand = new ButtonCommand(nameof(OpenPMAlignAdvanceMode), OpenPMAlignAdvanceMode);
            DisplayHost = RecordDisplayHost.InstanceUsedByAtom;
            // Shows the search view at first, to match the true starting value of
            // _searchRegionSelected.
            UpdateSearchDisplay();
        }

        /// <summary>
        /// Opens the vendor edit control on the live tool in a modal window. ShowDialog blocks
        /// until the window closes, and only then are the edits read back into the settings.
        /// </summary>
        private void OpenPMAlignAdvanceMode(object obj)
        {
            var tool = _atom.CogTool;
            _editV2 = new CogPMAlignEditV2();
            _editV2.BackColor = Color.White;
            _editV2.ForeColor = Color.Black;
            // 获取 tsb 成員
            var openSaveToolbarField = typeof(CogPMAlignEditV2).GetField("tbbOpen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var tsb = openSaveToolbarField.GetValue(_editV2) as ToolBarButton;

            // 獲取 tbbReset 成員
            var TsbReset = typeof(CogPMAlignEditV2).GetField("tbbReset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var tbbReset = TsbReset.GetValue(_editV2) as ToolBarButton;

            tsb.Visible = false;
            tbbReset.Visible = false;
            _editV2.Subject = tool;
            _editV2.ForeColor = Color.Black;
            // The current settings are pushed to the tool and the input image is loaded before the
            // editor shows them. A hard cast is used here, so an image that isn't 8-bit grey
            // throws.
            _atom.UpdateParameterToTool();
            tool.InputImage = (CogImage8Grey)_atom.GetToolImage();
            var window = new UiServiceAwareWindow()
            {
                Title = TranslateHelper.Translate("InnerAtom.PMAlign.Advance.HeyperLink")
            };
            // The dialog belongs to whichever WPF window is active, or to none if no window is
            // active.
            window.Owner = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            var host = new WindowsFormsHost();
            host.Child = _editV2;
            window.Content = host;
            window.ShowDialog();
            // Copies any parameter changes made in the editor back into the settings object the
            // bound properties read.
            _atom.UpdateParameterToAtomSetting();
            // The WinForms control is detached from its host before either one is disposed.
            host.Child = null;
            window.Content = null;
            host.Dispose();
            _editV2.Dispose();
            _editV2 = null;
            // The editor changed the settings directly, so every bound property is raised again so
            // the UI reads fresh values.
            RaisePropertyChanged("ImageDataRefrence");
            RaisePropertyChanged("RotationLow");
            RaisePropertyChanged("RotationHigh");
            RaisePropertyChanged("ScaleLow");
            RaisePropertyChanged("ScaleHigh");
            RaisePropertyChanged("NeedCreateModel");
            RaisePropertyChanged("NeedIgnorePolarity");
            RaisePropertyChanged("TrainRegionTypeItems");
            RaisePropertyChanged("TrainRegionTypeItems");
            RaisePropertyChanged("SearchRegionSelected");
            RaisePropertyChanged("SelectedSearchRegionType");
            RaisePropertyChanged("SelectedTrainRegionType");
            UpdateTrainDisplay();
        }

        /// <summary>
        /// Rebuilds the list from the step's global position in its manager, so only image data
        /// available at that point is offered.
        /// </summary>
        private void OnDropDownOpened(object obj)
        {
            AvailableData.Clear();
            AvailableData.AddRange(_atom.ManagerBlongTo.UpdateAvaliableDataItemsList(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(ICogImage)));
        }
        private void OnRunTool(object obj)
        {
            RunAtom();
        }
        /// <summary>
        /// Runs the tool once and shows the result. It stops early with a logged error when there
        /// is no input image or the pattern has no train image.
        /// </summary>
        public override void RunAtom()
        {
            var tool = _atom.CogTool;
            tool.InputImage = _atom.GetToolImage() as CogImage8Grey;
            if (tool.InputImage == null)
            {
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Procedure, GetType().Name, Atom.Owner, "0x004F0036", "");
                return;
            }
            if (tool.Pattern.TrainImage == null)
            {
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Procedure, GetType().Name, Atom.Owner, "0x004F0037", "");
                return;
            }
            // Graphics are removed under both flag values so nothing from an earlier run stays on
            // the display.
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);

            _atom.Run(false);
            // On failure the atom goes back to Ready, its setting-valid state is raised again, and
            // the setting's error text is shown.
            if (_atom.Status != AtomStatus.Success)
            {
                _atom.Status = AtomStatus.Ready;
                _atom.RaiseSettingStatusChanged(_atom.GetSettingValidState());
                if (DALMELIO.Core.Log.InstanceLogBase.IsErrorEnable)
                    RunningLog.ShowError("0x004F0038", Atom.Owner, _settings.ErrorText);
            }
            else
            {
                // Image and result graphics are shown only when the tool accepts the run. A
                // non-accepted run still updates the status and error text below.
                if (tool.RunStatus.Result == Cognex.VisionPro.CogToolResultConstants.Accept)
                {
                    _atom.TriggerToUpdateImage(_atom, tool.InputImage);
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tool));
                }
                AtomStatus = _atom.Status;
                ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
                RaiseValidStateChanged(UpdataValidState());
            }
        }
        /// <summary>
        /// Settings are pushed to the tool before training, so Train uses the current parameters
        /// and the current input image. Any exception is shown in full and leaves the view as it
        /// was.
        /// </summary>
        private void OnTrain(object obj)
        {
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.UpdateParameterToTool();

            var tool = _atom.CogTool;
            tool.InputImage = _atom.GetToolImage() as CogImage8Grey;
            try
            {
                tool.Pattern.Train();
                UpdateTrainDisplay();
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x004F0039", Atom.Owner, ex.ToString());
            }
        }
        /// <summary>
        /// Makes the current input image the train image.
        /// </summary>
        private void OnGrabTrainImage(object obj)
        {
            var tool = _atom.CogTool;
            tool.InputImage = _atom.GetToolImage() as CogImage8Grey;
            // A missing image is reported and nothing else changes.
            ICogImage image = tool.InputImage;
            if (image == null)
            {
                RunningLog.ShowError("0x004F003A", Atom.Owner, "");
                return;
            }
            // CopyPixels copies the pixel data, so the train image stays fixed when the input
            // image changes later. If the copy throws, the original image reference is used
            // instead.
            try
            {
                //复制图像
                image = (tool.InputImage as CogImage8Grey).Copy(CogImageCopyModeConstants.CopyPixels);
            }
            catch
            {
            }
            try
            {

                if (image is CogImage8Grey)
                {
                    tool.Pattern.TrainImage = image as CogImage8Grey;
                    // Any old mask is cleared, since it belongs to the previous train image.
                    tool.Pattern.TrainImageMask = null;
                    if (tool.Pattern.TrainImage != null && tool.Pattern.TrainRegion != null)
                    {
                        // The region is fitted to the new image, with 0.5 and 0.5 as the fit
                        // fractions passed to FitToImage; with no train region nothing is fitted.
                        tool.Pattern.TrainRegion.FitToImage(tool.Pattern.TrainImage, 0.5, 0.5);
                    }
                    UpdateTrainDisplay();
                }
            }
            catch
            {
                // A failure here returns before the setting status is refreshed.
                return;
            }
            _atom.UpdateSettingStatus();
        }

        /// <summary>
        /// Fits the extension (train) graphics to the image and redraws the train view.
        /// </summary>
        private void OnRegionSizeAdaptionTrain(object obj)
        {
            _atom.ExtentionInteractiveGraphicFitToImage();
            UpdateTrainDisplay();
        }
        /// <summary>
        /// Fits the interactive (search) graphics to the image and redraws the search view.
        /// </summary>
        private void OnRegionSizeAdaptionSearch(object obj)
        {
            _atom.InteractiveGraphicFitToImage();
            UpdateSearchDisplay();
        }
        public override void UpdateDisplay()
        {
            UpdateSearchDisplay();
        }
        /// <summary>
        /// Clears the display before drawing, so with no tool image the view stays empty.
        /// </summary>
        private void UpdateSearchDisplay()
        {
            try
            {
                CogPMAlignTool pattern = _atom.CogTool;
                _atom.TriggerToUpdateImage(_atom, null);
                _atom.TriggerToRemoveGraphic(_atom, false);
                _atom.TriggerToRemoveGraphic(_atom, true);
                CogImage8Grey tempImage = _atom.GetToolImage() as CogImage8Grey;
                if (tempImage != null)
                {
                    pattern.InputImage = tempImage;
                    _atom.TriggerToUpdateImage(_atom, pattern.InputImage);
                    List<GraphicInfo> graphics = _atom.GetInteractiveGraphics();
                    List<GraphicInfo> temp = _atom.GetResultGraphics(_settings.CogTool);
                    // With no result graphics, the method returns before drawing the interactive
                    // graphics, so only the image is left on screen.
                    if (temp == null)
                    {
                        return;
                    }
                    graphics.AddRange(temp);
                    _atom.TriggerToUpdateGraphic(_atom, graphics);
                }
            }
            catch (Exception e)
            {
                // Errors are added to the build result list and also written to the running log.
                ServiceManager.Instance.GetService<IBuildResultService>().Add(_atom, DALMELIO.Models.Base.Specific.InfoType.Error, $"{TranslateHelper.Translate("InnerAtom.PMAlign.Error")}[UpdateSearchDisplay] + {e.Message}");
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Procedure, GetType().Name, Atom.Owner, "0x004F003B", e.Message);
            }
        }
        private void UpdateTrainDisplay()
        {
            try
            {
                CogPMAlignTool pattern = _atom.CogTool;
                _atom.TriggerToRemoveGraphic(_atom, false);
                _atom.TriggerToRemoveGraphic(_atom, true);
                // With no train image, a new empty grey image is shown to blank the display, and
                // no graphics are drawn.
                if (pattern.Pattern.TrainImage == null)
                {
                    CogImage8Grey image = new CogImage8Grey();
                    _atom.TriggerToUpdateImage(_atom, image);
                }
                else
                {
                    _atom.TriggerToUpdateImage(_atom, pattern.Pattern.TrainImage);
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetExtensionInteractiveGraphics());
                }
            }
            catch (Exception e)
            {
                ServiceManager.Instance.GetService<IBuildResultService>().Add(_atom, DALMELIO.Models.Base.Specific.InfoType.Error, $"{TranslateHelper.Translate("InnerAtom.PMAlign.Error")}[UpdateTrainDisplay] + {e.Message}");
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Procedure, GetType().Name, Atom.Owner, "0x004F003C", e.Message);
            }
        }
        /// <summary>
        /// Moves the pattern origin to the centre of the train region's enclosing rectangle,
        /// measured in the train image's root space ".".
        /// </summary>
        private void OnCenterOriginTrainRegion(object obj)
        {
            try
            {
                CogPMAlignTool inspect = _atom.CogTool;
                inspect.InputImage = (CogImage8Grey)_atom.GetToolImage();
                // Nothing happens until there is a train image. A missing train region throws
                // inside the try block and is shown as an error.
                if (inspect.Pattern.TrainImage == null)
                {
                    return;
                }
                // The transform maps from the region's selected space into root space. For
                // example, an enclosing rectangle at (100, 50) with width 200 and height 80 moves
                // the origin to (200, 90).
                ICogTransform2D transform = inspect.Pattern.TrainImage.GetTransform(".", inspect.Pattern.TrainRegion.SelectedSpaceName);
                CogRectangle enclosingRectangle = inspect.Pattern.TrainRegion.Map(transform, CogCopyShapeConstants.GeometryOnly).EnclosingRectangle(CogCopyShapeConstants.GeometryOnly);
                inspect.Pattern.Origin.TranslationX = enclosingRectangle.CenterX;
                inspect.Pattern.Origin.TranslationY = enclosingRectangle.CenterY;
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x004F003D", Atom.Owner, e.Message);
            }
        }
        /// <summary>
        /// Builds an interactive region for the two supported shape types. Any other type, or null,
        /// gives null.
        /// </summary>
        public ICogRegion CreateRegion(Type regionType)
        {
            try
            {
                if (regionType == null)
                {
                    return null;
                }

                if (regionType.Equals(typeof(CogRectangleAffine)))
                {
                    return new CogRectangleAffine()
                    {
                        Interactive = true,
                        GraphicDOFEnable = unchecked((CogRectangleAffineDOFConstants)(-1))
                    };
                }
                if (regionType.Equals(typeof(CogCircle)))
                {
                    return new CogCircle()
                    {
                        Interactive = true,
                        GraphicDOFEnable = unchecked((CogCircleDOFConstants)(-1)),
                    };
                }
                return null;
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x004F003E", Atom.Owner, e.Message);
            }
            return null;

        }

        /// <summary>
        /// Fits only the search-side interactive graphics, and shows any exception to the user
        /// instead of throwing it.
        /// </summary>
        public override void FitToImage()
        {
            try
            {
                _atom.InteractiveGraphicFitToImage();
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x004F003F", Atom.Owner, e.Message);
            }
        }
    }
}
