/*
 * Drives a native edge pattern matching engine through WelmeFen calls on the toolPtr handle from
 * the base class. Training accepts only an 8-bit gray image and sets it as input. It then resets
 * the training regions, adds the ROI with its masks in pixel coordinates, sets the edge threshold
 * options and trains, and copies the trained model out into managed arrays. SetModel pins such a
 * model and hands it back to the engine. Searching sets the image, the search region, and the
 * parameters with the origin in pixels, then computes. It converts each returned pose from pixels
 * into the image's current space and releases the native result buffer in a finally block. Every
 * native status goes through Check, which supplies errorCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelmeFen;

using DALMELIO.Core.DataTypes;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

using static WelmeFen.BasicFunctions;
using static WelmeFen.EdgePatternNewFunctions;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern {
    /// <summary>
    /// Declared unsafe so the native result and model buffers can be read through pointers, and
    /// model arrays pinned with fixed.
    /// </summary>
    public unsafe class EdgePatternTool : VPToolBase {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.EdgePatternTool;

        public bool Train(IVPImage image, VPGeometry roi, List<VPGeometry> maskROIs,
            EdgePatternTrainParameter parameter, out EdgePatternModel model, out string errorCode) {
            model = null;
            // Any other image type fails with this code before any native call is made.
            if (!(image is VPImage8Gray)) {
                errorCode = "0x00460008";
                return false;
            }

            // Setting the input image comes first: the region, parameter and train calls below act
            // on the engine state that toolPtr holds.
            if (!SetInputImage(image, out errorCode)) {
                return false;
            }

            if (!Check(DalreNo_Function_EdgePatternNew_ResetTrainRegionParams(toolPtr), out errorCode)) {
                return false;
            }

            // The ROI and the masks are converted with the transform from the ROI's space into
            // "Pixel", so the masks are read in the ROI's space as well.
            var convertROIs = ConvertROIParameter(roi, maskROIs,
                image.GetTransform(roi.SpaceName, "Pixel"));
            if (!Check(DalreNo_Function_AddRegionParams4Prepare(toolPtr, 0, convertROIs,
                    convertROIs.Length, LogFunc), out errorCode)) {
                return false;
            }

            var convertParam = ConvertTrainParameter(parameter);
            if (!Check(DalreNo_Function_EdgePatternNew_SetTrainParams(toolPtr, convertParam), out errorCode)) {
                return false;
            }

            if (!Check(DalreNo_Function_EdgePatternNew_TrainATemplate(toolPtr), out errorCode)) {
                return false;
            }

            // GetModel reports failure only through errorCode, so success here depends on Check
            // leaving errorCode empty. On failure the out model is still the object GetModel
            // returned, not null.
            model = GetModel(out errorCode);
            if (!string.IsNullOrEmpty(errorCode)) {
                return false;
            }

            return true;
        }

        public bool Search(IVPImage image, VPGeometry roi, VPPointR origin,
            EdgePatternParameter parameter, out EdgePatternResult result, out string errorCode) {
            // The result starts as an empty instance, so callers get a non-null result even when
            // this returns false.
            errorCode = string.Empty;
            result = new EdgePatternResult();
            if (!(image is VPImage8Gray)) {
                errorCode = "0x00460008";
                return false;
            }

            if (!SetInputImage(image, out errorCode)) {
                return false;
            }
            // This transform runs from "Pixel" into the image's current space. It is used to carry
            // engine output, which is in pixels, back to the caller's space.
            VPTransform transformToPixel = image.GetTransform("Pixel", image.CurrentSpaceName);

            // Without an ROI, an empty region array with length 0 is passed to the engine.
            DalreNo_Structure_RegionTypeAndParam[] convertROI = new DalreNo_Structure_RegionTypeAndParam[0];
            if (!(roi is null)) {
                VPTransform transformROIToPixel = image.GetTransform(roi.SpaceName, "Pixel");
                convertROI = ConvertROIParameter(roi, new List<VPGeometry>(), transformROIToPixel);
            }
            if (!Check(DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, convertROI, convertROI.Length, LogFunc),
                out errorCode)) {
                return false;
            }

            // The origin is converted from its own space into pixels before it reaches the engine.
            var convertParam = ConvertParameter(parameter, origin,
                image.GetTransform(origin.SpaceName, "Pixel"));
            // The address of the local struct is passed as a long. The struct is a stack local, so
            // its address stays put for the duration of the call.
            if (!Check(DalreNo_Function_SetToolParameter(toolPtr, (long)&convertParam, LogFunc),
                out errorCode)) {
                return false;
            }

            DalreNo_Function_Compute(toolPtr, 0, LogFunc);
            if (!Check(DalreNo_Function_Compute(toolPtr, 0, LogFunc), out errorCode)) {
                return false;
            }

            long resultPtr = 0;
            // The release call runs even when fetching the results fails, with whatever resultPtr
            // holds at that point.
            if (!Check(DalreNo_Function_GetToolResults(toolPtr, ref resultPtr, LogFunc), out errorCode)) {
                DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType.EdgePatternTool, resultPtr);
                return false;
            }

            try {
                // The native buffer is read as a result vector holding a count and a pointer to
                // that many result records. With a count of 0, Items stays the empty list that the
                // constructor created.
                var ptrResults = (DalreNo_Structure_EdgePatternToolNew_ResultVec*)resultPtr;
                var pResults = ptrResults->ResultPtr;
                int count = ptrResults->ResultCount;
                if (count > 0) {
                    result.Items = new List<EdgePatternSingleResult>();
                    for (int i = 0; i < count; i++) {
                        double x = 0, y = 0;
                        // The start point is mapped from pixels into the image's current space.
                        transformToPixel.Transform(pResults[i].Pose.StartPoint.X, pResults[i].Pose.StartPoint.Y,
                            out x, out y);
                        // Index is the engine's position i, not the position in Items.
                        var item = new EdgePatternSingleResult() {
                            Index = i,
                            X = x,
                            Y = y,
                            Rotation = transformToPixel.Transform(
                                new VPVector(pResults[i].Pose.Angle)).Rotation,
                            Scale = pResults[i].Scale,
                            Score = pResults[i].Score,
                            OuterContour = pResults[i].OuterContour.RegionParamToVPGeometry(transformToPixel),
                        };
                        // The outline copies the match's Tip and ID and the image's current space,
                        // so it is labeled and placed with its match.
                        item.OuterContour.Tip = item.Tip;
                        item.OuterContour.SpaceName = image.CurrentSpaceName;
                        item.OuterContour.ID = item.ID;
                        item.SpaceName = image.CurrentSpaceName;
                        // Only matches with a display contour pointer are added to Items, and
                        // Index keeps the engine position. For example, if match 1 of matches 0 to
                        // 2 has no pointer, Items holds indices 0 and 2.
                        if ((IntPtr)pResults[i].DisplayContoursPtr != IntPtr.Zero) {
                            item.Contours = new UnmanagedArray<Core.DataTypes.DPoint>(pResults[i].DisplayPointsNumber);
                            for (int j = 0; j < pResults[i].DisplayPointsNumber; j++) {
                                double xx = 0, yy = 0;
                                transformToPixel.Transform(pResults[i].DisplayContoursPtr[j].X,
                                    pResults[i].DisplayContoursPtr[j].Y,
                                    out xx, out yy);
                                // Contour coordinates are narrowed to float after the transform.
                                item.Contours[j] = new Core.DataTypes.DPoint() { X = (float)xx, Y = (float)yy };
                            }

                            result.Items.Add(item);
                        }
                    }
                }
            }
            finally {
                // The finally block releases the native buffer whether the loop finishes or
                // throws. A release failure is logged and overwrites errorCode, yet Search still
                // returns true.
                if (!Check(DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType.EdgePatternTool, resultPtr),
                    out errorCode)) {
                    RunningLog.WriteError(VPModule.Algorithm, GetType().Name, GetType().Name, errorCode);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one region entry for the ROI followed by one per mask. The ROI gets false as its
        /// first argument and each mask gets true. With two masks, the array has length 3.
        /// </summary>
        private DalreNo_Structure_RegionTypeAndParam[] ConvertROIParameter(VPGeometry roi, List<VPGeometry> maskROIs,
            VPTransform transformToPixel) {
            DalreNo_Structure_RegionTypeAndParam[] results = new DalreNo_Structure_RegionTypeAndParam[1 + maskROIs.Count];
            results[0] = roi.VPGeometryToRegionParam(false, transformToPixel);
            int i = 1;
            foreach (var item in maskROIs) {
                results[i++] = item.VPGeometryToRegionParam(true, transformToPixel);
            }

            return results;
        }

        /// <summary>
        /// The boolean is sent to the engine as a byte, 1 or 0.
        /// </summary>
        private DalreNo_Structure_EdgePatternNewTool_TrainParameter ConvertTrainParameter(
            EdgePatternTrainParameter parameter) {
            return new DalreNo_Structure_EdgePatternNewTool_TrainParameter() {
                AutoEdgeThreshold = (byte)(parameter.AutoEdgeThreshold ? 1 : 0),
                EdgeThreshold = parameter.EdgeThreshold,
            };
        }

        /// <summary>
        /// The native call fills addresses and sizes through ref arguments. Each buffer is then
        /// copied element by element into managed arrays, so the returned model holds its own
        /// copies of the data. If Check fails, the model is returned empty with errorCode set.
        /// </summary>
        private EdgePatternModel GetModel(out string errorCode) {
            var model = new EdgePatternModel();
            long addrReserved = 0;
            long addrCoarseProbeArray = 0;
            int coarseProbeArrayLength = 0;
            float coarseGranularity = 0f, coarseCenterX = 0f, coarseCenterY = 0f;
            long addrCoarseDisplayPointsIntXY = 0;
            int coarseDisplayPointsNumber = 0;
            long addrFineFieldArrayLow = 0;
            int fineFieldArrayLowRows = 0, fineFieldArrayLowCols = 0;
            long addrFineFieldArrayHigh = 0;
            int fineFieldArrayHighRows = 0, fineFieldArrayHighCols = 0;
            long addrFineDipoleIndicesLow = 0;
            int fineDipoleIndicesLowRows = 0, fineDipoleIndicesLowCols = 0;
            long addrFineDipoleIndicesHigh = 0;
            int fineDipoleIndicesHighRows = 0, fineDipoleIndicesHighCols = 0;
            long addrFineDipolesLow = 0;
            int fineDipolesLowCount = 0;
            long addrFineDipolesHigh = 0;
            int fineDipolesHighCount = 0;
            float fineLeftTopX = 0f, fineLeftTopY = 0f, fineRatio = 0f;
            float fineOffsetXLow2High = 0f, fineOffsetYLow2High = 0f;
            DalreNo_Structure_RegionTypeAndParam region = default(DalreNo_Structure_RegionTypeAndParam);
            long addrFineDisplayPointsIntXY = 0;
            int fineDisplayPointsNumber = 0;
            byte autoEdgeThreshold = 0;
            int edgeThreshold = 0;
            float autoEdgeThresholdLow = 0f, autoEdgeThresholdHigh = 0f;
            if (!Check(DalreNo_Function_EdgePatternNew_GetModel(toolPtr,
                ref addrReserved, ref addrCoarseProbeArray, ref coarseProbeArrayLength,
                ref coarseGranularity, ref coarseCenterX, ref coarseCenterY,
                ref addrCoarseDisplayPointsIntXY, ref coarseDisplayPointsNumber,
                ref addrFineFieldArrayLow, ref fineFieldArrayLowRows, ref fineFieldArrayLowCols,
                ref addrFineFieldArrayHigh, ref fineFieldArrayHighRows, ref fineFieldArrayHighCols,
                ref addrFineDipoleIndicesLow, ref fineDipoleIndicesLowRows, ref fineDipoleIndicesLowCols,
                ref addrFineDipoleIndicesHigh, ref fineDipoleIndicesHighRows, ref fineDipoleIndicesHighCols,
                ref addrFineDipolesLow, ref fineDipolesLowCount,
                ref addrFineDipolesHigh, ref fineDipolesHighCount,
                ref fineLeftTopX, ref fineLeftTopY, ref fineRatio,
                ref fineOffsetXLow2High, ref fineOffsetYLow2High,
                ref region,
                ref addrFineDisplayPointsIntXY, ref fineDisplayPointsNumber,
                ref autoEdgeThreshold, ref edgeThreshold,
                ref autoEdgeThresholdLow, ref autoEdgeThresholdHigh
                ), out errorCode)) {
                return model;
            }

            model.Region = region;

            model.CoarseGranularity = coarseGranularity;
            model.CoarseCenterX = coarseCenterX;
            model.CoarseCenterY = coarseCenterY;
            model.FineFieldArrayLowRows = fineFieldArrayLowRows;
            model.FineFieldArrayLowCols = fineFieldArrayLowCols;
            model.FineFieldArrayHighRows = fineFieldArrayHighRows;
            model.FineFieldArrayHighCols = fineFieldArrayHighCols;
            model.FineDipoleIndicesLowRows = fineDipoleIndicesLowRows;
            model.FineDipoleIndicesLowCols = fineDipoleIndicesLowCols;
            model.FineDipoleIndicesHighRows = fineDipoleIndicesHighRows;
            model.FineDipoleIndicesHighCols = fineDipoleIndicesHighCols;
            model.FineLeftTopX = fineLeftTopX;
            model.FineLeftTopY = fineLeftTopY;
            model.FineRatio = fineRatio;
            model.FineOffsetXLow2High = fineOffsetXLow2High;
            model.FineOffsetYLow2High = fineOffsetYLow2High;
            // The byte reads back as true only when it equals 1.
            model.AutoEdgeThreshold = autoEdgeThreshold == 1;
            model.EdgeThreshold = edgeThreshold;
            model.AutoEdgeThresholdLow = autoEdgeThresholdLow;
            model.AutoEdgeThresholdHigh = autoEdgeThresholdHigh;

            var pCoarseProbe = (DalreNo_Structure_EdgePatternNewTool_Probe*)addrCoarseProbeArray;
            model.CoarseProbes = new DalreNo_Structure_EdgePatternNewTool_Probe[coarseProbeArrayLength];
            for (int i = 0; i < coarseProbeArrayLength; i++) {
                model.CoarseProbes[i] = pCoarseProbe[i];
            }

            // Display points come as interleaved int pairs, with point i at offsets 2i and 2i+1.
            // For example, 3 points read 6 ints.
            var pCoarseDisplayPoints = (int*)addrCoarseDisplayPointsIntXY;
            model.CoarseDisplayPoints = new VPPoint[coarseDisplayPointsNumber];
            for (int i = 0; i < coarseDisplayPointsNumber; i++) {
                model.CoarseDisplayPoints[i] = new VPPoint(pCoarseDisplayPoints[i * 2], pCoarseDisplayPoints[i * 2 + 1]);
            }

            var pFineFieldArrayLow = (int*)addrFineFieldArrayLow;
            // The two-dimensional arrays are copied flat, with rows times cols elements. For
            // example, 4 rows by 5 cols read 20 ints.
            model.FineFieldArrayLow = new int[fineFieldArrayLowRows * fineFieldArrayLowCols];
            for (int i = 0; i < model.FineFieldArrayLow.Length; i++) {
                model.FineFieldArrayLow[i] = pFineFieldArrayLow[i];
            }

            var pFineFieldArrayHigh = (int*)addrFineFieldArrayHigh;
            model.FineFieldArrayHigh = new int[fineFieldArrayHighRows * fineFieldArrayHighCols];
            for (int i = 0; i < model.FineFieldArrayHigh.Length; i++) {
                model.FineFieldArrayHigh[i] = pFineFieldArrayHigh[i];
            }

            var pFineDipoleIndicesLow = (int*)addrFineDipoleIndicesLow;
            model.FineDipoleIndicesLow = new int[fineDipoleIndicesLowRows * fineDipoleIndicesLowCols];
            for (int i = 0; i < model.FineDipoleIndicesLow.Length; i++) {
                model.FineDipoleIndicesLow[i] = pFineDipoleIndicesLow[i];
            }

            var pFineDipoleIndicesHigh = (int*)addrFineDipoleIndicesHigh;
            model.FineDipoleIndicesHigh = new int[fineDipoleIndicesHighRows * fineDipoleIndicesHighCols];
            for (int i = 0; i < model.FineDipoleIndicesHigh.Length; i++) {
                model.FineDipoleIndicesHigh[i] = pFineDipoleIndicesHigh[i];
            }

            // The low and high dipole arrays are copied struct by struct, each at the count the
            // engine reported.
            var pFineDipolesLow = (DalreNo_Structure_EdgePatternNewTool_Dipole*)addrFineDipolesLow;
            model.FineDipolesLow = new DalreNo_Structure_EdgePatternNewTool_Dipole[fineDipolesLowCount];
            for (int i = 0; i < fineDipolesLowCount; i++) {
                model.FineDipolesLow[i] = pFineDipolesLow[i];
            }

            var pFineDipolesHigh = (DalreNo_Structure_EdgePatternNewTool_Dipole*)addrFineDipolesHigh;
            model.FineDipolesHigh = new DalreNo_Structure_EdgePatternNewTool_Dipole[fineDipolesHighCount];
            for (int i = 0; i < fineDipolesHighCount; i++) {
                model.FineDipolesHigh[i] = pFineDipolesHigh[i];
            }

            // This is the same int pair layout as the coarse display points.
            var pFineDisplayPoints = (int*)addrFineDisplayPointsIntXY;
            model.FineDisplayPoints = new VPPoint[fineDisplayPointsNumber];
            for (int i = 0; i < fineDisplayPointsNumber; i++) {
                model.FineDisplayPoints[i] = new VPPoint(pFineDisplayPoints[i * 2], pFineDisplayPoints[i * 2 + 1]);
            }
            return model;
        }

        /// <summary>
        /// The double settings are narrowed to float for the native struct.
        /// </summary>
        private DalreNo_Structure_EdgePatternNewTool_Parameter ConvertParameter(
            EdgePatternParameter parameter, VPPointR origin, VPTransform originTransformToPixel) {
            var result = new DalreNo_Structure_EdgePatternNewTool_Parameter();

            result.AngleLow = (float)parameter.AngleLow;
            result.AngleHigh = (float)parameter.AngleHigh;
            result.ScaleLow = (float)parameter.ScaleLow;
            result.ScaleHigh = (float)parameter.ScaleHigh;
            result.MaxSearchNumber = parameter.MaxSearchNumber;
            result.ScoreThreshold = (float)parameter.ScoreThreshold;
            result.UsePolarity = parameter.UsePolarity;
            result.OverlapRatio = (float)parameter.OverlapRatio;
            // With NeedTimeout false, 0 is sent in place of the configured time, regardless of
            // MaxSearchTime.
            result.MaxSearchTime = parameter.NeedTimeout ? parameter.MaxSearchTime : 0;
            // The changed flags are set to 1 on every conversion, for both the parameters and the
            // origin.
            result.ParamChanged = 1;

            // The origin is moved into pixels, and its rotation goes into Origin.Angle.
            var pixelOrigin = origin.Transform(originTransformToPixel);
            result.Origin.StartPoint.X = (float)pixelOrigin.X;
            result.Origin.StartPoint.Y = (float)pixelOrigin.Y;
            result.Origin.Angle = (float)pixelOrigin.Rotation;
            result.OriginChanged = 1;

            return result;
        }

        /// <summary>
        /// Every managed array is pinned for the length of the native call. The display points are
        /// flattened into int pairs, which truncates fractional X and Y values. CoarseDisplayPoints
        /// and FineDisplayPoints must not be null, since SelectMany runs on them, and every array
        /// whose Length is read must be non-null too.
        /// </summary>
        public bool SetModel(EdgePatternModel model, out string errorCode) {
            fixed (DalreNo_Structure_RegionTypeAndParam* pRegion = &model.Region)
            fixed (DalreNo_Structure_EdgePatternNewTool_Probe* pCoarseProbe = model.CoarseProbes)
            fixed (int* pCoarseDisplayPoints = model.CoarseDisplayPoints.SelectMany(f => new int[] { (int)f.X, (int)f.Y }).ToArray())
            fixed (int* pFineFieldArrayLow = model.FineFieldArrayLow)
            fixed (int* pFineFieldArrayHigh = model.FineFieldArrayHigh)
            fixed (int* pFineDipoleIndicesLow = model.FineDipoleIndicesLow)
            fixed (int* pFineDipoleIndicesHigh = model.FineDipoleIndicesHigh)
            fixed (DalreNo_Structure_EdgePatternNewTool_Dipole* pFineDipolesLow = model.FineDipolesLow)
            fixed (DalreNo_Structure_EdgePatternNewTool_Dipole* pFineDipolesHigh = model.FineDipolesHigh)
            fixed (int* pDisplayPoints = model.FineDisplayPoints.SelectMany(p => new int[] { (int)p.X, (int)p.Y }).ToArray()) {
                // Lengths are taken from the managed arrays, but rows and cols come from the
                // stored fields. Those fields must stay consistent with the flat array sizes, as
                // GetModel produces them as rows times cols.
                if (!Check(DalreNo_Function_EdgePatternNew_SetModel(toolPtr,
                    (long)pCoarseProbe, model.CoarseProbes.Length,
                    (float)model.CoarseGranularity, (float)model.CoarseCenterX, (float)model.CoarseCenterY,
                    (long)pCoarseDisplayPoints, model.CoarseDisplayPoints.Length,
                    (long)pFineFieldArrayLow, model.FineFieldArrayLowRows, model.FineFieldArrayLowCols,
                    (long)pFineFieldArrayHigh, model.FineFieldArrayHighRows, model.FineFieldArrayHighCols,
                    (long)pFineDipoleIndicesLow, model.FineDipoleIndicesLowRows, model.FineDipoleIndicesLowCols,
                    (long)pFineDipoleIndicesHigh, model.FineDipoleIndicesHighRows, model.FineDipoleIndicesHighCols,
                    (long)pFineDipolesLow, model.FineDipolesLow.Length,
                    (long)pFineDipolesHigh, model.FineDipolesHigh.Length,
                    (float)model.FineLeftTopX, (float)model.FineLeftTopY, (float)model.FineRatio,
                    (float)model.FineOffsetXLow2High, (float)model.FineOffsetYLow2High,
                    *pRegion,
                    (long)pDisplayPoints, model.FineDisplayPoints.Length,
                    (byte)(model.AutoEdgeThreshold ? 1 : 0), model.EdgeThreshold,
                    (float)model.AutoEdgeThresholdLow, (float)model.AutoEdgeThresholdHigh
                    ), out errorCode)) {
                    // On failure, errorCode carries the status from Check.
                    return false;
                }
            }
            return true;
        }
    }
}
