/*
 * Operator that computes the volume of a 16-bit range image against a referenced 3D base plane,
 * optionally limited to an ROI. DoRun resolves the image and the plane from the setting's
 * references and returns Error with a code if either is missing. It then calls
 * VolumeCalculatorTool.ComputeVolume and records the elapsed time whether the call succeeds or
 * fails. On success it stores the tool result and publishes it as the Volume output. CreateSetting
 * and CreateTool supply the typed setting and tool that DoRun reaches through _setting and ALTool.
 * Validate checks the ROI and the base-plane reference.
 */
using System;
using DALMELIO.Algorithm.Models.Tools3D;

using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.VolumeCalculator;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;


namespace DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator
{
    /// <summary>
    /// 体积计算算子
    /// </summary>
    public class AtomVolumeCalculator : AtomAlgoTool3DWithSpecBase
    {
        #region 结果数据项

        private const string SegVolume = "Volume";
        private const string SegVolumeDisplayName = "Volume";

        /// <summary>
        /// 参数设置
        /// </summary>
        private AtomVolumeCalculatorSetting _setting;
        #endregion

        /// <summary>
        /// Typed view of the base tool. The cast gives null for any other tool type, and CreateTool
        /// below creates a VolumeCalculatorTool.
        /// </summary>
        protected VolumeCalculatorTool ALTool => base.ALTool as VolumeCalculatorTool;

        /// <summary>
        /// The list is built once per instance and names the same Volume item that
        /// SetDefaultOutputItems adds as an output.
        /// </summary>
        public override System.Collections.Generic.List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } =
            new System.Collections.Generic.List<OperatorRunResultItemInput>()
            {
                new OperatorRunResultItemInput(SegVolume, 0,999.0D, false, true)
            };

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegVolume, true, typeof(double), SegVolumeDisplayName);
            //Result
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// 算法实现
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // The as-cast turns any non-range image into null, so a wrong image type fails with
            // the same code as a missing one. LastInputImage is set before the check, so
            // CreateResultRecord shows this run's input, null included.
            var input = Setting.GetReferencedData<IVPImage>(_setting.InputImage) as VPImage16Range;
            LastInputImage = input;

            if (input == null)
            {
                SetErrorInfo("0x0045000C");
                return AtomStatus.Error;
            }

            //检查是否输入基础物平面，若没有则返回错误信息
            var basePlane = Setting.GetReferencedData<VPPlane3D>(_setting.BasePlane);
            if (basePlane == null)
            {
                SetErrorInfo("0x00450021");
                return AtomStatus.Error;
            }

            VPGeometry regionGeometry;
            // The decision uses the ROI setting's own MatchRegion, not the setting's MatchRegion
            // property. For any other value the ROI geometry is cast to VPRectAffine, which gives
            // null for other shapes.
            if (_setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                regionGeometry = null;
            }
            else
            {

                //计算区域
                regionGeometry = _setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
            }
            //执行
            var now = DateTime.Now;
            // Elapsed milliseconds come from DateTime.Now and are stored on both the failure path
            // and the success path. On failure the tool's resultInfo is attached to the error
            // code.
            if (!ALTool.ComputeVolume(input, basePlane, _setting.Parameter, regionGeometry, out var result,
                out var resultInfo))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
                //执行失败
                SetErrorInfo($"0x00450022", resultInfo);
                return AtomStatus.Error;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);

            //保存结果
            Result = result;
       
            // Result keeps the tool's full result object, and only its Volume value is copied to
            // the outputs.
            OutputItems.SetValueByName(SegVolume, result.Volume);
            return AtomStatus.Success;
        }

        public override bool Validate()
        {
            // Checking continues after a failed check, so every build message is appended, not
            // only the first one.
            bool result = base.Validate();

            if (!_setting.ROISetting.IsValid())
            {
                AppendBuildMessage($"0x00450034");
                result = false;
            }

            if (!_setting.ContainsReference(_setting.BasePlane))
            {
                AppendBuildMessage($"0x00450035");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // The current state is serialized before DoClone fills the new instance.
            this.Serialize();
            AtomVolumeCalculator result = new AtomVolumeCalculator();
            DoClone(result);
            return result;
        }

        /// <summary>
        /// 取得当前结果
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateCurrentRecord()
        {
            // The current record uses the referenced image without the range-image cast applied in
            // DoRun, and adds the ROI reference itself rather than its geometry.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            record.AddROI(new System.Collections.Generic.List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// 创建结果记录
        /// </summary>
        /// <returns></returns>
        public override VPRecord CreateResultRecord()
        {
            var image = LastInputImage;
            VPRecord record = new VPRecord() { Name = RESULT_RECORD_NAME };
            record.SetImage(image);
            // The region graphic depends only on ShowCalculateRegion and on an ROI being present,
            // whatever MatchRegion says.
            if (_setting.ShowCalculateRegion && _setting.ROISetting.ROI != null)
            {
                record.AddResultGraphic(new System.Collections.Generic.List<VPGeometry> { _setting.ROISetting.ROI.ToGeometry() });
            }
            return record;
        }

        protected override void CreateSetting()
        {
            // _setting and Setting hold the same object, and _setting is the typed view used
            // throughout this class.
            _setting = new AtomVolumeCalculatorSetting(this);
            Setting = _setting;
        }

        protected override IALTool CreateTool()
        {
            return new VolumeCalculatorTool();
        }
    }
}
