/*
 * Delegates the calibration-for-run step to an inner atom owned by AtomSettingCalibForRunMode.
 * DoRun first copies a clone of the referenced ICogImage into the inner atom's InputImage, runs
 * the inner atom and, on success, copies its OutputImage and Transform outputs onto this atom's
 * outputs, then returns the base DoRun status. Validate checks both the image reference and the
 * inner atom, so each problem gets its own build message. OnDeleted and Dispose both call
 * StopWatching on the inner atom.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using DALMELIO.Core;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// 九点标定平台标定部署流程。
    /// </summary>
    public class AtomCalibForRunMode : AtomBase, IAtomCog, IDisposable
    {
        #region 设置输出参数

        /// <summary>
        /// 使用消畸变去畸变后成功得到的图像。
        /// </summary>
        private const string OUTPUT_IMAGE = "OutputImage";

        /// <summary>
        /// 标定成功后得到的计算变换。
        /// </summary>
        private const string OUTPUT_Transform = "Transform";

        /// <summary>
        /// OUTPUT_IMAGE
        /// </summary>
        private const string OUTPUT_IMAGE_DISPLAY_NAME = "Output Image";
        private const string OUTPUT_Transform_DISPLAY_NAME = "Transform";

        #endregion

        #region 属性设置
        /// <summary>
        /// Typed view of the same object that CreateSetting assigns to the base Setting property.
        /// </summary>
        public AtomSettingCalibForRunMode Settings { get; set; }

        #endregion
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            AtomCalibForRunMode result = new AtomCalibForRunMode();
            this.DoClone(result);
            return result;
        }

        public override void OnDeleted()
        {
            base.OnDeleted();
            Settings.CalibForRunModeInnerAtom.StopWatching();
        }

        public override bool Validate()
        {
            // Both checks run before the results are combined, so a missing reference and an
            // invalid inner atom are both reported in one pass.
            bool validateRefImage = Settings.ValidateRefItem(Settings.RefImage);
            if (!validateRefImage)
            {
                this.AppendBuildMessage("0x00460009", null, InfoType.Error);
            }

            bool result = Settings.CalibForRunModeInnerAtom.Validate();
            if (!result)
            {
                this.AppendBuildMessage("0x00410850", Settings.CalibForRunModeInnerAtom.ErrorText, InfoType.Error);
            }

            // base.Validate is the first operand, so it runs on every call whatever the two local
            // results are.
            return base.Validate() && result && validateRefImage;
        }

        #region 创建默认输出项
        protected override void CreateSetting()
        {
            // The setting is given this atom, and both Settings and Setting end up referring to
            // the same instance.
            this.Settings = new AtomSettingCalibForRunMode(this);
            this.Setting = this.Settings;
        }

        protected override void SetDefaultOutputItems()
        {
            this.AddOutputItem(OUTPUT_IMAGE, false, typeof(ICogImage), OUTPUT_IMAGE_DISPLAY_NAME);
            this.AddOutputItem(OUTPUT_Transform, false, typeof(CogTransform2DLinear), OUTPUT_Transform_DISPLAY_NAME, false);
            // The base default outputs are added after this atom's own two.
            base.SetDefaultOutputItems();
        }
        #endregion

        protected override AtomStatus DoRun()
        {
            // The input has to be pushed before Run; otherwise the inner atom would work on
            // whatever image it held from an earlier call.
            UpdateImageToInnerAtom();
            // On failure the inner atom's ErrorText is reported under 0x00410851, and this atom's
            // outputs are left as they were.
            if (!this.Settings.CalibForRunModeInnerAtom.Run(false, false))
            {
                this.SetErrorInfo("0x00410851", Settings.CalibForRunModeInnerAtom.ErrorText);
                return AtomStatus.Failed;
            }

            // The as cast gives null when the inner output is not an ICogImage, and that null is
            // published as is.
            ICogImage image = this.Settings.CalibForRunModeInnerAtom.OutputItems.GetValueByName(OUTPUT_IMAGE) as ICogImage;
            this.OutputItems.SetValueByName(OUTPUT_IMAGE, image);

            // 标定部署的结果是线性变换
            CogTransform2DLinear transform = this.Settings.CalibForRunModeInnerAtom.OutputItems.GetValueByName(OUTPUT_Transform) as CogTransform2DLinear;
            this.OutputItems.SetValueByName(OUTPUT_Transform, transform);

            // The base DoRun runs only after both outputs have been copied, and its status becomes
            // this atom's result.
            return base.DoRun();
        }

        public void UpdateImageToInnerAtom()
        {
            //读取输入参数
            ICogImage image = this.Settings.GetReferencedData(this.Settings.RefImage) as ICogImage;
            // The inner atom receives whatever CogImageHelper.CloneImage returns, not the
            // referenced object itself.
            image = CogImageHelper.CloneImage(image, true);

            //计算
            this.Settings.CalibForRunModeInnerAtom.Setting.InputImage = image;
        }

        public void Dispose()
        {
            // Does the same as OnDeleted, so the inner atom stops watching whichever of the two
            // happens first.
            Settings.CalibForRunModeInnerAtom.StopWatching();
        }
    }
}
