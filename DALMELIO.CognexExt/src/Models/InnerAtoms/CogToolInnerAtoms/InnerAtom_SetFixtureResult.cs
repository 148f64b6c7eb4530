/*
 * Builds a coordinate frame from a point and a line that come from other steps. The point is the
 * origin, and the line's rotation sets the axes. DoRunCogTool clears the Result output, resolves
 * both references, and builds a CogTransform2DLinear, which it stores in Transform and in Result.
 * CreateSetting keeps the typed setting in _setting as well as in Setting, and the run reads it
 * through _setting. GetResultGraphics draws green coordinate axes using the last stored transform.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 【特征测量】坐标系统计算节点类型
    /// </summary>
    public class InnerAtom_SetFixtureResult : InnerAtom_FeatureGrabbingResult
    {
        #region Member

        public const string CreatorName = "SetFixtureResult";

        public const string SegResult = "Result";

        /// <summary>
        /// The same object as Setting, kept with its concrete type so that the run and the validity
        /// check need no cast.
        /// </summary>
        protected InnerAtomSetting_SetFixtureResult _setting;

        #endregion

        #region Properties

        /// <summary>
        /// Set only by a successful run. A failed run keeps the earlier transform here, even though
        /// the Result output is cleared.
        /// </summary>
        public CogTransform2DLinear Transform { get; private set; }

        #endregion

        #region Method
        
        /// <summary>
        /// 执行节点
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            // The base run's return value is ignored. The status comes from RunCogTool alone.
            base.DoRun();

            return (AtomStatus)RunCogTool();
        }
        
        public override IAtom Clone()
        {
            var newAtom = new InnerAtom_SetFixtureResult();

            DoClone(newAtom);
            return newAtom;
        }

        /// <summary>
        /// 运算kit
        /// </summary>
        protected override int DoRunCogTool()
        {
            // Clearing Result first means every failure below leaves the output null instead of a
            // transform from an earlier run.
            OutputItems.SetValueByName(SegResult, null);

            // Check input
            var pointerThings = ManagerBlongTo.GetInnerRefAtomData(_setting.PointOutputRefID);
            // A missing reference or value fails without setting any error text.
            if (pointerThings == null)
            {
                return (int)AtomStatus.Failed;
            }
            var pointPointer = pointerThings.DataItem;
            if (pointPointer.Value == null)
            {
                return (int)AtomStatus.Failed;
            }

            var info1 = (Point)pointPointer.Value;

            var linePointer = ManagerBlongTo.GetInnerRefAtomData(_setting.LineOutputRefID);
            if (linePointer == null)
            {
                return (int)AtomStatus.Failed;
            }
            var linePointer2 = linePointer.DataItem;
            if (linePointer2.Value == null)
            {
                return (int)AtomStatus.Failed;
            }

            var baseLine = (CogLine)linePointer2.Value;

           var tr =  new CogTransform2DLinear();
            // By default the line is the X axis. In AsAxisY mode the line is the Y axis, so X is
            // taken a quarter turn back. For example, a line at pi/2 gives an X axis at 0.
            double rotXAxis = baseLine.Rotation;
            if (_setting.BaseLineMode == BaseLineMode.AsAxisY)
            {
                rotXAxis -= (Math.PI / 2.0);
            }
            // A scale of -1 mirrors that axis. With no inversion set, both scales are 1.
            var scaleX = _setting.InverseAxisX ? -1 : 1; 
            var scaleY = _setting.InverseAxisY ? -1 : 1;
            // The same angle is passed for both axes, so they stay perpendicular, and the input
            // point becomes the translation. For example, point (100, 50) with line rotation 0 and
            // no inversion maps (1, 0) to (101, 50).
            tr.SetScalingsRotationsTranslation(
                scaleX,
                scaleY,
                rotXAxis, rotXAxis,
                info1.X, info1.Y);
            Transform = tr;

            OutputItems.SetValueByName(SegResult, tr);
            return (int)AtomStatus.Successful;
        }

        /// <summary>
        /// 创建设置对象
        /// </summary>
        protected override void CreateSetting()
        {
            // Both fields are assigned together here, so they refer to the same setting object.
            _setting = new InnerAtomSetting_SetFixtureResult(this);
            Setting = _setting;
        }

        public override bool GetSettingValidState()
        {
            var setting = Setting as InnerAtomSetting_SetFixtureResult;

            // LineOutputRefID starts empty, so a new setting is invalid until a line is chosen.
            // The check does not confirm that either id resolves.
            return setting.LineOutputRefID != string.Empty &&
                _setting.PointOutputRefID != string.Empty;
        }

        /// <summary>
        /// 设置默认的输出结果
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // Result is declared as ICogTransform2D, and the run stores a CogTransform2DLinear in
            // it.
            AddOutputItem(SegResult, true, typeof(ICogTransform2D));
        }

        /// <summary>
        /// 获取结果图形列表
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            // Nothing is drawn unless the manager's image is a CogImage8Grey.
            if (ManagerBlongTo.CogImage is not CogImage8Grey)
            {
                return new List<GraphicInfo>();
            }

            List<GraphicInfo> list = new List<GraphicInfo>();

            var graphichs = new CogGraphicInteractiveCollection();

            var axis = new CogCoordinateAxes();
            var tr = Transform;
            // Before any successful run, Transform is null and the axes keep their default
            // transform.
            if (tr != null)
                axis.Transform = tr;

            axis.Color = CogColorConstants.Green;
            axis.SelectedColor = CogColorConstants.Green;
            axis.XAxisLabel.Color = CogColorConstants.Green;
            axis.XAxisLabel.SelectedColor = CogColorConstants.Green;
            axis.YAxisLabel.Color = CogColorConstants.Green;
            axis.YAxisLabel.SelectedColor = CogColorConstants.Green;
            // The axes are placed in the root space ".", like the input graphics of the distance
            // steps.
            axis.SelectedSpaceName = ".";

            graphichs.Add(axis);

            GraphicInfo graphicInfo = new GraphicInfo
            {
                InnerAtomID = Id,
                Output = SegResult,
                IsInteractive = false,
                Graphics = graphichs,
                NeedNotify = true,
                Color = CogColorConstants.Green,
                SelectedColor = CogColorConstants.Green,
            };
            list.Add(graphicInfo);

            return list;
        }

        #endregion

    }
}
