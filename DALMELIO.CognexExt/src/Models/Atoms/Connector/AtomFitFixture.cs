/*
 * Builds a fixture coordinate system as a 2D linear transform. The origin comes from the
 * referenced X and Y values, and the rotation comes from a referenced baseline, which can be a
 * CogLine or a VPLine. DoRun checks the input image, reads these references, adjusts the angle for
 * the baseline mode and the axis flips, and stores the transform both in the Transform property
 * and in the "Result" output. CreateRecord then reads that stored transform to draw green axes
 * over the referenced image. If DoRun has not yet succeeded, CreateRecord returns a record holding
 * only the image.
 */
using Cognex.VisionPro;
using System;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// 拟合夹具坐标系功能件
    /// </summary>
    public class AtomFitFixture : AtomBase
    {
        #region 段信息
        /// <summary>
        /// The name and the display name of the single output item, which carries the fitted
        /// transform.
        /// </summary>
        private const string SegResult = "Result";
        private const string SegResultDisplayName = "Result";
        #endregion

        /// <summary>
        /// 运行得到的变换矩阵
        /// </summary>
        public CogTransform2DLinear Transform { get; private set; }

        #region IAtom

        /// <summary>
        /// 获取功能件算法代码
        /// </summary>
        public override FeatureCodeType FeatureCode => FeatureCodeType.PinPosition;

        /// <summary>
        /// 创建功能件设置对象
        /// </summary>
        protected override void CreateSetting()
        {
            // The setting keeps a reference back to this atom and creates empty references for the
            // image, X, Y and the baseline.
            Setting = new AtomFitFixtureSetting(this);
        }

        /// <summary>
        /// 创建功能件默认输出变量
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The output is declared as ICogTransform2D, and DoRun stores a CogTransform2DLinear,
            // which implements that interface.
            AddOutputItem(SegResult, true, typeof(ICogTransform2D), SegResultDisplayName, false);
        }

        /// <summary>
        /// 运行功能件算法
        /// </summary>
        /// <returns>功能件执行状态</returns>
        protected override AtomStatus DoRun()
        {
            base.DoRun();

            var setting = Setting as AtomFitFixtureSetting;
            // The image is not used to compute the transform, but a run without it fails with the
            // same error code as a bad baseline, and Transform is left unchanged.
            if (setting.GetReferencedData(setting.Image) == null)
            {
                Translate("InputDataIsNull");
                SetErrorInfo("0x00460007");
                return AtomStatus.RuntimeFailed;
            }

            //读取参数
            CogTransform2DLinear transform = new CogTransform2DLinear();
            // The referenced origin coordinates become the translation of the transform.
            double x = Setting.GetReferencedData(setting.X);
            double y = Setting.GetReferencedData(setting.Y);

            double rotation;
            // The baseline is referenced as object so that either line type can be wired in; only
            // its rotation is used.
            object baseLineValue = Setting.GetReferencedData(setting.BaseLine);
            if (baseLineValue is CogLine baseLine)
            {
                // The CogLine rotation is taken as it is, already in radians.
                rotation = baseLine.Rotation;
            }
            else if (baseLineValue is VPLine vpLine)
            {
                // The VPLine rotation is in degrees and is converted to radians, for example 30
                // becomes 30 / 180 * π ≈ 0.5236.
                rotation = vpLine.Rotation / 180.0 * Math.PI;
            }
            else
            {
                // A null baseline or any other type ends the run here, before the output is set.
                Translate("InputDataIsNull");
                SetErrorInfo("0x00460007");
                return AtomStatus.RuntimeFailed;
            }
            if (setting.BaseLineMode == BaseLineMode.AsAxisY)
            {
                // In AsAxisY mode the baseline is the Y axis, so the X axis lies 90° clockwise
                // from it: a baseline at π/2 gives an X rotation of 0.
                rotation -= Math.PI / 2;
            }

            // A scale of -1 mirrors that axis while keeping the unit length.
            double sX = setting.InverseAxisX ? -1.0 : 1.0;
            double sY = setting.InverseAxisY ? -1.0 : 1.0;

            // Passing the same angle for both axes keeps them perpendicular. For example, x=100,
            // y=50, rotation 0 and no flips map the fixture point (1,0) to (101,50).
            transform.SetScalingsRotationsTranslation(sX, sY, rotation, rotation, x, y);

            // Stored so that CreateRecord can draw the axes after the run.
            Transform = transform;
            //设置输出变量的值
            OutputItems.SetValueByName(SegResult, transform);

            return AtomStatus.RunCompleted;
        }

        /// <summary>
        /// 克隆功能件
        /// </summary>
        /// <returns>克隆后的功能件对象</returns>
        public override IAtom Clone()
        {
            var result = new AtomFitFixture();
            DoClone(result);
            return result;
        }


        /// <summary>
        ///  校验功能件
        /// </summary>
        /// <returns>执行结果</returns>
        public override bool Validate()
        {
            var result = base.Validate();

            var setting = Setting as AtomFitFixtureSetting;
            if (!setting.ContainsReference(setting.Image))
            {
                string.Format(Translate("ImageNotConfig"), DisplayName);
                AppendBuildMessage("0x00460009");
                result = false;
            }
            return result;
        }
        #endregion
        /// <summary>
        /// 创建结果坐标系图形
        /// </summary>
        /// <returns>结果坐标系图形</returns>
        private CogCoordinateAxes CreateResultAxisesGraphic()
        {
            // Transform is null until the first successful DoRun, so no axes are drawn before
            // then.
            if (Transform != null)
            {
                var axes = new CogCoordinateAxes
                {
                    Color = CogColorConstants.Green,
                    SelectedColor = CogColorConstants.Green,
                    XAxisLabel =
                    {
                        Color = CogColorConstants.Green,
                        SelectedColor = CogColorConstants.Green
                    },
                    YAxisLabel =
                    {
                        Color = CogColorConstants.Green,
                        SelectedColor = CogColorConstants.Green
                    },
                    Transform = Transform,
                };
                return axes;
            }
            return null;
        }

        /// <summary>
        /// 创建记录
        /// </summary>
        /// <returns>包含输入图像及结果坐标系图形的记录</returns>
        public ICogRecord CreateRecord()
        {
            var axes = CreateResultAxisesGraphic();

            var collection = new CogGraphicInteractiveCollection();
            if (axes != null)
            {
                collection.Add(axes);
            }

            var setting = Setting as AtomFitFixtureSetting;

            var image = setting.GetReferencedData(setting.Image);

            // The image record is the parent and the graphic collection is its sub record; without
            // a transform the collection is empty.
            var r = new Cognex.VisionPro.Implementation.CogRecord(string.Empty, typeof(ICogImage), CogRecordUsageConstants.Result, false, image, string.Empty);
            var graphics = new Cognex.VisionPro.Implementation.CogRecord(string.Empty, collection.GetType(), CogRecordUsageConstants.Result, false, collection, string.Empty);
            r.SubRecords.Add(graphics);
            return r;
        }

    }
}
