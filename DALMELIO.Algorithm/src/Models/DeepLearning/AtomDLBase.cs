/*
 * Base class for deep-learning atoms that checks once, at construction, whether the inference tool
 * can initialize for the chosen work mode. Validate turns that check, a GPU-support check and the
 * setting's ROI check into warning build messages. DoRun throws on the same tool checks and
 * otherwise returns FAIL. GetDLModelPath resolves the setting's model path and reports problems as
 * build messages with an ERROR sentinel.
 */
using System;
using System.IO;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
namespace DALMELIO.Algorithm.Models.DeepLearning
{
    public abstract class AtomDLBase : AtomAlgoSpecBase
    {
        public override FeatureCodeType FeatureCode
        {
            //基于CPU的AI工具测量, 查询出来是2560比较合理
            get => FeatureCodeType.AI_Measure_CPU;  
        }
        protected const string DLModelpathError = "ERROR";
        /// <summary>
        /// Its ToString text is what the tool check and the error messages use.
        /// </summary>
        public readonly DLAtomWorkMode _dLAtomWorkMode;
        /// <summary>
        /// Fixed at construction, so a tool that becomes available later is not seen by this
        /// instance.
        /// </summary>
        protected readonly bool AtomCanInit;
        protected readonly bool GpuSupport = true;
        /// <summary>
        /// Starts true; the setting's CpuCoreNum and UseGPU setters set it again.
        /// </summary>
        public bool ParamsChanged { get; set; } = true;

        public AtomDLBase(DLAtomWorkMode dLAtomWorkMode)
        {
            _dLAtomWorkMode = dLAtomWorkMode;
            AtomCanInit = DeepLearning_ToolBase.CheckToolCanInitialize(dLAtomWorkMode.ToString());
        }

        /// <summary>
        /// The checks run one after another without stopping, so one call can add several warnings;
        /// the result is false if any check fails.
        /// </summary>
        public override bool Validate()
        {
            var result = base.Validate();
            if (!AtomCanInit)
            {
                string message = String.Format((TranslateHelper.Translate("DLToolCannotInit", true, false)), _dLAtomWorkMode.ToString(), _dLAtomWorkMode.ToString());
                this.AppendBuildMessage("0x00430081", message, InfoType.Warn);
                result = false;
            }

            if (AtomCanInit && _dLAtomWorkMode == DLAtomWorkMode.GPU && !GpuSupport)
            {
                //当前平台与vpsfile所支持的深度学习推理工具配置不一致。只支持%1
                string message = String.Format((TranslateHelper.Translate("DLGpuNotSupport", true, false)), (this)._dLAtomWorkMode.ToString());
                this.AppendBuildMessage("0x00430082", message, InfoType.Warn);
                result = false;
            }

            // Setting must be an AtomDLSettingBase, or this cast throws.
            if (!((AtomDLSettingBase)Setting).ROISetting.IsValid())
            {
                var message = TranslateHelper.Translate("ROINotConfig", true, false) ?? "";
                this.AppendBuildMessage("0x00430083", message, InfoType.Warn);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the ERROR sentinel when the path is in reference mode with no reference, or when
        /// the resolved file does not exist. Otherwise it returns the resolved path, which is null
        /// when the referenced data is null.
        /// </summary>
        public string GetDLModelPath(AtomDLSettingBase _setting)
        {
            string dlModelFileRef = _setting.GetReference(_setting.DLModelPath);
            string dlModelFile = _setting.GetReferencedData<string>(_setting.DLModelPath);
            if (string.IsNullOrWhiteSpace(dlModelFileRef) && _setting.DLModelPath.IsReferenceMode)
            {
                dlModelFile = string.Empty;
                this.AppendBuildMessage("0x00430084", "", InfoType.Warn);
                return DLModelpathError;
            }
            else if (dlModelFile != null)
            {
                // A path with no drive colon is treated as relative to the ZALNOVIO folder. Example:
                // "m.model" becomes ZalnovioFolder\m.model.
                if (!dlModelFile.Contains(":"))
                    dlModelFile = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, dlModelFile);
                if (!System.IO.File.Exists(dlModelFile))
                {
                    this.AppendBuildMessage("0x00430085", dlModelFile, InfoType.Warn);
                    return DLModelpathError;
                }
            }

            return dlModelFile;
        }

        /// <summary>
        /// Tool problems are thrown rather than returned as a status.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            if (!AtomCanInit)
            {
                throw new Exception(String.Format(TranslateHelper.Translate("DLToolCannotInit", true, false), _dLAtomWorkMode.ToString(), _dLAtomWorkMode.ToString()));
            }

            if (AtomCanInit && _dLAtomWorkMode == DLAtomWorkMode.GPU && !GpuSupport)
            {
                throw new Exception(String.Format(TranslateHelper.Translate("DLGpuNotSupport", true, false), _dLAtomWorkMode.ToString()));
            }

            return AtomStatus.FAIL;
        }
    }
}
