/*
 * Computes the angle bisector of two lines taken from other atoms' outputs, using VisionPro
 * dimensioning tools. On a run, each reference resolves to a CogLine, with line segments converted
 * first. An exactly parallel pair fails with a null Line and an Angle of 90. Otherwise the
 * intersection tool gives the pivot point and the angle tool gives the opening angle, and the
 * bisector is published as the Line output, with its rotation in degrees as Angle. The setting
 * made in CreateSetting carries the two reference keys and the error text, which the run and the
 * graphics methods both read.
 */
using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtom_AngularBisector : InnerAtomBase
    {
        /// <summary>
        /// Both tools are kept as properties across runs; GetResultGraphics checks the angle tool's
        /// last RunStatus to decide whether there is anything to draw.
        /// </summary>
        public CogIntersectLineLineTool IntersetLineLineTool { get; } = new CogIntersectLineLineTool();

        public CogAngleLineLineTool AngleLineLineTool { get; } = new CogAngleLineLineTool();

        private InnerAtomSetting_AngularBisector _setting;

        /// <summary>
        /// Also serves as the XML element name for this atom's setting, so it must stay stable for
        /// saved data.
        /// </summary>
        public const string CreatorName = "AngularBisector";

        /// <summary>
        /// 輸出名稱之常數
        /// </summary>
        private const string OUTPUT_LINE = "Line";
        /// <summary>
        /// Angle is the bisector rotation in degrees, not the angle between the two input lines.
        /// </summary>
        private const string OUTPUT_ANGLE = "Angle";



        public override IAtom Clone()
        {
            // A fresh instance is built and handed to DoClone before it is returned.
            InnerAtom_AngularBisector atom = new InnerAtom_AngularBisector();
            DoClone(atom);
            return atom;
        }



        protected override int DoRunCogTool()
        {
            // Cleared first, so a message left from an earlier run does not carry into this one.
            _setting.ErrorText = "";
            int result = (int)AtomStatus.SUCCEEDED;
            try
            {
                // The returned bool is ignored; failure is detected below through a null line. Any
                // exception raised while resolving a reference lands in the catch block.
                GetSegmentData(_setting.Segment1, out CogLine SegmentLine1, out _);
                GetSegmentData(_setting.Segment2, out CogLine SegmentLine2, out _);

                if (SegmentLine1 == null)
                {
                    _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment1.IsNull");
                    result = (int)AtomStatus.FAILED;
                }

                // When both references fail, this second check overwrites ErrorText, so only the
                // Segment2 message remains.
                if (SegmentLine2 == null)
                {
                    _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment2.IsNull");
                    result = (int)AtomStatus.FAILED;
                }

                // The parallel test uses double.Epsilon, which amounts to exact equality, and also
                // catches opposite directions. With rotations 0.5 and (0.5 + π) % 2π ≈ 3.6416 the
                // second clause matches. Because C# % keeps the dividend's sign, a first rotation
                // of -0.5 gives ≈ 2.6416.
                if ((int)AtomStatus.SUCCEEDED == result)
                {
                    //檢查兩條直線是否近似平行, 判斷角度就好, 有正有負
                    if (Math.Abs(SegmentLine1.Rotation - SegmentLine2.Rotation) < double.Epsilon ||
                        Math.Abs(((SegmentLine1.Rotation + Math.PI) % (2 * Math.PI)) - SegmentLine2.Rotation) < double.Epsilon)
                    {
                        // The parallel case returns FAILED with an empty ErrorText, since no
                        // message is set on this path.
                        ChangeOutputValueByName(OUTPUT_LINE, null);
                        ChangeOutputValueByName(OUTPUT_ANGLE, 90.0);

                        result = (int)AtomStatus.FAILED;
                    }
                    else
                    {
                        // The intersection is computed first, because its X and Y become the point
                        // the bisector passes through.
                        IntersetLineLineTool.InputImage = GetToolImage();
                        IntersetLineLineTool.LineA = SegmentLine1;
                        IntersetLineLineTool.LineB = SegmentLine2;
                        IntersetLineLineTool.Run();
                        if (IntersetLineLineTool.RunStatus.Result == CogToolResultConstants.Accept)
                        {
                            var x = IntersetLineLineTool.X;
                            var y = IntersetLineLineTool.Y;

                            AngleLineLineTool.InputImage = GetToolImage();
                            AngleLineLineTool.LineA = SegmentLine1;
                            AngleLineLineTool.LineB = SegmentLine2;
                            AngleLineLineTool.Run();

                            if (AngleLineLineTool.RunStatus.Result == CogToolResultConstants.Accept)
                            {
                                var angle = AngleLineLineTool.Angle / 2 + SegmentLine1.Rotation;
                                FillOutputData(angle, x, y);
                            }
                            else
                            {
                                _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                                result = (int)AtomStatus.FAILED;
                            }
                        }
                        else
                        {
                            _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                            result = (int)AtomStatus.FAILED;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown as is, with no translation, unlike the messages
                // above.
                _setting.ErrorText = ex.Message;
                result = (int)AtomStatus.FAILED;
            }


            // ErrorText is cleared here only on success, so a failure message set above is left on
            // the setting after the run returns.
            if ((int)AtomStatus.SUCCEEDED == result)
                _setting.ErrorText = "";
            return result;
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // The int status from RunCogTool is cast back to AtomStatus, so DoRunCogTool's return
            // values must stay valid AtomStatus members.
            return (AtomStatus)RunCogTool();
        }


        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            // Selection changes in other atoms' graphics never affect this atom's display.
            return GraphicStatus.DoNothing;
        }
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            // No graphics are produced unless the angle tool's last run was accepted.
            if (AngleLineLineTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                return null;
            }
            List<GraphicInfo> graphicInfoList = new List<GraphicInfo>();
            CogGraphicInteractiveCollection graphicInfoCollection;

            graphicInfoCollection = GetSegment();

            // The Line output is null after a parallel run, so only the input lines are drawn in
            // that case.
            object Line = OutputItems.GetValueByName(OUTPUT_LINE);
            if (Line != null)
            {
                CogLine CogLineResult = Line as CogLine;
                // Setting the selected space to "." puts the result line in the root coordinate
                // space of the displayed image.
                CogLineResult.SelectedSpaceName = ".";
                graphicInfoCollection.Add(CogLineResult);
            }

            GraphicInfo graphicInfo = new GraphicInfo();
            {
                graphicInfo.InnerAtomID = Id;
                graphicInfo.Output = OUTPUT_LINE;
                graphicInfo.IsInteractive = false;
                graphicInfo.Graphics = graphicInfoCollection;
                graphicInfo.NeedNotify = true;
                graphicInfo.Color = graphicInfo.SelectedColor = CogColorConstants.Green;
            }
            graphicInfoList.Add(graphicInfo);

            return graphicInfoList;
        }

        /// <summary>
        /// Collects the two referenced inputs for display, drawing each one only if its value is a
        /// CogLine or a CogLineSegment. Every drawn input gets a width of 3 screen pixels.
        /// </summary>
        public CogGraphicInteractiveCollection GetSegment()
        {
            CogGraphicInteractiveCollection graphicInfoCollection = new CogGraphicInteractiveCollection();

            if (_setting.Segment1 != null)
            {
                var Value1 = ManagerBlongTo.GetInnerRefAtomData(_setting.Segment1)?.DataItem?.Value;
                if (Value1 != null)
                {
                    // 辨別要輸出的型態
                    CogLine lineResult = Value1 as CogLine;
                    if (lineResult != null)
                    {
                        lineResult.LineWidthInScreenPixels = 3;
                        graphicInfoCollection.Add(lineResult);
                    }
                    else
                    {
                        CogLineSegment lineSegmentResult = Value1 as CogLineSegment;
                        if (lineSegmentResult != null)
                        {
                            // Only a line segment from the first reference is recoloured orange; a
                            // segment from the second reference keeps its own colour.
                            lineSegmentResult.Color = CogColorConstants.Orange;
                            lineSegmentResult.LineWidthInScreenPixels = 3;
                            graphicInfoCollection.Add(lineSegmentResult);
                        }
                    }
                }
            }

            if (_setting.Segment2 != null)
            {
                var Value2 = ManagerBlongTo.GetInnerRefAtomData(_setting.Segment2)?.DataItem?.Value;
                if (Value2 != null)
                {
                    // 辨別要輸出的型態
                    CogLine lineResult = Value2 as CogLine;
                    if (lineResult != null)
                    {
                        lineResult.LineWidthInScreenPixels = 3;
                        graphicInfoCollection.Add(lineResult);
                    }
                    else
                    {
                        CogLineSegment lineSegmentResult = Value2 as CogLineSegment;
                        if (lineSegmentResult != null)
                        {
                            lineSegmentResult.LineWidthInScreenPixels = 3;
                            graphicInfoCollection.Add(lineSegmentResult);
                        }
                    }
                }
            }

            return graphicInfoCollection;
        }

        /// <summary>
        /// Draws only the inputs, without the result line, and needs no prior run.
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            List<GraphicInfo> graphicInfoList = new List<GraphicInfo>();
            CogGraphicInteractiveCollection graphicInfoCollection;

            graphicInfoCollection = GetSegment();

            GraphicInfo graphicInfo = new GraphicInfo();
            {
                graphicInfo.InnerAtomID = Id;
                graphicInfo.Output = OUTPUT_LINE;
                graphicInfo.IsInteractive = false;
                graphicInfo.Graphics = graphicInfoCollection;
                graphicInfo.NeedNotify = true;
                graphicInfo.Color = graphicInfo.SelectedColor = CogColorConstants.Cyan;
                // Magenta flags that both references are the same string, since that gives no
                // angle to bisect.
                if (!_setting.SegmentChecheck)
                {
                    graphicInfo.Color = graphicInfo.SelectedColor = CogColorConstants.Magenta;
                }
            }
            graphicInfoList.Add(graphicInfo);

            return graphicInfoList;
        }
        #region Protected Methods

        /// <summary>
        /// 取得HighLight的輸出名稱
        /// </summary>
        /// <param name="selectedOutputName">實際選取到的輸出名稱</param>
        /// <returns>要HighLight的輸出名稱</returns>
        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            string highLightOutputName;
            switch (selectedOutputName)
            {
                // Angle has no graphic of its own, so selecting it highlights the Line output.
                case OUTPUT_ANGLE:
                    highLightOutputName = OUTPUT_LINE;
                    break;
                default:
                    highLightOutputName = base.GetHighLightOutputName(selectedOutputName);
                    break;
            }

            return highLightOutputName;
        }

        #endregion

        #region Method
        /// <summary>
        /// 取得線段資料
        /// </summary>
        /// <param name="segmentDataID">線段ID</param>
        /// <param name="line">線段</param>
        /// <param name="errMsg">錯誤訊息</param>
        /// <returns>取得線段成功傳true else false</returns>
        private bool GetSegmentData(string segmentDataID, out CogLine line, out string errMsg)
        {
            bool bRet = true;
            // Value is read through two member accesses with no null checks, unlike GetSegment,
            // which uses ?. for the same lookup.
            object refData = ManagerBlongTo.GetInnerRefAtomData(segmentDataID).DataItem.Value;

            line = null;
            errMsg = string.Empty;

            if (refData == null)
            {
                bRet = false;
            }
            else if (refData is CogLineSegment)
            {
                CogLineSegment CogLinesegmentTemp = refData as CogLineSegment;
                // A segment becomes an infinite line through its start point in the start-to-end
                // direction. A segment from (0,0) to (10,10) gives Rotation = atan2(10,10) = π/4.
                line = new CogLine();
                {
                    // linesegment有轉換
                    line.X = CogLinesegmentTemp.StartX;
                    line.Y = CogLinesegmentTemp.StartY;
                    double a = CogLinesegmentTemp.EndX - CogLinesegmentTemp.StartX;
                    double b = CogLinesegmentTemp.EndY - CogLinesegmentTemp.StartY;
                    line.Rotation = Math.Atan2(b, a);
                }
            }
            else if (refData is CogLine)
            {
                // A CogLine is returned as the same reference, not copied.
                line = refData as CogLine;
            }
            else
            {
                // Any other type returns false with line left null; errMsg stays empty on every
                // path.
                bRet = false;
            }
            return bRet;
        }

        private void FillOutputData(double rotation, double x, double y)
        {
            CogLine line = new CogLine();
            {
                line.Rotation = rotation;
                line.X = x;
                line.Y = y;
            }
            ChangeOutputValueByName(OUTPUT_LINE, line);
            // Radians are converted to degrees, so a rotation of π/4 becomes 45.
            ChangeOutputValueByName(OUTPUT_ANGLE, rotation * 180.0 / Math.PI);
        }
        #endregion

        #region Override Method

        protected override void CreateSetting()
        {
            // The typed field and the base Setting are the same instance, so edits through either
            // are seen by both.
            _setting = new InnerAtomSetting_AngularBisector(this);
            Setting = _setting;
        }

        /// <summary>
        /// 設置輸出列表中的項目
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // The Line output is typed as CogLine and Angle as double, matching what
            // FillOutputData and the parallel branch store in them.
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine));
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double));
        }
        #endregion

        public override bool GetSettingValidState()
        {
            // Only null fails this check; empty reference strings, such as those read from a
            // setting saved without segments, pass it.
            return (_setting.Segment1 != null && _setting.Segment2 != null);
        }
    }
}
