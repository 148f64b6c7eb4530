/*
 * Runs the point-to-line distance step. DoRunCogTool checks the image and both input ids, then
 * feeds the referenced point and line into the setting's CogDistancePointLineTool and runs it. It
 * can then give the distance a sign from the side of the line the point lies on, and it passes the
 * value to CalculateResult. The tool lives on the setting that CreateSetting builds, so Setting
 * must exist before CogTool is read. GetResultGraphics draws the tool's last-run record, and
 * GetInputGraphic draws uneditable copies of the two inputs.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation;
using System;
using System.Collections.Generic;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 【标准】距离：点线节点类型
    /// </summary>
    internal class InnerAtom_DistancePointLine : InnerAtomGlueBase
    {
        #region Member

        public const string CreatorName = "DistancePointLine";

        #endregion

        #region Properties

        /// <summary>
        /// Reads the tool from the setting on each access. The direct cast requires Setting to be
        /// the point-to-line setting.
        /// </summary>
        public CogDistancePointLineTool CogTool => ((InnerAtomSetting_DistancePointLine)Setting).CogTool as CogDistancePointLineTool;

        #endregion

        #region Method

        public override IAtom Clone()
        {
            var newAtom = new InnerAtom_DistancePointLine();

            DoClone(newAtom);
            return newAtom;
        }

        /// <summary>
        /// 执行节点
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            // The base run goes first, but its return value is discarded, so only the tool run
            // decides the status.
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
            InnerAtomSetting_DistancePointLine setting = Setting as InnerAtomSetting_DistancePointLine;
            // Clears the message of an earlier run so that a successful run leaves no old error
            // text.
            setting.ErrorText = "";

            // Without an image the step fails before either input is looked up.
            CogTool.InputImage = GetToolImage();
            if (CogTool.InputImage is null)
            {
                SetErrorInfo("0x0046000B");
                return (int)AtomStatus.Failed;
            }

            // Each id must name data held by the owning manager. An empty or unknown id fails here
            // with its own code, before any value is cast.
            if (!ManagerBlongTo.ContainsInnerAtomData(setting.PointId))
            {
                SetErrorInfo("0x00411283", Translate("PointNotConfig"));
                return (int)AtomStatus.Failed;
            }
            if (!ManagerBlongTo.ContainsInnerAtomData(setting.LineId))
            {
                SetErrorInfo("0x00411284", Translate("LineNotConfig"));
                return (int)AtomStatus.Failed;
            }

            // The point value is cast straight to Point. The line value is kept as object so that
            // both line kinds can be matched below.
            var point = (Point)ManagerBlongTo.GetInnerRefAtomData(setting.PointId).DataItem.Value;
            var lineObj = ManagerBlongTo.GetInnerRefAtomData(setting.LineId).DataItem.Value;

            // A CogLine is used as given. A segment is turned into a line through it and keeps the
            // segment's space name, so the tool measures in the same coordinate space.
            if (lineObj is CogLine line)
            {
                CogTool.Line = line;
            }
            else if (lineObj is CogLineSegment lineSeg)
            {
                CogTool.Line = lineSeg.CreateLine();
                CogTool.Line.SelectedSpaceName = lineSeg.SelectedSpaceName;
            }

            // The tool measures from this X, Y to Line.
            CogTool.X = point.X;
            CogTool.Y = point.Y;

            CogTool.Run();

            // Any result other than Accept counts as a failure, and the tool's own message is
            // appended to the error text.
            if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                SetErrorInfo("0x00411282", Translate("RunFailed") + ": " + CogTool.RunStatus.Message);
                return (int)AtomStatus.Failed;
            }

            // Only the sign of this value can change below, never its size.
            var result = CogTool.Distance;
            // The signed mode makes the distance negative on one side of the line, the side that
            // SwapOrien flips.
            if (setting.EnableOrien)
            {
                // tmpSeg runs from the input point to the x, y returned by
                // CogMath.DistancePointLine, so its rotation gives the direction from the point
                // toward the line.
                var tmpSeg = new CogLineSegment();
                tmpSeg.StartX = point.X;
                tmpSeg.StartY = point.Y;
                double x, y;
                CogMath.DistancePointLine(point.X, point.Y, CogTool.Line, null, out x, out y);
                tmpSeg.EndX = x;
                tmpSeg.EndY = y;
                var lineRot = CogTool.Line.Rotation;
                // Adding pi reverses the line direction, so both cos and sin change sign. For
                // example, a cross product of 1 at rotation 0 becomes -1 at pi.
                if (setting.SwapOrien)
                {
                    lineRot += Math.PI;
                }
                var lineCosX = Math.Cos(lineRot);
                var lineSinX = Math.Sin(lineRot);
                var lineCosY = Math.Cos(tmpSeg.Rotation);
                var lineSinY = Math.Sin(tmpSeg.Rotation);
                // This is the cross product of two unit vectors, so the sign tells which side of the
                // line the point is on. For example, a line at rotation 0 with the foot direction
                // at pi/2 gives 1, so the distance stays positive. With the foot direction at -pi/2
                // the product is -1, so the distance is negated. When the point lies on the line,
                // tmpSeg has zero length and the sign depends on its rotation.
                if (lineCosX * lineSinY - lineSinX * lineCosY < 0)
                {
                    result *= -1;
                }
            }
            // Reached only after an accepted run, with the unsigned or signed distance.
            CalculateResult(result);

            return (int)AtomStatus.Successful;
        }

        /// <summary>
        /// 创建设置对象
        /// </summary>
        protected override void CreateSetting()
        {
            // The setting builds the tool in its constructor, so CogTool can be used once this
            // returns.
            Setting = new InnerAtomSetting_DistancePointLine(this);
        }

        /// <summary>
        /// 其他IDOF光标发生变化
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="outputName"></param>
        /// <returns></returns>
        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            // Graphic changes in other steps never affect this step.
            return GraphicStatus.DoNothing;
        }
        /// <summary>
        /// 获取结果图形列表
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            List<GraphicInfo> list = new List<GraphicInfo>();

            // The graphics come from a new last-run record, so they show the most recent run. The
            // tool argument is not used.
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
        /// Draws display copies of the input line and point in the root space ".", with every
        /// degree-of-freedom flag off so they cannot be dragged. An input that is missing or of
        /// another type is skipped, so the collection can be empty.
        /// </summary>
        public List<GraphicInfo> GetInputGraphic()
        {
            List<GraphicInfo> list = new List<GraphicInfo>();

            var graphichs = new CogGraphicInteractiveCollection();

            var setting = Setting as InnerAtomSetting_DistancePointLine;

            // When the lookup or its data item is null, customObj becomes null and no line is
            // drawn.
            var customObj = ManagerBlongTo.GetInnerRefAtomData(setting.LineId)?.DataItem?.Value;
            if (customObj is CogLine line)
            {
                // A new CogLine is filled from the input rather than adding the input itself, so
                // the display settings below leave the referenced object unchanged.
                var lineGp = new CogLine();
                lineGp.Adornment = line.Adornment;
                lineGp.X = line.X;
                lineGp.Y = line.Y;
                lineGp.Rotation = line.Rotation;
                lineGp.GraphicDOFEnable = CogLineDOFConstants.None;
                lineGp.GraphicDOFEnableBase = CogGraphicDOFConstants.None;
                lineGp.SelectedSpaceName = ".";

                graphichs.Add(lineGp);
            }
            else if (customObj is CogLineSegment lineSeg)
            {
                var lineSegGp = new CogLineSegment();
                lineSegGp.StartX = lineSeg.StartX;
                lineSegGp.StartY = lineSeg.StartY;
                lineSegGp.EndX = lineSeg.EndX;
                lineSegGp.EndY = lineSeg.EndY;
                lineSegGp.GraphicDOFEnable = CogLineSegmentDOFConstants.None;
                lineSegGp.GraphicDOFEnableBase = CogGraphicDOFConstants.None;
                lineSegGp.SelectedSpaceName = ".";

                graphichs.Add(lineSegGp);
            }

            // The same variable is reused for the point. It is drawn as a cross marker only when
            // the value is a Point.
            customObj = ManagerBlongTo.GetInnerRefAtomData(setting.PointId)?.DataItem?.Value;
            if (customObj is Point point)
            {
                var pointers = new CogPointMarker();
                pointers.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
                pointers.X = point.X;
                pointers.Y = point.Y;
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
        /// Valid only when both ids are non-blank. Whether the ids resolve is checked only at run
        /// time, in DoRunCogTool.
        /// </summary>
        public override bool GetSettingValidState()
        {
            var setting = Setting as InnerAtomSetting_DistancePointLine;

            return !string.IsNullOrWhiteSpace(setting.PointId)
                && !string.IsNullOrWhiteSpace(setting.LineId);
        }

        #endregion
    }
}
