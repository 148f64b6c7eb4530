/*
 * Takes the used points of a line find and works out which lies nearest to, and which farthest
 * from, a line parallel to the expected segment and offset to one side of it. Execute is the only
 * operation. It returns a results object whose Message is empty on success and holds the reason
 * otherwise. It returns early with only a message when the license feature is off, inputs are
 * missing, no points were used, or the caliper search direction is not at right angles to the
 * segment. The object keeps no state between runs, so copies need nothing carried over.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.CalibFix;
using Algorithm.License;
using System.Numerics;


namespace ELLEVEL
{
    [Serializable()]
    public class FindLineExtremePoints : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2L;


        /// <summary>
        /// This is queried on every Execute; any feature value other than 1 ends the run with only
        /// a message set.
        /// </summary>
        int FeatureCode = 581;
        LicenseService LicenseManager = LicenseService.Instance;

        public FindLineExtremePoints()
        {
        }

#region Copy Constructor
        /// <summary>
        /// There is nothing to copy: both fields come from initializers, which run for this
        /// constructor too.
        /// </summary>
        public FindLineExtremePoints(FindLineExtremePoints other)
        {

        }
#endregion
        protected FindLineExtremePoints(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public object Clone()
        {
            return new FindLineExtremePoints(this);
        }

        public FindLineExtremePointToolResults Execute(ICogImage InputImage, CogFindLineResults LineResults, CogFindLine LineRunParams)
        {
            FindLineExtremePointToolResults RESULT = new FindLineExtremePointToolResults();

            if(LicenseManager.GetFeatureData(FeatureCode) != 1){
                RESULT.Message = "FindLineExtremePointTool沒有授權";
                return RESULT;
            }

            try
            {

                if(LineResults == null || LineRunParams == null)
                {
                    RESULT.Message = "未設定CogFindLineResults或是未設定 CogFindLine";
                    return RESULT;
                }
                if(LineResults.NumPointsUsed == 0){
                    RESULT.Message = "未找到使用過的點";
                    return RESULT;
                }
                // The angle is converted to degrees and compared exactly, so only search
                // directions of exactly 90 or -90 degrees, at right angles to the segment,
                // continue.
                double CaliperSearchDirection = CogMisc.RadToDeg(LineRunParams.CaliperSearchDirection);

                if (CaliperSearchDirection != 90&& CaliperSearchDirection != -90)
                {
                    RESULT.Message = "非垂直搜尋";
                    return RESULT;
                }
                
                // The direction vector runs from the segment's midpoint to its end, so it points
                // along the segment; for example, a midpoint of (0,0) and end of (10,0) give dx 10
                // and dy 0.
                PointF LiStartPoint = new PointF((float)LineRunParams.ExpectedLineSegment.MidpointX, (float)LineRunParams.ExpectedLineSegment.MidpointY);
                PointF LiEndPoint = new PointF((float)LineRunParams.ExpectedLineSegment.EndX, (float)LineRunParams.ExpectedLineSegment.EndY);
                Vector2 VrNormal;

                // Rotates that direction by 90 degrees, with the sign chosen by the search
                // direction: with dx 10 and dy 0, -90 gives (0,10) and 90 gives (0,-10).
                if (CaliperSearchDirection == -90)
                {
                    VrNormal = new Vector2(-(LiEndPoint.Y - LiStartPoint.Y), LiEndPoint.X - LiStartPoint.X);
                }
                else if (CaliperSearchDirection == 90)
                {
                    VrNormal = new Vector2(LiEndPoint.Y - LiStartPoint.Y, -(LiEndPoint.X - LiStartPoint.X));
                }
                else {
                    VrNormal = new Vector2(0,0);
                }
                // Normalizing gives unit length, so the offset below is in the segment's own
                // units; (0,10) becomes (0,1).
                Vector2 VrNormalized = Vector2.Normalize(VrNormal);

                // Shifts the midpoint and the end by twice the caliper projection length along the
                // normal; with length 5 and normal (0,1), the points become (0,10) and (10,10),
                // and CalculateLine is the full line through them, parallel to the segment.
                Vector2 VrOffsetCaliperStart = new Vector2(LiStartPoint.X, LiStartPoint.Y) + (float)LineRunParams.CaliperProjectionLength * VrNormalized * 2;
                Vector2 VrOffsetCaliperEnd = new Vector2(LiEndPoint.X, LiEndPoint.Y) + (float)LineRunParams.CaliperProjectionLength * VrNormalized * 2;

                CogLine CalculateLine = new CogLine();
                CalculateLine.SetFromStartXYEndXY(VrOffsetCaliperStart.X, VrOffsetCaliperStart.Y, VrOffsetCaliperEnd.X, VrOffsetCaliperEnd.Y);
                
                // With these starting values, any distance up to 100000 can become the minimum,
                // and because distances are not negative, the first used point measured without
                // error always sets the maximum.
                double MinDistance = 100000;
                double MaxDistance = -1;
                int MinDistanceIndex = -1;
                int MaxDistanceIndex = -1;
                // One distance tool is reused, with its image, point and line set again for each
                // point.
                CogDistancePointLineTool Tool = new CogDistancePointLineTool();

                for (int i = 0; i < LineResults.Count; i++)
                {
                    try
                    {
                        // Unused points are skipped; a point whose measurement throws is dropped
                        // by the empty catch and leaves the minimum and maximum as they were.
                        if (LineResults[i].Used)
                        {
                            Tool.InputImage = InputImage;
                            Tool.X = LineResults[i].X;
                            Tool.Y = LineResults[i].Y;
                            Tool.Line = CalculateLine;
                            Tool.Run();

                            // Using >= and <= lets a later point with an equal distance replace an
                            // earlier one, so two points both at 3.0 give the later index.
                            if (MinDistance >= Tool.Distance)
                            {
                                MinDistance = Tool.Distance;
                                MinDistanceIndex = i;
                            }
                            if (MaxDistance <= Tool.Distance)
                            {
                                MaxDistance = Tool.Distance;
                                MaxDistanceIndex = i;
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                // Stores the raw LineResults coordinates of the chosen points, not their
                // distances; the tool maps them into image space only for display.
                RESULT.MinimumX = LineResults[MinDistanceIndex].X;
                RESULT.MinimumY = LineResults[MinDistanceIndex].Y;

                RESULT.MaximumX = LineResults[MaxDistanceIndex].X;
                RESULT.MaximumY = LineResults[MaxDistanceIndex].Y;

                // The line is kept so the current-run record can draw the line the distances were
                // measured from.
                RESULT.CalculateLine = CalculateLine;

                RESULT.Message = "";


            }
            catch (CogException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new FindLineExtremePointToolException(e.Message);
            }
            return RESULT;
        }


    }
}
