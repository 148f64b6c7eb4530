/*
 * Edits and runs a line-finding step built on a VisionPro CogFindLineTool. The constructor casts
 * the atom and its setting, builds translated choice lists for polarity and line mode, and lists
 * image items from earlier steps. It then calls UpdateDisplay. Most properties read and write the
 * shared InnerAtomSetting_FindLine directly, so a change in the view lands in the setting at once.
 * UpdateDisplay shows the tool's input image with the editable graphics, RunAtom shows result
 * graphics after a run, and the commands change the tool's run parameters or region and then
 * refresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// View model for a FindLine atom; the values it edits live in the atom's CogTool and its
    /// setting, both of which the constructor takes from the atom passed in.
    /// </summary>
    internal class InnerAtom_FindLine_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// 清理阶段
        /// </summary>
        protected override void OnClean()
        {
            // Empties the lists bound to the view and drops the display host after the base
            // clean-up.
            base.OnClean();
            AvailableData.Clear();
            PolarityConstantsItems.Clear();
            DisplayHost = null;
        }

        /// <summary>
        /// Set once in the constructor from the atom's Setting; the property getters dereference it
        /// with no null check, so the atom's setting must be an InnerAtomSetting_FindLine.
        /// </summary>
        private InnerAtomSetting_FindLine _settings { get; set; }

        private InnerAtom_FindLine _atom { get; set; }

        public RecordDisplayHost DisplayHost { get; private set; }

        #region Properties

        private List<string> _polarityConstantsItems;
        /// <summary>
        /// Display texts for every CogCaliperPolarityConstants name, in the order Enum.GetNames
        /// returns them, which is sorted by underlying value.
        /// </summary>
        public List<string> PolarityConstantsItems
        {
            get { return _polarityConstantsItems; }
            set
            {
                _polarityConstantsItems = value;
                RaisePropertyChanged("PolarityConstantsItems");
            }
        }

        private List<string> _lineModeItems;
        public List<string> LineModeItems
        {
            get { return _lineModeItems; }
            set
            {
                _lineModeItems = value;
                RaisePropertyChanged("LineModeItems");
            }
        }

        public string SelectedPolarityConstants
        {
            // The getter shows the stored enum name through EnumTranslate. The setter reverses the
            // translation and parses the result, so text that does not map back to a polarity name
            // is ignored, and a value equal to the current one raises no change notice.
            get { return EnumTranslate.Convert(_settings.Polarity.ToString()); }
            set
            {
                if (CogCaliperPolarityConstants.TryParse(EnumTranslate.ConvertBack(value),
                        out CogCaliperPolarityConstants p))
                {
                    if (_settings.Polarity != p)
                    {
                        _settings.Polarity = p;

                        RaisePropertyChanged("SelectedPolarityConstants");
                    }
                }
            }
        }

        public string SelectedLineMode
        {
            get { return EnumTranslate.Convert(_settings.LineMode.ToString()); }
            set
            {
                // Same round trip as SelectedPolarityConstants, but against the LineMode enum.
                if (LineMode.TryParse(EnumTranslate.ConvertBack(value), out LineMode p))
                {
                    if (_settings.LineMode != p)
                    {
                        _settings.LineMode = p;

                        RaisePropertyChanged("SelectedLineMode");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the selection properties, this setter and the two below it raise a change notice
        /// on every set, even when the value is unchanged.
        /// </summary>
        public bool DisplyLine
        {
            get { return _settings.ShowLine; }
            set
            {
                _settings.ShowLine = value;
                RaisePropertyChanged("DisplyLine");
            }
        }

        public bool DisplySegment
        {
            get { return _settings.ShowSegment; }
            set
            {
                _settings.ShowSegment = value;
                RaisePropertyChanged("DisplySegment");
            }
        }

        public string ImageDataRefrence
        {
            get { return _settings.ImageDataKey; }
            set
            {
                _settings.ImageDataKey = value;
                RaisePropertyChanged("ImageDataRefrence");
            }
        }

        public ButtonCommand RegionSizeAdaptionCommand { get; set; }
        public ButtonCommand AutomaticAdsorptionCommand { get; set; }
        public ButtonCommand SwapPolarityCommand { get; set; }

        public ObservableCollection<string> AvailableData { get; set; } = new ObservableCollection<string>();

        #endregion

        /// <summary>
        /// Translates between enum names and display texts; Convert and ConvertBack must round-trip
        /// for the selection setters to accept a choice.
        /// </summary>
        private CogToolRegionToCN EnumTranslate { get; set; } = new CogToolRegionToCN();

        public InnerAtom_FindLine_ViewModel(IAtom atom) : base(atom)
        {
            // Each enum name is passed through EnumTranslate.Convert, so the list holds display
            // text that matches what SelectedPolarityConstants returns.
            PolarityConstantsItems =
                Enumerable.Select(CogCaliperPolarityConstants.GetNames(typeof(CogCaliperPolarityConstants)),
                    EnumTranslate.Convert).ToList();

            LineModeItems = Enumerable.Select(Models.InnerAtoms.LineMode.GetNames(typeof(LineMode)),
                EnumTranslate.Convert).ToList();

            // The atom must be an InnerAtom_FindLine; otherwise the as-cast gives null and the
            // next line throws NullReferenceException.
            _atom = atom as InnerAtom_FindLine;
            _settings = _atom.Setting as InnerAtomSetting_FindLine;
            // The images the steps before this one give, for the image choice (as PMAlign lists them).
            AvailableData = new ObservableCollection<string>(_atom.ManagerBlongTo.UpdateAvaliableDataItemsList(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(ICogImage)));

            RegionSizeAdaptionCommand =
                new ButtonCommand("RegionSizeAdaption", OnRegionSizeAdaption);
            AutomaticAdsorptionCommand =
                new ButtonCommand("AutomaticAdsorption", OnAutomaticAdsorption);
            SwapPolarityCommand =
                new ButtonCommand("SwapPolarity", OnSwapPolarity);
            // "#" is VisionPro's root space name; any other space named in the setting is pushed
            // to the tool before the first display.
            if (_settings.UsingSpaceName != "#")
            {
                _atom.UpdateSpaceNameToTool();
            }

            // Shows the image and editable graphics as soon as the view model exists.
            UpdateDisplay();
        }

        /// <summary>
        /// 运行界面显示
        /// </summary>
        public override void UpdateDisplay()
        {
            CogFindLineTool tool = _atom.CogTool;
            // Only an 8-bit grey image is assigned. Any other image, or none, leaves the tool's
            // previous InputImage in place, and that image is what gets shown below.
            if (_atom.GetToolImage() is CogImage8Grey img)
            {
                // 保存工具可修改
                tool.InputImage = img;
            }
            // 移除临时显示内容
            _atom.TriggerToRemoveGraphic(_atom, false);
            // Removal runs with both flag values, so neither group of earlier graphics remains
            // when the new ones are drawn.
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, tool.InputImage);
            // Draws the interactive (editable) graphics rather than results; RunAtom draws the
            // results instead.
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetInteractiveGraphics());
            UpdataValidState();
        }

        /// <summary>
        /// 输入阶段（step中试运行，非输入型算子存在）
        /// </summary>
        public override void RunAtom()
        {
            // Runs the whole atom first, then reads the outcome from the tool's RunStatus.
            _atom.Run(false, false);
            CogFindLineTool tool = _atom.CogTool;
            // 移除临时显示内容
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            // On any result other than Accept the display stays cleared, and only the status and
            // the error text from the setting are shown.
            if (tool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, tool.InputImage);

                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tool));
            }
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
        }

        private void OnSwapPolarity(object obj)
        {
            // Adds π radians to the caliper search direction, a half turn: 0 becomes π, and a
            // second press gives 2π, which is the starting direction again.
            _atom.CogTool.RunParams.CaliperSearchDirection += System.Math.PI;
        }

        private void OnAutomaticAdsorption(object obj)
        {
            CogFindLineTool tool = _atom.CogTool;
            // With no input image there is nothing to run against, and the display is not
            // refreshed either.
            if (tool.InputImage == null)
            {
                return;
            }
            // The found segment is copied into the expected segment only when RunCogTool returns
            // 3; otherwise the expected segment keeps its values.
            if (_atom.RunCogTool() == 3)
            {
                // Maps both endpoints of the found segment through the transform between the
                // image's selected space and the setting's UsingSpaceName before storing them.
                ICogTransform2D trans = tool.InputImage.GetTransform(_settings.UsingSpaceName, tool.InputImage.SelectedSpaceName);
                // If the run gave no CogLineSegment under LineSegment, the expected segment is
                // left unchanged.
                if (_atom.OutputItems.GetValueByName("LineSegment") is CogLineSegment line)
                {
                    trans.MapPoint(line.StartX, line.StartY,
                        out double dX1, out double dY1);
                    trans.MapPoint(line.EndX, line.EndY,
                         out double dX2, out double dY2);

                    tool.RunParams.ExpectedLineSegment.StartX = dX1;
                    tool.RunParams.ExpectedLineSegment.StartY = dY1;
                    tool.RunParams.ExpectedLineSegment.EndX = dX2;
                    tool.RunParams.ExpectedLineSegment.EndY = dY2;
                }
            }
            // Refreshes the image and editable graphics so that a moved expected segment is shown.
            UpdateDisplay();

        }

        private void OnRegionSizeAdaption(object obj)
        {
            // Same action as FitToImage: fits the editable region to the image and re-checks the
            // valid state.
            _atom.InteractiveGraphicFitToImage();
            UpdataValidState();
        }

        public override void FitToImage()
        {
            _atom.InteractiveGraphicFitToImage();
            UpdataValidState();
        }
    }
}
