/*
 * Holds the inputs of the feature-grabbing atom: referenced image and command, the
 * feature-grabbing package, the run-mode calibration inner atom and three status flags.
 * DoSerialize writes the full export to a side file named from the atom's display name and returns
 * an empty element. DoDeserialize loads that file when the given element has no RefImage, then
 * DoImport reads it. DoImport accepts either a nested "InnerAtomPackge" element or a flat layout
 * of separate output names. The Update methods recompute the status flags for inputs, calibration
 * and feature recognition.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using OpenCvSharp.Extensions;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.FeatureGrabbing
{
    /// <summary>
    /// Settings for the feature-grabbing step. The real configuration lives in a side file under
    /// the ZALNOVIO folder, and the project XML holds only an empty "Setting" element.
    /// </summary>
    public class AtomSettingFeatureGrabbing : AtomInputSettingBase
    {
        #region Constant definition

        /// 参考图像
        private const string SegRefImage = "RefImage";
        /// 参考指令
        private const string SegRefCmd = "RefCmd";

        /// 输入参数
        private const string SegInputs = "Inputs";

        /// 内部原子 带补偿的坐标生成器-取中心所用补偿
        private const string SegInnerAtom = "Atom";

        #endregion Constant definition

        #region Members

        /// <summary>
        /// Owning atom; it supplies the display name for the file name, and the Status and result
        /// items reset after import.
        /// </summary>
        private readonly AtomFeatureGrabbing _atom;
        private bool _saveAll = false;

        #endregion Members

        #region Properties

        /// <summary>
        /// Full side-file path: the ZALNOVIO folder plus the GuideTool subfolder plus
        /// LocalFileName. Its directory matches SaveDir.
        /// </summary>
        public string LocalFilePath => ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().ZalnovioFolder + $"\\Config\\FlowAndTool\\ModuleTool\\GuideTool\\{LocalFileName}";
        public string SaveDir => ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().ZalnovioFolder + $"\\Config\\FlowAndTool\\ModuleTool\\GuideTool\\";


        /// <summary>
        /// Uses the display name up to the first '_'. For example, "Grab_2" gives "Grab.ftGrab",
        /// and a name without '_' is used whole. Atoms whose names share that prefix map to the
        /// same file.
        /// </summary>
        public string LocalFileName => $"{_atom.DisplayName.Split('_')[0]}" + ".ftGrab";

        /// <summary>
        /// 工具块包
        /// </summary>
        public InnerAtomPackge_FeatureGrabbing FeatureGrabbingPackge { get; set; }

        #region InputSetting

        /// <summary>
        /// 参考图像
        /// </summary>
        public RefItemBase RefImage { get; set; }

        public RefItemBase RefCMD { get; set; }

        #endregion InputSetting

        #region 设定状态

        /// <summary>
        /// 输入参数设定状态
        /// </summary>
        public bool InputSettingStatus { get; set; }

        /// <summary>
        /// 标定设定状态
        /// </summary>
        public bool CalibSettingStatus { get; set; }

        /// <summary>
        /// 特征识别设定状态
        /// </summary>
        public bool FeatureSettingStatus { get; set; }

        public bool UseCurrentCalibration { get; set; }

        public InnerAtom_CalibForRunMode CalibForRunModeInnerAtom { get; set; }
        public bool SaveAll { get => _saveAll; set => _saveAll = value; }

        #endregion 设定状态

        #endregion Properties

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="atom"></param>
        public AtomSettingFeatureGrabbing(AtomFeatureGrabbing atom)
        {
            _atom = atom;
            // Must run before any import or export, because it creates every object those methods
            // use.
            InitStepManager();
        }

        private void InitStepManager()
        {
            FeatureGrabbingPackge = new InnerAtomPackge_FeatureGrabbing(_atom,true);
            FeatureGrabbingPackge.StepManager.ManagerSettingStatusChanged += StepManager_ManagerSettingStatusChanged;
            // The as-cast leaves the inner atom null if the registry returns another type.
            CalibForRunModeInnerAtom = InnerAtomRegister.CreateInnerAtom("CalibForRunMode",null) as InnerAtom_CalibForRunMode;
            // The image reference expects an ICogImage and the command reference a string.
            RefImage = CreateRefItem(typeof(ICogImage));
            RefCMD = CreateRefItem(typeof(string));
        }
        private void StepManager_ManagerSettingStatusChanged(object sender, bool e)
        {
            // The event argument is ignored; the flag is recomputed from the whole package.
            this.FeatureSettingStatus = FeatureGrabbingPackge.GetPackgeStatus();
        }

        #endregion Constructors

        #region IO

        /// <summary>
        /// 导入配置
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoImport(XElement ele)
        {

            // Both the RefImage and RefCmd elements must be present, since Element on a missing
            // element returns null and the chained call then throws.
            var refImageEle = ele.Element(SegRefImage).Element("RefItem");
            RefImage.Deserialize(refImageEle);

            //参考指令
            RefCMD.Deserialize(ele.Element(SegRefCmd).Element("RefItem"));

            // A nested package element is deserialized whole. Without it, the flat layout below is
            // read field by field.
            var element = ele.Element("InnerAtomPackge");
            if (element != null)
            {
                FeatureGrabbingPackge.Deserialize(element);
            }
            else
            {
                //实验室兼容7.5.7.3之前
                var isAdvanceModes = ele.Element("IsAdvanceMode")?.Value;
                
                // Each flat value is applied only when present, and the flag only when it parses
                // as a bool. Otherwise the package keeps its current value.
                if (isAdvanceModes is not null && bool.TryParse(isAdvanceModes, out var isAdvanced))
                {
                    FeatureGrabbingPackge.IsAdvanceMode = isAdvanced;
                }
                var XOutputNames = ele.Element("XOutputName")?.Value;
                if (XOutputNames != null)
                {
                    FeatureGrabbingPackge.XOutputName = XOutputNames;
                }
                var YOutputNames = ele.Element("YOutputName")?.Value;
                if (YOutputNames != null)
                {
                    FeatureGrabbingPackge.YOutputName = YOutputNames;
                }
                var ROutputNames = ele.Element("ROutputName")?.Value;
                if (ROutputNames != null)
                {
                    FeatureGrabbingPackge.ROutputName = ROutputNames;
                }
                var RecordOutputNames = ele.Element("RecordOutputName")?.Value;
                if (RecordOutputNames != null)
                {
                    FeatureGrabbingPackge.RecordOutputName = RecordOutputNames;
                }
                // In the flat layout the tool block is not embedded, so it is reloaded from the
                // package's own evrinex path.
                FeatureGrabbingPackge.StepManager.Deserialize(ele.Element("InnerAtomStepManager"));
                // On a failed load the tool block stays as it was, and the failure is only logged
                // when info logging is on.
                if (FeatureGrabbingPackge.LoadEvrinex(FeatureGrabbingPackge.GetEvrinexFilePath(), out CogToolBlock toolBlock, out string message))
                {
                    FeatureGrabbingPackge.ToolBlockData.ToolBlock = toolBlock;
                    FeatureGrabbingPackge.ToolBlockData.FullPath = FeatureGrabbingPackge.GetEvrinexFilePath();
                    FeatureGrabbingPackge.ToolBlockData.Name = Path.GetFileNameWithoutExtension(FeatureGrabbingPackge.ToolBlockData.FullPath);
                    
                }
                else
                {
                    if (InstanceLogBase.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(VPModule.VPAtom, _atom.Owner, _atom.DisplayName + " " + Translate("LoadFailed") + ": " + message);
                    }
                }
            }
            var useCurrentCalibrations= ele.Element("UseCurrentCalibration")?.Value;

            // A missing or unparsable value leaves UseCurrentCalibration unchanged.
            if (useCurrentCalibrations is not null && bool.TryParse(useCurrentCalibrations, out var useCurrentCalibration))
            {
                this.UseCurrentCalibration = useCurrentCalibration;
            }

            // The pattern both tests for the element and binds it to elem, so the inner atom is
            // only deserialized when it exists.
            if (ele.Element(SegInnerAtom) is not null and var elem)
            {
                CalibForRunModeInnerAtom.Deserialize(elem);
            }
            // After every import the atom returns to Reset and its error message is cleared, so no
            // earlier run result remains.
            _atom.Status = AtomStatus.Reset;
            _atom.CommonResultItems.SetValueByName("ErrorMessage", "");
        }
            

        protected override void DoDeserialize(XElement ele)
        {
            // An element without RefImage, such as the empty "Setting" that DoSerialize returns,
            // means the real data is in the side file. If that file is absent, the atom is set to
            // Error and nothing is imported.
            if (ele.Element(SegRefImage) is null)
            {
                if (!File.Exists(LocalFilePath))
                {
                    this._atom.Status= AtomStatus.Error;
                    return;
                }
                XElement result=XElement.Load(LocalFilePath);
                ele = result;
            }   
            DoImport(ele);


        }

        /// <summary>
        /// 导出配置
        /// </summary>
        /// <returns></returns>
        protected override XElement DoExport()
        {
            // The layout mirrors what DoImport reads: RefImage/RefItem, RefCmd/RefItem, the
            // package element, UseCurrentCalibration, then the inner atom element.
            var re = new XElement("Setting");
            re.Add(new XElement(SegRefImage, RefImage.Serialize()));
            re.Add(new XElement(SegRefCmd, RefCMD.Serialize()));
            re.Add(FeatureGrabbingPackge.Serialize());
            re.Add(new XElement("UseCurrentCalibration", UseCurrentCalibration));
            var element = CalibForRunModeInnerAtom.Serialize();
            re.Add(element);
            return re;
        }

        protected override XElement DoSerialize()
        {
            // The directory is created on first save, because saving to a missing folder would
            // fail.
            if (!Directory.Exists(SaveDir)) { Directory.CreateDirectory(SaveDir); }
            DoExport().SaveToDiskDirectly(LocalFilePath);
            // Returning an element without RefImage makes DoDeserialize load the side file on the
            // next load.
            return new XElement("Setting"); ;
        }
        #endregion IO

        /// <summary>
        /// 简易翻译
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private string Translate(string v)
        {
            return TranslateHelper.Translate(v);
        }

        /// <summary>
        /// 设定状态更新
        /// </summary>
        /// <returns></returns>
        public bool UpdateInputSettingStatus()
        {
            //引导命令
            string guideCMD = GetReference(RefCMD);
            object guideCMDObj = GetReferencedData(RefCMD);

            //参考图像
            string refName = GetReference(RefImage);
            object refDataObj = GetReferencedData(RefImage);

            // Each reference counts as set when it has either a reference name or resolved data;
            // both must be set.
            this.InputSettingStatus =
                (guideCMD != null || guideCMDObj is not null)
                && (refName != null || refDataObj is not null)
                ;

            return this.InputSettingStatus;
        }

        /// <summary>
        /// 标定设定状态
        /// </summary>
        /// <returns></returns>
        public bool UpdataCalibSettingStatus()
        {
            // The calibration setting only matters when the current calibration is used; otherwise
            // the status is always true.
            if (UseCurrentCalibration)
            {
                CalibSettingStatus = CalibForRunModeInnerAtom.GetSettingValidState();
            }
            else
            {
                CalibSettingStatus = true;
            }
            return CalibSettingStatus;
        }

        /// <summary>
        /// 识别设定状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateFeatureSettingStatus()
        {
            // Unlike the other Update methods, this one returns the package status without storing
            // it in FeatureSettingStatus.
            return FeatureGrabbingPackge.GetPackgeStatus();
        }

    }
}
