/*
 * Maps one point and one angle through a linear 2D calibration transform and publishes the results
 * as three doubles named X, Y and R. Validate checks at build time that a transform reference is
 * configured. DoRun first defers to the base run, then resolves the transform and fails if it is
 * null. It then reads the three input values, maps the point and the angle, and writes the
 * outputs.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// 单点坐标转换
    /// 根据输入坐标(x,y)与角度(r)三个item内容作为输入输出经变换后的三个item坐标(x,y,r)的Atom。
    /// </summary>
    class AtomTransform : AtomBase
    {
        #region 成员变量
        private const string SegX = "X";

        private const string SegY = "Y";
        private const string SegR = "R";


        /// <summary>
        /// 坐标变换为空
        /// </summary>
        private const string SegTransformIsNull = "TransformIsNull";
        /// <summary>
        /// X坐标
        /// </summary>
        private const string SegXDisplayName = "X";

        /// <summary>
        /// Y坐标
        /// </summary>
        private const string SegYDisplayName = "Y";
        /// <summary>
        /// 角度
        /// </summary>
        private const string SegRDisplayName = "R";
        #endregion


        #region 重写方法

        /// <summary>
        /// 创建<see cref="AtomBase.Setting"/>对象。
        /// </summary>
        protected override void CreateSetting()
        {
            // The setting object holds the Transform, X, Y and R references that DoRun and
            // Validate resolve.
            this.Setting = new AtomTransformSetting();
        }

        /// <summary>
        /// 设置默认输出项。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // DoRun writes results by these same names, so a renamed constant must match in both
            // places.
            this.AddOutputItem(SegX, true, typeof(double), SegXDisplayName);
            this.AddOutputItem(SegY, true, typeof(double), SegYDisplayName);
            this.AddOutputItem(SegR, true, typeof(double), SegRDisplayName);
        }

        /// <summary>
        /// 主要处理操作。
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            //使用者需要检查输入参数，并给出最终状态值。
            //使用者需要填充输出。
            //输出状态值考虑：1、初始化失败，2、硬件连接后的初始化失败、3、输入不满足要求、4、输入满足要求，但算法匹配不成功、5、成功。

            //在AtomBase中的方法，如果要修改状态，设置了错误信息，一般情况下都会直接返回Error状态，因此如果调用了，就直接Return调用的返回结果，不再判断状态是否已经成功。
            AtomStatus result = base.DoRun();
            // A base failure is returned unchanged, before any setting is read.
            if (result != AtomStatus.Succeeded)
            {
                return result;
            }
            AtomTransformSetting settingData = this.Setting as AtomTransformSetting;


            // 对输入的坐标变换进行判空
            CogTransform2DLinear transform = settingData.GetReferencedData<CogTransform2DLinear>(settingData.Transform);

            // Without a transform the run fails here, and this run writes no output values.
            if (transform == null)
            {
                string msg = this.Translate(SegTransformIsNull) ?? "";
                this.SetErrorInfo("0x00460007", msg);
                return AtomStatus.Failed;
            }

            //读取数值
            double X = settingData.GetReferencedData<double>(settingData.X);
            // Unlike the transform, the X, Y and R inputs are not tested for null or for a
            // configured reference, here or in Validate.
            double Y = settingData.GetReferencedData<double>(settingData.Y);
            double r = settingData.GetReferencedData<double>(settingData.R);

            // MapPoint fills the first two through its out parameters, and resultR comes from
            // MapAngle.
            double resultX;
            double resultY;
            double resultR;

            // 根据标定变换计算坐标转换
            transform.MapPoint(X, Y, out resultX, out resultY);

            // MapAngle works in radians, so the angle is converted around the call; for example,
            // 90 degrees becomes π/2, is mapped, and comes back in degrees.
            resultR = transform.MapAngle(r*Math.PI/180)*180/Math.PI;

            // All three outputs are written together only after both mappings have run, so a run
            // either sets all of them or none.
            this.OutputItems.SetValueByName(SegX, resultX);
            this.OutputItems.SetValueByName(SegY, resultY);
            this.OutputItems.SetValueByName(SegR, resultR);
            return AtomStatus.Succeeded;
        }

        /// <summary>
        /// 深度拷贝，本Atom完全拷贝所有信息。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // A new atom is built so that its constructor and setting creation run, and DoClone
            // then copies this atom's state into it.
            AtomTransform result = new AtomTransform();
            this.DoClone(result);
            return result;
        }

        /// <summary>
        /// 验证。
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool result = base.Validate();
            AtomTransformSetting settingData = this.Setting as AtomTransformSetting;
            
            // Only the transform reference is required for a valid build, and a missing one adds
            // an error message and makes the result false.
            if (!settingData.ContainsReference(settingData.Transform))
            {
                string info = string.Format(this.Translate("TransformNotConfig"), this.DisplayName);
                this.AppendBuildMessage("0x0046000A", null, InfoType.Error);
                result = false;
            }
            return result;
        }
        #endregion
    }
}
