/*
 * Fits one straight line through edge points taken from up to four earlier line-finding results
 * and returns the outcome as a FitLineToolResults. Execute first checks a license feature, then
 * reads inputs A and B whenever they are non-null and reads C and D only as InputLineNum allows.
 * Each accepted point is appended to two parallel coordinate lists in the order A, B, C, D, and
 * the lists are fed to a new CogFitLineTool whose line becomes FitLine. Input problems come back
 * through Message with an early return, while unexpected errors are thrown.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using ELLEVEL;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class FitMutiLines : CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// Change-flag bit passed to OnChanged when InputLineNum changes; SfNextSf shifts it left
        /// once (2 &lt;&lt; 1 = 4) to give the next free bit for flags that a derived class adds.
        /// </summary>
        public const long SfInputLineNum = 2;
        protected const long SfNextSf = SfInputLineNum << 1;

        /// <summary>
        /// Sets how many inputs Execute looks at: 3 adds C, and 4 adds C and D. Any other value,
        /// including the default 2, reads only A and B.
        /// </summary>
        private int _InputLineNum;
        /// <summary>
        /// Feature identifier passed to the license service at the start of every Execute call.
        /// </summary>
        private int FeatureCode = 581;
        LicenseService LicenseManager = LicenseService.Instance;


        public FitMutiLines()
        {
            _InputLineNum = 2;

        }

        /// <summary>
        /// Copy constructor behind Clone; only InputLineNum is copied, and the license fields come
        /// from their field initializers.
        /// </summary>
        public FitMutiLines(FitMutiLines other)
        {
            _InputLineNum = other._InputLineNum;

        }

        private FitMutiLines(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public int InputLineNum
        {
            get
            {
                return (_InputLineNum);
            }
            set
            {
                // Assigning the current value is ignored, so no change event is raised when
                // nothing changed.
                if (value != _InputLineNum)
                {
                    _InputLineNum = value;
                    base.OnChanged(SfInputLineNum);
                }
            }
        }



        public object Clone()
        {
            return new FitMutiLines(this);
        }


        /// <summary>
        /// Every path that does not throw returns a result. Message is empty only on success, when
        /// FitLine is set; each early return leaves FitLine null but keeps the segments already
        /// stored for inputs read before the failing one. Inputs are typed as object and told apart
        /// by runtime type name, so only CogFindLineResults and PowerLine_Result are read, and any
        /// other non-null type ends the call with a message.
        /// </summary>
        public FitLineToolResults Execute(ICogImage InputImage, object LineResultsA, object LineResultsB, object LineResultsC, object LineResultsD)
        {
            FitLineToolResults fitLineResults = new FitLineToolResults();
            // Any value other than exactly 1 from GetFeatureData stops the call before the inputs
            // are looked at; only Message is set on the returned result.
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                string exmitstr = "授权失效";
                fitLineResults.Message = exmitstr;
                return fitLineResults;
            }
            try
            {
                // Only the case where all four inputs are null is rejected here. It does not
                // guarantee that points are collected: with InputLineNum 2 and only C or D
                // supplied, both lists stay empty and the fit runs with no points.
                if (LineResultsA == null && LineResultsB == null && LineResultsC == null && LineResultsD == null)
                {
                    fitLineResults.Message = "输入结果为空";
                    return fitLineResults;
                }
                // A new fit tool is made on each call, so no points or results carry over from one
                // call to the next.
                CogFitLineTool FittingLine0 = new CogFitLineTool();
                FittingLine0.InputImage = InputImage;
                // px and py grow together, so entry i of each forms one point; inputs are appended
                // in the order A, B, C, D.
                List<double> px = new List<double>();
                List<double> py = new List<double>();

                if (LineResultsA != null)
                {
                    Type TypeOfResults = LineResultsA.GetType();
                    // Matches on the simple type name only. A type with this name that is not the
                    // expected class passes this test, fails at the cast, and comes out of the
                    // outer catch as a FitLineToolException.
                    if (TypeOfResults.Name == "CogFindLineResults")
                    {
                        CogFindLineResults ResultOfCaliperA = (CogFindLineResults)LineResultsA;

                        // Only entries marked Used are read; the same zero check is
                        // repeated for every input.
                        if (ResultOfCaliperA.NumPointsUsed == 0)
                        {
                            fitLineResults.Message = "输入线A点数为0";
                            return fitLineResults;
                        }
                        // Walks every entry up to Count rather than NumPointsUsed, so skipped
                        // entries are filtered here; for example, Count 10 with 7 entries used
                        // adds 7 points. An exception while reading one entry is swallowed and
                        // only that entry is dropped.
                        for (int index = 0; index < ResultOfCaliperA.Count; index++)
                        {
                            try
                            {
                                if (!ResultOfCaliperA[index].Used)
                                    continue;
                                px.Add(ResultOfCaliperA[index].X);
                                py.Add(ResultOfCaliperA[index].Y);
                            }
                            catch
                            {
                            }
                        }
                        // The segment found for this input is stored in the result, although only
                        // its points feed the fit.
                        fitLineResults.CogLineSegmentA = ResultOfCaliperA.GetLineSegment();
                    }
                    else if (TypeOfResults.Name == "PowerLine_Result")
                    {
                        PowerLine_Result ResultOfPowerline = (PowerLine_Result)LineResultsA;
                        // PowerLine_Result points have no Used flag here, so every entry in
                        // LinePoints is added; only an empty list is refused.
                        if (ResultOfPowerline.LinePoints.Count == 0)
                        {
                            fitLineResults.Message = "输入线A点数为0";
                            return fitLineResults;
                        }
                        for (int index = 0; index < ResultOfPowerline.LinePoints.Count; index++)
                        {
                            px.Add(ResultOfPowerline.LinePoints[index].X);
                            py.Add(ResultOfPowerline.LinePoints[index].Y);
                        }
                        fitLineResults.CogLineSegmentA = ResultOfPowerline.Segment;
                    }
                    else
                    {
                        // Any other non-null type ends the call with a message for input A before
                        // B, C or D are read.
                        fitLineResults.Message = "输入线A类型吗可能会发生更改";
                        return fitLineResults;
                    }
                }

                // B is handled exactly like A, with its own messages and the CogLineSegmentB slot.
                if (LineResultsB != null)
                {
                    Type TypeOfResults = LineResultsB.GetType();
                    if (TypeOfResults.Name == "CogFindLineResults")
                    {
                        CogFindLineResults ResultOfCaliperB = (CogFindLineResults)LineResultsB;
                        if (ResultOfCaliperB.NumPointsUsed == 0)
                        {
                            fitLineResults.Message = "输入线B点数为0";
                            return fitLineResults;
                        }
                        for (int index = 0; index < ResultOfCaliperB.Count; index++)
                        {
                            try
                            {
                                if (!ResultOfCaliperB[index].Used)
                                    continue;
                                px.Add(ResultOfCaliperB[index].X);
                                py.Add(ResultOfCaliperB[index].Y);
                            }
                            catch
                            {

                            }

                        }
                        fitLineResults.CogLineSegmentB = ResultOfCaliperB.GetLineSegment();
                    }
                    else if (TypeOfResults.Name == "PowerLine_Result")
                    {
                        PowerLine_Result ResultOfPowerline = (PowerLine_Result)LineResultsB;
                        if (ResultOfPowerline.LinePoints.Count == 0)
                        {
                            fitLineResults.Message = "输入线B点数为0";
                            return fitLineResults;
                        }
                        for (int index = 0; index < ResultOfPowerline.LinePoints.Count; index++)
                        {
                            px.Add(ResultOfPowerline.LinePoints[index].X);
                            py.Add(ResultOfPowerline.LinePoints[index].Y);
                        }
                        fitLineResults.CogLineSegmentB = ResultOfPowerline.Segment;
                    }
                    else
                    {
                        fitLineResults.Message = "输入线B类型吗可能会发生更改";
                        return fitLineResults;
                    }
                }
                // C and D depend on the mode. Case 3 reads only C, case 4 reads C and then D, and
                // with any other value both are ignored even when non-null. For example,
                // InputLineNum 3 with D supplied fits the points of A, B and C only.
                switch (InputLineNum)
                {
                    case 3:
                        if (LineResultsC != null)
                        {
                            Type TypeOfResults = LineResultsC.GetType();
                            if (TypeOfResults.Name == "CogFindLineResults")
                            {
                                CogFindLineResults ResultOfCaliperC = (CogFindLineResults)LineResultsC;
                                if (ResultOfCaliperC.NumPointsUsed == 0)
                                {
                                    fitLineResults.Message = "输入线C点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfCaliperC.Count; index++)
                                {
                                    try
                                    {
                                        if (!ResultOfCaliperC[index].Used)
                                            continue;
                                        px.Add(ResultOfCaliperC[index].X);
                                        py.Add(ResultOfCaliperC[index].Y);
                                    }
                                    catch
                                    {

                                    }
                                }
                                fitLineResults.CogLineSegmentC = ResultOfCaliperC.GetLineSegment();
                            }
                            else if (TypeOfResults.Name == "PowerLine_Result")
                            {
                                PowerLine_Result ResultOfPowerline = (PowerLine_Result)LineResultsC;
                                if (ResultOfPowerline.LinePoints.Count == 0)
                                {
                                    fitLineResults.Message = "输入线C点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfPowerline.LinePoints.Count; index++)
                                {
                                    px.Add(ResultOfPowerline.LinePoints[index].X);
                                    py.Add(ResultOfPowerline.LinePoints[index].Y);
                                }
                                fitLineResults.CogLineSegmentC = ResultOfPowerline.Segment;
                            }
                            else
                            {
                                fitLineResults.Message = "输入线C类型吗可能会发生更改";
                                return fitLineResults;
                            }
                        }
                        break;
                    // The C handling repeats case 3, so a change to how C is read has to be made
                    // in both branches.
                    case 4:
                        if (LineResultsC != null)
                        {
                            Type TypeOfResults = LineResultsC.GetType();
                            if (TypeOfResults.Name == "CogFindLineResults")
                            {
                                CogFindLineResults ResultOfCaliperC = (CogFindLineResults)LineResultsC;
                                if (ResultOfCaliperC.NumPointsUsed == 0)
                                {
                                    fitLineResults.Message = "输入线C点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfCaliperC.Count; index++)
                                {
                                    try
                                    {
                                        if (!ResultOfCaliperC[index].Used)
                                            continue;
                                        px.Add(ResultOfCaliperC[index].X);
                                        py.Add(ResultOfCaliperC[index].Y);
                                    }
                                    catch
                                    {

                                    }
                                }
                                fitLineResults.CogLineSegmentC = ResultOfCaliperC.GetLineSegment();
                            }
                            else if (TypeOfResults.Name == "PowerLine_Result")
                            {
                                PowerLine_Result ResultOfPowerline = (PowerLine_Result)LineResultsC;
                                if (ResultOfPowerline.LinePoints.Count == 0)
                                {
                                    fitLineResults.Message = "输入线C点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfPowerline.LinePoints.Count; index++)
                                {
                                    px.Add(ResultOfPowerline.LinePoints[index].X);
                                    py.Add(ResultOfPowerline.LinePoints[index].Y);
                                }
                                fitLineResults.CogLineSegmentC = ResultOfPowerline.Segment;
                            }
                            else
                            {
                                fitLineResults.Message = "输入线C类型吗可能会发生更改";
                                return fitLineResults;
                            }
                        }

                        // D is read only in case 4, after C, so its points come last in the lists.
                        if (LineResultsD != null)
                        {
                            Type TypeOfResults = LineResultsD.GetType();
                            if (TypeOfResults.Name == "CogFindLineResults")
                            {
                                CogFindLineResults ResultOfCaliperD = (CogFindLineResults)LineResultsD;
                                if (ResultOfCaliperD.NumPointsUsed == 0)
                                {
                                    fitLineResults.Message = "输入线D点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfCaliperD.Count; index++)
                                {
                                    try
                                    {
                                        if (!ResultOfCaliperD[index].Used)
                                            continue;
                                        px.Add(ResultOfCaliperD[index].X);
                                        py.Add(ResultOfCaliperD[index].Y);
                                    }
                                    catch
                                    {

                                    }
                                }
                                fitLineResults.CogLineSegmentD = ResultOfCaliperD.GetLineSegment();
                            }
                            else if (TypeOfResults.Name == "PowerLine_Result")
                            {
                                PowerLine_Result ResultOfPowerline = (PowerLine_Result)LineResultsD;
                                if (ResultOfPowerline.LinePoints.Count == 0)
                                {
                                    fitLineResults.Message = "输入线D点数为0";
                                    return fitLineResults;
                                }
                                for (int index = 0; index < ResultOfPowerline.LinePoints.Count; index++)
                                {
                                    px.Add(ResultOfPowerline.LinePoints[index].X);
                                    py.Add(ResultOfPowerline.LinePoints[index].Y);
                                }
                                fitLineResults.CogLineSegmentD = ResultOfPowerline.Segment;
                            }
                            else
                            {
                                fitLineResults.Message = "输入线D类型吗可能会发生更改";
                                return fitLineResults;
                            }
                        }
                        break;
                }

                // Adds all collected points in one pass. For example, A with 5 used entries and B
                // with 6 gives 11 points to fit.
                for (int i = 0; i < px.Count; i++)
                {
                    FittingLine0.RunParams.AddPoint(px[i], py[i]);
                }
                FittingLine0.Run();
                // GetLine returns an unbounded line through the fitted points, not a segment
                // limited to the input extent.
                fitLineResults.FitLine = FittingLine0.Result.GetLine();
                // Tags the line with the image's selected coordinate space name so that it is tied
                // to the same space as the image.
                fitLineResults.FitLine.SelectedSpaceName = InputImage.SelectedSpaceName;

                // An empty Message marks success, so any non-empty Message means the call stopped
                // early.
                fitLineResults.Message = "";
                return fitLineResults;
            }
            catch (CogException ex)
            {
                // Exceptions from the vision library reach the caller without being wrapped.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed cast, becomes a FitLineToolException
                // carrying only the original message text; the original exception object and its
                // type are not passed on.
                throw new FitLineToolException(ex.Message);
            }
        }
    }
}
