/*
 * Drives a find-circle atom from the UI. It offers polarity and line-mode choices translated to
 * display text, the images earlier steps provide, and commands that fit the region to the image,
 * snap the expected arc to a found circle and flip the caliper search direction. UpdateDisplay
 * feeds the atom's image into the Cognex tool when it is an 8-bit grey image and shows it with the
 * interactive graphics. RunAtom runs the atom, shows result graphics only on Accept, then copies
 * status and error text. Enum selections round-trip through one translator, so the lists and the
 * setters must use the same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_FindCircle_ViewModel : InnerAtomViewModelBase
    {
        protected override void OnClean()
        {
            base.OnClean();
            // Empties the lists and drops the display host reference.
            AvailableData.Clear();
            PolarityConstantsItems.Clear();
            LineModeItems.Clear();
            DisplayHost = null;
        }

        private InnerAtomSetting_FindCircle _settings { get; set; }
        private InnerAtom_FindCircle _atom { get; set; }
        public RecordDisplayHost DisplayHost { get; private set; }

        private List<string> _polarityConstantsItems;


        /// <summary>
        /// Replaced as whole lists through the setter, which raises the change; List itself does
        /// not notify, so edits made in place would not reach the UI.
        /// </summary>
        public List<string> PolarityConstantsItems
        {
            get => _polarityConstantsItems;
            set
            {
                _polarityConstantsItems = value;
                RaisePropertyChanged();
            }
        }

        private List<string> _lineModeItems;

        public List<string> LineModeItems
        {
            get => _lineModeItems;
            set
            {
                _lineModeItems = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The getter turns the enum name into display text; the setter turns display text back
        /// with ConvertBack before parsing, and text that does not parse is ignored.
        /// </summary>
        public string SelectedPolarityConstants
        {
            get => EnumTranslate.Convert(_settings.Polarity.ToString());
            set
            {
                if (!Enum.TryParse(EnumTranslate.ConvertBack(value), out CogCaliperPolarityConstants polarity)) return;

                if (_settings.Polarity != polarity)
                {
                    _settings.Polarity = polarity;
                    RaisePropertyChanged();
                }
            }
        }

        public string SelectedLineMode
        {
            get => EnumTranslate.Convert(_settings.LineMode.ToString());
            set
            {
                if (!Enum.TryParse(EnumTranslate.ConvertBack(value), out LineMode lineMode))
                    return;

                if (_settings.LineMode != lineMode)
                {
                    _settings.LineMode = lineMode;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     取图图像引用
        /// </summary>
        public string ImageDataRefrence
        {
            // Writes and raises the change on every set, even when the value is the same.
            get => _settings.ImageDataKey;
            set
            {
                _settings.ImageDataKey = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     尺寸适配命令
        /// </summary>
        public ButtonCommand RegionSizeAdaptionCommand { get; set; }

        /// <summary>
        ///     自动吸附命令
        /// </summary>
        public ButtonCommand AutomaticAdsorptionCommand { get; set; }

        /// <summary>
        ///     极性反转命令
        /// </summary>
        public ButtonCommand SwapPolarityCommand { get; set; }

        /// <summary>
        /// Initialised before the constructor body runs, so the item lists built there can already
        /// use it.
        /// </summary>
        private CogToolRegionToCN EnumTranslate { get; set; } = new CogToolRegionToCN();

        public ObservableCollection<string> AvailableData { get; set; } = new ObservableCollection<string>();

        /// <summary>
        ///     找圆工具内部原子视图模型构造
        /// </summary>
        /// <param name="atom">原子</param>
        public InnerAtom_FindCircle_ViewModel(IAtom atom) : base(atom)
        {
            // Each enum member name is translated to display text, matching what the getters
            // return.
            PolarityConstantsItems = Enum.GetNames(typeof(CogCaliperPolarityConstants)).Select(EnumTranslate.Convert).ToList();
            LineModeItems = Enum.GetNames(typeof(LineMode)).Select(EnumTranslate.Convert).ToList();
            // The atom must be an InnerAtom_FindCircle; the as-casts give null otherwise and later
            // member access throws.
            _atom = atom as InnerAtom_FindCircle;
            _settings = _atom.Setting as InnerAtomSetting_FindCircle;
            // The images the steps before this one give, for the image choice (as PMAlign lists them).
            AvailableData = new ObservableCollection<string>(_atom.ManagerBlongTo.UpdateAvaliableDataItemsList(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(ICogImage)));
            RegionSizeAdaptionCommand = new ButtonCommand("RegionSizeAdaption", OnRegionSizeAdaption);
            AutomaticAdsorptionCommand = new ButtonCommand("AutomaticAdsorption", OnAutomaticAdsorption);
            SwapPolarityCommand = new ButtonCommand("SwapPolarity", OnSwapPolarity);
            // 初始化为使用默认坐标系空间名
            if (_settings.UsingSpaceName != "#")
                _atom.UpdateSpaceNameToTool();

            UpdateDisplay();
        }

        /// <summary>
        ///     更新显示
        /// </summary>
        public override void UpdateDisplay()
        {
            var cogTool = _atom.CogTool;
            // Only a CogImage8Grey is assigned; any other image leaves the tool's previous
            // InputImage, which is then displayed.
            if (_atom.GetToolImage() is CogImage8Grey image) cogTool.InputImage = image;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, cogTool.InputImage);
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetInteractiveGraphics());
        }

        /// <summary>
        ///     运行工具
        /// </summary>
        public override void RunAtom()
        {
            _atom.Run(false, false);
            var cogTool = _atom.CogTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            // If the result is not Accept, both layers stay cleared and no image or result
            // graphics are sent.
            if (cogTool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, cogTool.InputImage);
                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(cogTool));
            }

            AtomStatus = _atom.Status;
            // Null unless the setting is an InnerAtomInputSettingBase; the change is raised
            // explicitly for ErrorText.
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
            RaisePropertyChanged(nameof(ErrorText));
        }

        /// <summary>
        ///     极性反转命令
        /// </summary>
        private void OnSwapPolarity(object obj)
        {
            // Toggles Outward and Inward; any other direction value becomes Outward.
            _atom.CogTool.RunParams.CaliperSearchDirection =
                _atom.CogTool.RunParams.CaliperSearchDirection == CogFindCircleSearchDirectionConstants.Outward
                    ? CogFindCircleSearchDirectionConstants.Inward
                    : CogFindCircleSearchDirectionConstants.Outward;
        }

        /// <summary>
        ///     自动吸附命令
        /// </summary>
        private void OnAutomaticAdsorption(object obj)
        {
            var tool = _atom.CogTool;
            // Without an input image the tool is not run and nothing changes.
            if (tool.InputImage == null)
                return;

            // The arc is adjusted only when RunCogTool returns 3.
            if (3 == _atom.RunCogTool())
            {
                // 计算出原图的仿射变换
                var rootTrans = tool.InputImage.GetTransform(_settings.UsingSpaceName,
                    tool.InputImage.SelectedSpaceName) as CogTransform2DLinear;

                // 求得代入原图坐标中的输出圆
                var circle = _atom.OutputItems.GetValueByName("Circle") as CogCircle;
                // Maps the found circle's centre through the transform; the new centre replaces
                // the expected arc's centre.
                rootTrans.MapPoint(circle.CenterX, circle.CenterY, out var x, out var y);

                // 赋值给工具
                tool.RunParams.ExpectedCircularArc.CenterX = x;
                tool.RunParams.ExpectedCircularArc.CenterY = y;
                //求出在倍数  
                tool.RunParams.ExpectedCircularArc.Radius = rootTrans.Scaling * circle.Radius;

                // The whole interactive set is redrawn so the moved arc shows.
                var atomGraphics = _atom.GetWholeInteractiveGraphcis();

                //刷新显示输入图形   
                _atom.TriggerToUpdateGraphic(_atom, atomGraphics);
            }
        }

        /// <summary>
        ///     尺寸适配命令
        /// </summary>
        private void OnRegionSizeAdaption(object obj)
        {
            // Same action as FitToImage.
            _atom.InteractiveGraphicFitToImage();
        }

        /// <summary>
        ///     交互图形适应图像大小
        /// </summary>
        public override void FitToImage()
        {
            _atom.InteractiveGraphicFitToImage();
        }
    }
}
