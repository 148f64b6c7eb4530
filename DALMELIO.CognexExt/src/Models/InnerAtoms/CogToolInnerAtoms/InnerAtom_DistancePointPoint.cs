/*
 * Runs the point-to-point distance step. DoRunCogTool checks the image and both point ids, then
 * loads the two referenced points as the start and end of the setting's CogDistancePointPointTool
 * and runs it. When Mode asks for it, the tool distance is replaced by the absolute X or Y
 * difference before the value goes to CalculateResult. GetResultGraphics draws the tool's last-run
 * record, GetInputGraphic draws a cross at each input point, and GetSettingValidState requires
 * both ids.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation;
using System;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 【标准】距离：点点节点类型
    /// </summary>
    internal class InnerAtom_DistancePointPoint : InnerAtomGlueBase
    {
        #region Member

        public const string CreatorName = "DistancePointPoint";

        #endregion

        #region Properties

        /// <summary>
        /// Reads the tool from the setting on every access, so it always belongs to the setting
        /// currently assigned.
        /// </summary>
        public CogDistancePointPointTool CogTool => ((InnerAtomSetting_DistancePointPoint)Setting).CogTool as CogDistancePointPointTool;

        #endregion

        #region Method

        public override IAtom Clone()
        {
            var newAtom = new InnerAtom_DistancePointPoint();

            DoClone(newAtom);
            return newAtom;
        }

        /// <summary>
        /// 执行节点
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            // The base run's return value is discarded. The status comes from the tool run alone.
            base.DoRun();

            // The integer from the tool run is cast straight to AtomStatus: the run returns the
            // engine's Successful or Failed.
            return (AtomStatus)RunCogTool();
        }

        /// <summary>
        /// 运算kit
        /// </summary>
        protected override int DoRunCogTool()
        {
            InnerAtomSetting_DistancePointPoint setting = Setting as InnerAtomSetting_DistancePointPoint;
            // Clears the error text of an earlier run before any check below can set a new one.
            setting.ErrorText = "";

            CogTool.InputImage = GetToolImage();
            if (CogTool.InputImage is null)
            {
                SetErrorInfo("0x0046000B");
                return (int)AtomStatus.Failed;
            }

            // Point1Id is checked first, so when both ids are missing only the Point1 error is
            // reported.
            if (!ManagerBlongTo.ContainsInnerAtomData(setting.Point1Id))
            {
                SetErrorInfo("0x00411270", Translate("Point1NotConfig"));
                return (int)AtomStatus.Failed;
            }
            if (!ManagerBlongTo.ContainsInnerAtomData(setting.Point2Id))
            {
                SetErrorInfo("0x00411271", Translate("Point2NotConfig"));
                return (int)AtomStatus.Failed;
            }

            // Both ids are known to exist at this point, and each value is cast straight to Point.
            var point1 = (Point)ManagerBlongTo.GetInnerRefAtomData(setting.Point1Id).DataItem.Value;
            var point2 = (Point)ManagerBlongTo.GetInnerRefAtomData(setting.Point2Id).DataItem.Value;

            // Point1 becomes the start and Point2 the end. The X and Y modes below read these
            // values back from the tool.
            CogTool.StartX = point1.X;
            CogTool.StartY = point1.Y;
            CogTool.EndX = point2.X;
            CogTool.EndY = point2.Y;

            CogTool.Run();

            if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                SetErrorInfo("0x00411272", Translate("RunFailed") + ": " + CogTool.RunStatus.Message);
                return (int)AtomStatus.Failed;
            }

            // Mode XY keeps the straight-line distance, while X or Y replaces it with an absolute
            // coordinate difference. For example, start (1, 2) and end (4, 6) give 5 for XY, 3 for
            // X and 4 for Y. None of the three is negative.
            var result = CogTool.Distance;
            if (setting.Mode == DistancePointPointMode.X)
            {
                result = Math.Abs(CogTool.StartX - CogTool.EndX);
            }
            else if (setting.Mode == DistancePointPointMode.Y)
            {
                result = Math.Abs(CogTool.StartY - CogTool.EndY);
            }
            
            CalculateResult(result);

            return (int)AtomStatus.Successful;
        }

        /// <summary>
        /// 创建设置对象
        /// </summary>
        protected override void CreateSetting()
        {
            // The setting builds the tool in its constructor, so CogTool is usable once this
            // returns.
            Setting = new InnerAtomSetting_DistancePointPoint(this);
        }
        /// <summary>
        /// 获取结果图形列表
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            List<GraphicInfo> list = new List<GraphicInfo>();

            // The graphics are built from a new last-run record of the tool. The tool argument is
            // ignored.
            var lastRunRecord = CogTool.CreateLastRunRecord();
            CogGraphicInteractiveCollection graphichs = new CogGraphicInteractiveCollection();
            GetLastRunRecordGraphics(lastRunRecord, ref graphichs);
            GraphicInfo graphicInfo = new GraphicInfo
            {
                InnerAtomID = Id,
                Output = "Value",
                IsInteractive = false,
                Graphics = graphichs,
                NeedNotify = true,
                Color = CogColorConstants.Yellow,
                SelectedColor = CogColorConstants.Yellow
            };
            list.Add(graphicInfo);

            return list;
        }

        /// <summary>
        /// Adds a cross marker in the root space "." for each input that resolves to a Point. An
        /// input that is missing or is not a Point adds nothing, so the list can hold an empty
        /// collection.
        /// </summary>
        public List<GraphicInfo> GetInputGraphic()
        {
            var setting = Setting as InnerAtomSetting_DistancePointPoint;

            List<GraphicInfo> list = new List<GraphicInfo>();
            var graphichs = new CogGraphicInteractiveCollection();

            var customObj = ManagerBlongTo.GetInnerRefAtomData(setting.Point1Id)?.DataItem?.Value;
            if (customObj is Point point)
            {
                var pointers = new CogPointMarker();
                pointers.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
                pointers.X = point.X;
                pointers.Y = point.Y;
                pointers.SelectedSpaceName = ".";

                graphichs.Add(pointers);
            }

            // The second lookup reuses customObj. A null result simply skips the second marker.
            customObj = ManagerBlongTo.GetInnerRefAtomData(setting.Point2Id)?.DataItem?.Value;
            if (customObj is Point point2)
            {
                var pointers = new CogPointMarker();
                pointers.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
                pointers.X = point2.X;
                pointers.Y = point2.Y;
                pointers.SelectedSpaceName = ".";

                graphichs.Add(pointers);
            }

            GraphicInfo graphicInfo = new GraphicInfo
            {
                InnerAtomID = Id,
                Output = "Value",
                IsInteractive = false,
                Graphics = graphichs,
                NeedNotify = true,
                Color = CogColorConstants.Yellow,
                SelectedColor = CogColorConstants.Yellow
            };
            list.Add(graphicInfo);
            return list;
        }

        /// <summary>
        /// Checks only that both ids are non-blank. Whether they resolve is checked at run time.
        /// </summary>
        public override bool GetSettingValidState()
        {
            var setting = Setting as InnerAtomSetting_DistancePointPoint;

            return !string.IsNullOrWhiteSpace(setting.Point1Id)
                && !string.IsNullOrWhiteSpace(setting.Point2Id);
        }

        #endregion
    }
}
