/*
 * Fits a line through points taken from other atoms' point-list outputs using a VisionPro fit-line
 * tool, and publishes the fitted line and its angle in degrees as outputs. The setting's
 * SegmentPoints hold reference IDs. Each run clears the tool's points, resolves every ID through
 * the owning manager, adds each point, and then runs the tool on the atom's image. GetSegment
 * turns the same referenced points into circle markers; GetResultGraphics draws them green
 * together with the fitted line, and GetSegemtnsGraphics draws them yellow on their own. The
 * setting is valid only with at least one reference, and only when every reference is among the
 * point-list data available before this atom in its step.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using Cognex.VisionPro.Caliper;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    internal class InnerAtom_FitLineWithSegments : InnerAtomBase
    {
        public const string CreatorName = "FitLineWithSegments";
        private const string OUTPUT_LINE = "Line";
        private const string OUTPUT_ANGLE = "Angle";

        /// <summary>
        /// A single tool instance lives as long as the atom, so points from a previous run stay in
        /// its RunParams until DoRunCogTool removes them.
        /// </summary>
        public CogFitLineTool CogTool { get; } = new CogFitLineTool();

        /// <summary>
        /// This is a typed view of the base setting; it would be null if the base held another
        /// setting type, and CreateSetting always creates this type.
        /// </summary>
        public InnerAtomSetting_FitLineWithSegments Setting
        {
            get
            {
                return base.Setting as InnerAtomSetting_FitLineWithSegments;
            }
        }
        /// <summary>
        /// Builds a fresh atom and lets the base copy the shared state into it; CogTool here comes
        /// from the new atom's own initializer.
        /// </summary>
        public override DALMELIO.Models.Base.Specific.Procedure.IAtom Clone()
        {
            var newAtom = new InnerAtom_FitLineWithSegments();
            base.DoClone(newAtom);
            return newAtom;
        }

        /// <summary>
        /// Runs the base step, then casts the integer code from RunCogTool to AtomStatus, which
        /// works because DoRunCogTool returns AtomStatus values cast to int.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            return (AtomStatus)this.RunCogTool();
        }

        protected override int DoRunCogTool()
        {
            this.Setting.ErrorText = "";

            // Both outputs are cleared first, so a failed run leaves no stale line or angle from
            // an earlier success.
            this.ChangeOutputValueByName(OUTPUT_LINE,null);
            this.ChangeOutputValueByName(OUTPUT_ANGLE,null);


            // Result codes here are the engine's Successful for a good run and Failed for any
            // failure; DoRun casts them straight to AtomStatus.
            var result = (int)AtomStatus.Successful;
            try
            {
                var tool = CogTool;
                //清空之前的线段点
                int n = tool.RunParams.NumPoints;
                for (int i = 0; i < n; i++)
                {
                    tool.RunParams.DeletePoint(0);
                }

                // Points are added in SegmentPoints order and then in each list's own order. A
                // reference whose data is missing or is not a point list stops the run at once,
                // before the image check, and the tool keeps only the points added so far until
                // the next run clears them.
                foreach (var item in Setting.SegmentPoints)
                {
                    var ptdata = this.ManagerBlongTo.GetInnerRefAtomData(item)?.DataItem?.Value;
                    if (ptdata is IList<Point> objPoints)
                    {
                        foreach (var pt in objPoints)
                        {
                            tool.RunParams.AddPoint(pt.X, pt.Y);
                        }
                    }
                    else
                    {
                        Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.SegmentPoints.IsNull");
                        return (int)AtomStatus.Failed;
                    }
                }

                // The image is fetched once for this check and again for the tool input.
                if (GetToolImage() == null)
                {

                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Image.IsNull");
                    result = (int)AtomStatus.Failed;
                }
                else
                {
                    tool.InputImage = GetToolImage();
                    tool.Run();
                    // Only an Accept status is read; any other status becomes a Failed code with
                    // the generic tool error text.
                    if (tool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        var res = tool.Result as CogFitLineResult;
                        if (res.GetLine() != null)
                        {
                            var line = res.GetLine();
                            line.LineStyle = CogGraphicLineStyleConstants.Dash;
                            this.ChangeOutputValueByName(OUTPUT_LINE, line);

                            // Rotation is in radians and is converted to degrees; for example, a
                            // rotation of π/4 gives 45.
                            this.ChangeOutputValueByName(OUTPUT_ANGLE, line.Rotation * 180 / Math.PI);
                        }
                        else
                        {
                            Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Line.IsNull");
                            result = (int)AtomStatus.Failed;
                        }
                    }
                    else
                    {
                        Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                        result = (int)AtomStatus.Failed;
                    }
                }
            }
            catch (Exception ex)
            {
                Setting.ErrorText = ex.ToString();
                result = (int)AtomStatus.Failed;
            }

            return result;
        }
        /// <summary>
        /// 是否需要显示结果图形，当"outputName"所依赖的上级工具"selectedOutputName"输出结果改变了
        /// </summary>
        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            // Returning DoNothing means a change in an upstream atom's selected graphic never
            // triggers a redraw here.
            return GraphicStatus.DoNothing;
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            var graphicInfos = new List<GraphicInfo>();
            // Markers for all referenced input points are collected first. When a fitted line is
            // present, it is appended to the same collection, so both share one GraphicInfo.
            var segments = GetSegment();

            var lineobj = OutputItems.GetValueByName(OUTPUT_LINE);

            // With no line output, as after a failed or not-yet-run fit, this returns null instead
            // of a list, so this path shows no input markers either.
            if (lineobj == null)
            {
                return null;
            }

            if (lineobj is CogLine resultLine)
            {

                // The line is drawn in the image's own space and cannot be dragged or reshaped,
                // because all its degrees of freedom are disabled.
                resultLine.SelectedSpaceName = ".";
                resultLine.Interactive = true;
                resultLine.Adornment = CogLineAdornmentConstants.ScribbleWidth2;

                resultLine.GraphicDOFEnable = CogLineDOFConstants.None;
                segments.Add(resultLine);
            }

            // 添加输出线（结果直线）图形
            var iL = new GraphicInfo();
            iL.InnerAtomID = this.Id;
            iL.Output = OUTPUT_LINE;
            iL.IsInteractive = false;
            iL.Graphics = segments;
            iL.NeedNotify = true;
            // Green marks this result set; GetSegemtnsGraphics uses yellow for the inputs alone.
            iL.Color = iL.SelectedColor = CogColorConstants.Green;
            graphicInfos.Add(iL);


            return graphicInfos;
        }
        /// <summary>
        /// 获取拟合直线的输入线段
        /// </summary>
        public CogGraphicInteractiveCollection GetSegment()
        {
            var seginputs = new CogGraphicInteractiveCollection();

            // Null IDs and references that resolve to no data are skipped silently, whereas
            // DoRunCogTool fails on them, so the display can show a partial set of inputs.
            foreach (var item in Setting.SegmentPoints)
            {
                if (item == null)
                    continue;

                var ptdata = this.ManagerBlongTo.GetInnerRefAtomData(item)?.DataItem?.Value;
                if (ptdata == null)
                    continue;

                if (ptdata is IList<Point> objPoints)
                {
                    AddPointsGrapic(seginputs, objPoints);
                }
            }
            return seginputs;
        }
        /// <summary>
        /// Adds one non-draggable marker per point, open circles by default, in the image's own
        /// space.
        /// </summary>
        public void AddPointsGrapic(CogGraphicInteractiveCollection graphic, IList<Point> points, CogPointMarkerGraphicTypeConstants Constants = CogPointMarkerGraphicTypeConstants.OpenCircle)
        {
            foreach (var point in points)
            {
                CogPointMarker cogPoint = new CogPointMarker();
                cogPoint.X = point.X;
                cogPoint.Y = point.Y;
                cogPoint.SelectedSpaceName = ".";
                cogPoint.Interactive = true;
                cogPoint.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
                cogPoint.GraphicType = Constants;
                graphic.Add(cogPoint);
            }
        }

        /// <summary>
        /// 返回所有输入线段的图形数据，用于一直显示在图像Graphicviewer上
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            var graphicInfos = new List<GraphicInfo>();
            // Unlike GetResultGraphics, this always returns one entry, even when no points
            // resolve, and it does not depend on a fit having run.
            var seglines = GetSegment();


            // 添加输入线段图形
            var iS = new GraphicInfo();
            iS.InnerAtomID = this.Id;
            // Tagging the entry with the line output name ties the inputs to the same output as
            // the result graphics.
            iS.Output = OUTPUT_LINE;
            iS.IsInteractive = false;
            iS.Graphics = seglines;
            iS.NeedNotify = true;
            iS.Color = iS.SelectedColor = CogColorConstants.Yellow;
            graphicInfos.Add(iS);

            return graphicInfos;
        }
        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            // Selecting the angle output highlights the line, because the angle has no graphic of
            // its own.
            if (selectedOutputName == OUTPUT_ANGLE)
            {
                return OUTPUT_LINE;
            }
            return base.GetHighLightOutputName(selectedOutputName);
        }

        private Boolean GetSegmentData(string segmentDataID, out CogLine line, out string errMsg)
        {
            var suc = true;
            var objData = this.ManagerBlongTo.GetInnerRefAtomData(segmentDataID).DataItem.Value;
            line = null;
            errMsg = string.Empty;
            if (objData == null)
                suc = false;
            else if (objData is CogLineSegment)
            {
                var point = objData as CogLineSegment;
                
                line = new CogLine();
                line.X = point.StartX;
                line.Y = point.StartY;
                var dx = Math.Abs(point.StartX - point.EndX);
                var dy = Math.Abs(point.StartY - point.EndY);
                line.Rotation = Math.Atan(dy / dx);
            }
            else if (objData is CogLine) 
            {
                line = objData as CogLine;
            }
            else
                suc = false;

            return suc;
        }
        protected override void CreateSetting()
        {
            // The base calls this to create the setting, and the typed Setting property relies on
            // the instance being this type.
            base.Setting = new InnerAtomSetting_FitLineWithSegments(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Registers the two outputs with their types; DoRunCogTool fills them by these same
            // names.
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine), null, false);
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double), null, false);
        }
        public override bool GetSettingValidState()
        {
            var refColl = this.GetAvalibRefrenceCollection();
            var refIDs = this.GetAvalibRefrenceCollection().Select(x => x.ID).ToList();
            // An empty reference list is invalid, because the fit would have no points.
            if (Setting.SegmentPoints.Count == 0)
            {
                return false;
            }

            // Each ID must be non-null and must appear among the references available before this
            // atom; a single missing or out-of-range reference makes the whole setting invalid.
            foreach (var pt in Setting.SegmentPoints)
            {
                if (pt == null)
                {
                    return false;
                }

                //排除工具内部本身产生的干扰
                if (!refIDs.Contains(pt))
                {
                    return false;
                }
            }
            return true;
        }

        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            var list = new List<InnerRefAtomData>();

            // Asks the manager for IList<Point> data items produced before this atom's global
            // index in the step, then sorts them by name.
            var ptrefs = ManagerBlongTo.UpdateAvaliableDataItems(this.StepBlongTo.GetGlobalIndex(this), typeof(IList<Point>));
            list.AddRange(ptrefs);

            return list.OrderBy(x => x.Name).ToList();
        }

    }
}
