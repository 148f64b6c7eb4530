/*
 * Finds the intersection point of two lines taken from other atoms' outputs and publishes it as
 * the Intersection output, a System.Windows.Point. Setting names the two referenced data items,
 * and GetSegmentData resolves each one through ManagerBlongTo, turning a CogLineSegment into a
 * CogLine through its start point. DoRunCogTool rejects missing or parallel inputs; otherwise it
 * runs CogIntersectLineLineTool on the tool image. GetResultGraphics and GetSegemtnsGraphics draw
 * the referenced lines, adding an aiming marker at the intersection after an accepted run.
 * GetAvalibRefrenceCollection and GetSettingValidState decide which data items can be chosen.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms.Base
{
    internal class InnerAtom_IntersectLineLine : InnerAtomBase
    {
        public const string CreatorName = "IntersectLineLine";

        private const string OUTPUT_INTERSECTION = "Intersection";


        #region Cognex Properties
        public CogIntersectLineLineTool CogTool { get; } = new CogIntersectLineLineTool();

        #endregion
        /// <summary>
        /// Casts the setting made by CreateSetting; the result is null if base.Setting holds
        /// another type.
        /// </summary>
        public InnerAtomSetting_IntersectLineLine Setting => base.Setting as InnerAtomSetting_IntersectLineLine;
        public override DALMELIO.Models.Base.Specific.Procedure.IAtom Clone()
        {
            var atom = new InnerAtom_IntersectLineLine();
            DoClone(atom);
            return atom;
        }
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // The int code from RunCogTool is cast straight to AtomStatus.
            return (AtomStatus)RunCogTool();
        }
        /// <summary>
        /// Returns 3 on the success path and 4 on every failure, with Setting.ErrorText holding the
        /// reason; ErrorText is cleared first so an earlier message does not linger.
        /// </summary>
        protected override int DoRunCogTool()
        {
            Setting.ErrorText = "";
            int iError = 3;
            try
            {
                // A null reference, an unresolved or null value, or an output that is neither
                // CogLine nor CogLineSegment all fail here.
                if (!GetSegmentData(Setting.Segment1, out CogLine line1, out string errMsg))
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment1.IsNull");
                    iError = 4;
                    return iError;
                }
                if (!GetSegmentData(Setting.Segment2, out CogLine line2, out errMsg))
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment2.IsNull");
                    iError = 4;
                    return iError;
                }

                if (iError == 3)
                {
                    // The lines count as parallel when the rotations match, or when line1's
                    // rotation plus π, taken modulo 2π, matches line2's. For example, 0 and π are
                    // parallel: (0 + π) % 2π = π, so the difference is 0. With a tolerance of
                    // double.Epsilon, only an exact match counts.
                    if (Math.Abs(line1.Rotation - line2.Rotation) < double.Epsilon ||
                        Math.Abs(((line1.Rotation + Math.PI) % (2 * Math.PI)) - line2.Rotation) < double.Epsilon)
                    {
                        //params are line's rotation，not segment's rotation
                        ChangeOutputValueByName(OUTPUT_INTERSECTION, null);
                        Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Line.IsParallel");
                        iError = 4;
                    }
                    else
                    {
                        // The tool runs on the image from GetToolImage, and on acceptance its X
                        // and Y become the Intersection point.
                        CogTool.InputImage = GetToolImage();
                        CogTool.LineA = line1;
                        CogTool.LineB = line2;
                        CogTool.Run();
                        if (CogTool.RunStatus.Result == CogToolResultConstants.Accept)
                        {
                            double resualtX = CogTool.X;
                            double resualtY = CogTool.Y;
                            ChangeOutputValueByName(OUTPUT_INTERSECTION, new System.Windows.Point(resualtX, resualtY));
                        }
                        else
                        {
                            Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                            iError = 4;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Setting.ErrorText = ex.ToString();
                iError = 4;
            }


            return iError;
        }

        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            return GraphicStatus.DoNothing;
        }

        /// <summary>
        /// Returns null unless the tool's last run was accepted. Otherwise it returns one green
        /// GraphicInfo holding the referenced lines, plus an aiming marker when the Intersection
        /// output holds a value.
        /// </summary>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                return null;
            }
            List<GraphicInfo> graphicInfoList = new List<GraphicInfo>();

            CogGraphicInteractiveCollection graphics = GetSegment();
            object intersection = OutputItems.GetValueByName(OUTPUT_INTERSECTION);
            if (intersection != null)
            {
                // DoRunCogTool stores this output as a System.Windows.Point, so the unboxing cast
                // matches.
                System.Windows.Point point = (System.Windows.Point)intersection;
                CogPointMarker pointRes = new CogPointMarker
                {
                    GraphicType = CogPointMarkerGraphicTypeConstants.Aiming,
                    X = point.X,
                    Y = point.Y,
                    SelectedSpaceName = "."

                };
                graphics.Add(pointRes);

            }

            GraphicInfo graphicInfo = new GraphicInfo
            {
                InnerAtomID = Id,
                Output = OUTPUT_INTERSECTION,
                IsInteractive = false,
                Graphics = graphics,
                NeedNotify = true,
                Color = CogColorConstants.Green,
                SelectedColor = CogColorConstants.Green
            };
            graphicInfoList.Add(graphicInfo);
            return graphicInfoList;
        }

        /// <summary>
        /// Collects the graphics for both referenced values, accepting CogLine or CogLineSegment
        /// and drawing each 3 screen pixels wide; a reference that is null, unresolved or of
        /// another type adds nothing.
        /// </summary>
        public CogGraphicInteractiveCollection GetSegment()
        {
            CogGraphicInteractiveCollection graphics = new CogGraphicInteractiveCollection();
            if (Setting.Segment1 != null)
            {
                object s1Output = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment1)?.DataItem?.Value;
                if (s1Output != null)
                {
                    if (s1Output is CogLine line1)
                    {
                        line1.LineWidthInScreenPixels = 3;
                        graphics.Add(line1);
                    }
                    else if (s1Output is CogLineSegment segment1)
                    {
                        segment1.Color = CogColorConstants.Orange;
                        segment1.LineWidthInScreenPixels = 3;
                        graphics.Add(segment1);
                    }
                }
            }
            if (Setting.Segment2 != null)
            {
                object s2Output = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment2)?.DataItem?.Value;
                if (s2Output != null)
                {
                    if (s2Output is CogLine line2)
                    {
                        line2.LineWidthInScreenPixels = 3;
                        graphics.Add(line2);
                    }
                    else if (s2Output is CogLineSegment segment2)
                    {
                        segment2.LineWidthInScreenPixels = 3;
                        graphics.Add(segment2);
                    }
                }
            }
            return graphics;
        }

        /// <summary>
        /// Graphics for the chosen references alone, without the run result: cyan normally, magenta
        /// when both references are the same.
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            List<GraphicInfo> graphicInfoList = new List<GraphicInfo>();
            CogGraphicInteractiveCollection graphics = GetSegment();
            GraphicInfo graphicInfo = new GraphicInfo
            {
                InnerAtomID = Id,
                Output = OUTPUT_INTERSECTION,
                IsInteractive = false,
                Graphics = graphics,
                NeedNotify = true,
                Color = CogColorConstants.Cyan,
                SelectedColor = CogColorConstants.Cyan
            };
            if (!Setting.SegmentChecheck)
            {
                graphicInfo.Color = graphicInfo.SelectedColor = CogColorConstants.Magenta;
            }
            graphicInfoList.Add(graphicInfo);
            return graphicInfoList;
        }

        /// <summary>
        /// Selecting the Intersection output highlights that output; any other name goes to the
        /// base rule.
        /// </summary>
        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            if (selectedOutputName == OUTPUT_INTERSECTION)
            {
                return OUTPUT_INTERSECTION;
            }
            return base.GetHighLightOutputName(selectedOutputName);
        }

        /// <summary>
        /// Resolves a data-item ID to a CogLine; it returns false with line null for a null ID, an
        /// unresolved or null value, or any type other than CogLine or CogLineSegment.
        /// </summary>
        private bool GetSegmentData(string segmentDataID, out CogLine line, out string errMsg)
        {
            line = null;
            errMsg = string.Empty;
            if (segmentDataID == null)
            {
                return false;
            }
            bool isSuccess = true;
            object segOutput = ManagerBlongTo.GetInnerRefAtomData(segmentDataID)?.DataItem?.Value;
            if (segOutput == null)
            {
                isSuccess = false;
            }
            else if (segOutput is CogLineSegment)
            {
                CogLineSegment lineSeg = segOutput as CogLineSegment;
                // The line passes through the segment's start point with the segment's slope. For
                // example, start (0,0) and end (10,10) give w = 10, h = 10 and Atan(1) = π/4. When
                // w = 0, h/w is ±∞ and Atan returns ±π/2, a vertical line.
                line = new CogLine()
                {
                    X = lineSeg.StartX,
                    Y = lineSeg.StartY
                };
                //params are line's rotation，not segment's rotation
                double w = lineSeg.EndX - lineSeg.StartX;
                double h = lineSeg.EndY - lineSeg.StartY;
                line.Rotation = Math.Atan(h / w);
            }
            else if (segOutput is CogLine)
            {
                // A CogLine value is passed on directly.
                line = segOutput as CogLine;
            }
            else
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_IntersectLineLine(this);
        }


        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Intersection is declared as a System.Windows.Point output after the base outputs.
            AddOutputItem(OUTPUT_INTERSECTION, true, typeof(System.Windows.Point));
        }

        /// <summary>
        /// Valid only when both references are set, they differ, and both still appear among the
        /// currently available data items.
        /// </summary>
        public override bool GetSettingValidState()
        {
            GetAvalibRefrenceCollection();
            List<string> dataId = GetAvalibRefrenceCollection().Select(x => x.ID).ToList();
            if (Setting.Segment1 == null || Setting.Segment2 == null || !Setting.SegmentChecheck) { return false; }
            if (!dataId.Contains(Setting.Segment1))
            {
                return false;
            }
            if (!dataId.Contains(Setting.Segment2))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Gathers the available CogLine and CogLineSegment items for this atom's global index in
        /// its step and sorts them by Name, with lines and segments mixed together.
        /// </summary>
        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            List<InnerRefAtomData> innerRefAtomDataList = new List<InnerRefAtomData>();
            IEnumerable<InnerRefAtomData> work_list_Line1 = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLine));
            IEnumerable<InnerRefAtomData> work_list_Line2 = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLineSegment));
            innerRefAtomDataList.AddRange(work_list_Line1);
            innerRefAtomDataList.AddRange(work_list_Line2);
            return innerRefAtomDataList.OrderBy(x => x.Name).ToList();
        }
    }
}
