/*
 * Wraps a native EasyLine line-finding tool whose handle is created in the constructor and
 * released by the finalizer. Train sends training parameters, trains, and copies the model the
 * native side reports into a new PowerLineModelDatas. InitializeModel goes the other way, pinning
 * the model's lists and passing their addresses in. SetInputImage supplies the pixels that Run
 * then searches after setting a region, computing and copying the native result. Native status
 * codes pass through CheckFunction, which raises on any nonzero code, and native log text comes
 * back through LogFunction into the running log.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using WelmeFen;
using static WelmeFen.BasicFunctions;
using static WelmeFen.BasicFunctions_advanced;
using static WelmeFen.EasyLineFunctions;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Algorithm;

namespace DALMELIO.PowerLine
{
    public class PowerLineTool : DALMELIO.Core.IALTool, IDisposable
    {
        /// <summary>
        /// Handle to the native tool; its Type is set to EasyLine before initialization, and Run
        /// passes that Type again when releasing results.
        /// </summary>
        DalreNo_Structure_ToolPtr_Advanced _toolHandle;

        /// <summary>
        /// Callback for the native side: s is the address of a zero-terminated byte string, which
        /// is measured up to the first zero byte, copied, decoded as UTF-8 and logged under the
        /// Fixture module; for the bytes 'o', 'k', 0 the length is 2 and the message is "ok".
        /// </summary>
        public static unsafe void LogFunction(long s)
        {
            byte* p = (byte*)s;
            int len = 0;
            while (p[len] != 0)
            {
                ++len;
            }
            byte[] bytes = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                bytes[i] = p[i];
            }
            string message = Encoding.UTF8.GetString(bytes);
            RunningLog.WriteInfo(VPModule.Fixture, "PowerLineTool", message);
        }
        public PowerLineTool()
        {
            InitializeTool();
        }
        /// <summary>
        /// Releases the native tool created in the constructor when the object is collected.
        /// </summary>
        ~PowerLineTool()
        {
            ReleaseTool();
        }
        public void Dispose()
        { }
        /// <summary>
        /// Turns a native status code into an exception: 0 passes, and any other code throws with
        /// head followed by the code, so head "Compute error, errorCode = " and code 3 give
        /// "Compute error, errorCode = 3".
        /// </summary>
        public static void CheckFunction(string head, int i)
        {
            if (0 != i)
            {
                throw new Exception(head + Convert.ToString(i));
            }
        }
        /// <summary>
        /// Creates the native tool as EasyLine; a nonzero code throws out of the constructor, so no
        /// instance is returned without an initialized handle.
        /// </summary>
        void InitializeTool()
        {
            _toolHandle = new DalreNo_Structure_ToolPtr_Advanced();
            _toolHandle.Type = DalreNo_Enum_ToolType_Advanced.EasyLine;
            CheckFunction("InitializeTool error, errorCode = ", DalreNo_Function_InitializeTool_Advanced(ref _toolHandle));
        }

        void ReleaseTool()
        {
            DalreNo_Function_ReleaseTool_Advanced(ref _toolHandle);
        }

        /// <summary>
        /// Describes img to the native side as an 8-bit gray image by its data address, width,
        /// height and stride; this method copies no pixels itself.
        /// </summary>
        public void SetInputImage(ref VPImage8Gray img)
        {
            LogFunctions logFunction = new LogFunctions(LogFunction);
            DalreNo_Structure_Image image = new DalreNo_Structure_Image();
            image.Data = (long)img.DataPtr;
            image.Type = DalreNo_Enum_ImageType.Grey8;
            image.Width = img.Width;
            image.Height = img.Height;
            image.Stride = img.Stride;
            CheckFunction("SetInputImage error, errorCode = ", DalreNo_Function_SetInputImage(_toolHandle.ToolHandle, image, logFunction));
        }

        /// <summary>
        /// Loads a model, such as one returned by Train or restored by DoDeserialize, into the
        /// native tool. Every list must be non-null, since their Counts are read for the log line
        /// before anything is pinned.
        /// </summary>
        public void InitializeModel(PowerLineModelDatas model)
        {
            LogFunctions logFunction = new LogFunctions(LogFunction);

            string str = "In PowerLineTool.InitializeMoel, roiX = " + Convert.ToString(model._roiCenterX) + ", roiY = " + Convert.ToString(model._roiCenterY) + ", roiWidth = " + Convert.ToString(model._roiWidth) + ", roiHeight = " + Convert.ToString(model._roiHeight) + ", roiAngle = " + Convert.ToString(model._roiAngle)
                + ", caliperHeight = " + Convert.ToString(model._caliperHeight) + ", numberOfCaliper = " + Convert.ToString(model._numberOfCaliper) + ", smoothSize = " + Convert.ToString(model._smoothSize) + ", edgeTransation = " + Convert.ToString(model._edgeTransation)
                + ", transformDataLength = " + Convert.ToString(model._transformData.Count) + ", valueDataLength = " + Convert.ToString(model._valueData.Count) + ", innerValSize = " + Convert.ToString(model._innerValueVecSize) + ", middleValSize = " + Convert.ToString(model._middleValueVecSize) + ", outerValSize = " + Convert.ToString(model._outerValueVecSize)
                + ", profileLength = " + Convert.ToString(model._profileData.Count) + ", innerProfileSize = " + Convert.ToString(model._innerProfileVecSize) + ", outerProfileSize = " + Convert.ToString(model._outerProfileVecSize)
                + ", derivateLength = " + Convert.ToString(model._derivateData.Count) + ", distLength = " + Convert.ToString(model._distData.Count)
                + ", modelLineA = " + Convert.ToString(model._modelLineA) + ", modelLineB = " + Convert.ToString(model._modelLineB) + ", modelLineC = " + Convert.ToString(model._modelLineC) + ", modelLineAngle = " + Convert.ToString(model._modelLineAngle) + ", modelLineStartPX = " + Convert.ToString(model._modelLineStartPointX)
                + ", modelLineStartPY = " + Convert.ToString(model._modelLineStartPointY) + ", modelLineEndPX = " + Convert.ToString(model._modelLineEndPointX) + ", modelLineEndPY = " + Convert.ToString(model._modelLineEndPointY);
            RunningLog.WriteInfo(VPModule.Fixture, "PowerLineTool", str);

            // Each list is copied to an array and pinned, so the garbage collector cannot move it
            // while the native call reads it through the raw addresses below; the finally block
            // frees all seven handles whether SetModel succeeds or throws.
            GCHandle transformDataH = GCHandle.Alloc(model._transformData.ToArray(), GCHandleType.Pinned);
            GCHandle valueDataH = GCHandle.Alloc(model._valueData.ToArray(), GCHandleType.Pinned);
            GCHandle profileDataH = GCHandle.Alloc(model._profileData.ToArray(), GCHandleType.Pinned);
            GCHandle derivateDataH = GCHandle.Alloc(model._derivateData.ToArray(), GCHandleType.Pinned);
            GCHandle distDataH = GCHandle.Alloc(model._distData.ToArray(), GCHandleType.Pinned);
            GCHandle pointsDataH = GCHandle.Alloc(model._pointsInModelLineData.ToArray(), GCHandleType.Pinned);
            GCHandle calipFlagDataH = GCHandle.Alloc(model._caliperFlagData.ToArray(), GCHandleType.Pinned);
            try
            {
            long transformDataP = (long)transformDataH.AddrOfPinnedObject();
            int transformDataLength = model._transformData.Count;
            long valueDataP = (long)valueDataH.AddrOfPinnedObject();
            long profileDataP = (long)profileDataH.AddrOfPinnedObject();
            long derivateDataP = (long)derivateDataH.AddrOfPinnedObject();
            int derivateDataLength = model._derivateData.Count;
            long distDataP = (long)distDataH.AddrOfPinnedObject();
            int distDataLength = model._distData.Count;
            long pointsDataP = (long)pointsDataH.AddrOfPinnedObject();
            int pointsDataLength = model._pointsInModelLineData.Count;
            long calipFlagDataP = (long)calipFlagDataH.AddrOfPinnedObject();
            int calipFlagDataLength = model._caliperFlagData.Count;

            // Argument order must match the native signature exactly; the value and profile
            // addresses are passed without a count of their own, with only the size fields
            // following them.
            CheckFunction("SetModel error, errorCode = ", DalreNo_Function_EasyLine_SetModel(_toolHandle, model._roiCenterX, model._roiCenterY, model._roiWidth, model._roiHeight, model._roiAngle, model._caliperHeight, model._numberOfCaliper, model._smoothSize, model._edgeTransation, transformDataP,
                  valueDataP, model._innerValueVecSize, model._middleValueVecSize, model._outerValueVecSize, profileDataP, model._innerProfileVecSize, model._outerProfileVecSize, derivateDataP, derivateDataLength, distDataP, distDataLength,
                  model._modelLineA, model._modelLineB, model._modelLineC, model._modelLineAngle, model._modelLineStartPointX, model._modelLineStartPointY, model._modelLineEndPointX, model._modelLineEndPointY, model._modelLineCenterPointX, model._modelLineCenterPointY,
                  pointsDataP, pointsDataLength, calipFlagDataP, calipFlagDataLength, logFunction));
            }
            finally
            {
                transformDataH.Free();
                valueDataH.Free();
                profileDataH.Free();
                derivateDataH.Free();
                distDataH.Free();
                pointsDataH.Free();
                calipFlagDataH.Free();
            }
        }

        /// <summary>
        /// Sends param to the native tool, trains, then reads the trained model back. Scalars land
        /// directly in the new model's fields through ref arguments, while each array arrives as a
        /// native address plus a length and is copied element by element into a fresh managed list.
        /// </summary>
        public PowerLineModelDatas Train(DalreNo_Structure_EasyLine_ModelParam param)
        {
            LogFunctions logFunction = new LogFunctions(LogFunction);
            string str = "PowerLine Train Param is: startX = " + Convert.ToString(param.RoiStartPoint.X) + ", startY = " + Convert.ToString(param.RoiStartPoint.Y) + ", endX = " + Convert.ToString(param.RoiEndPoint.X) + ", endY = " + Convert.ToString(param.RoiEndPoint.Y) + ", caliperNumber = " + Convert.ToString(param.CaliperNumber)
                + ", searchLength = " + Convert.ToString(param.SearchLength) + ", projectionLength = " + Convert.ToString(param.ProjectionLength) + ", autoRelocate = " + Convert.ToString(param.AutoRelocateRoi) + ", autoCaliper = " + Convert.ToString(param.AutoCaliperParameters);
            // Only the two single-edge transitions get a name in the log; any other value is
            // logged as an error, but training still proceeds.
            if (param.EdgeTransition == DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleDarkToLight)
            {
                str += ", edgeTransation = darkToLight";
            }
            else if (param.EdgeTransition == DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark)
            {
                str += ", edgeTransation = lightTolDark";
            }
            else
            {
                str += ", edgeTransation error!";
            }
            RunningLog.WriteInfo(VPModule.Fixture, "PowerLineTool", str);
            // Parameters must be set before TrainModel; if either call returns a nonzero code, an
            // exception is thrown and no model is returned.
            CheckFunction("SetTrainModelParameters error, errorCode = ", DalreNo_Function_EasyLineTool_SetTrainModelParameters(_toolHandle, param, logFunction));
            CheckFunction("TrainModel error, errorCode = ", DalreNo_Function_EasyLineTool_TrainModel(_toolHandle, logFunction));

            long transformDataP = 0L;
            int transformDataLength = 0;
            long valueDataP = 0L;
            long profileDataP = 0L;
            long derivateDataP = 0L;
            int derivateDataLength = 0;
            long distDataP = 0L;
            int distDataLength = 0;
            long pointsDataP = 0L;
            int pointsDataLength = 0;
            long calipFlagDataP = 0L;
            int calipFlagDataLength = 0;

            PowerLineModelDatas dataModel = new PowerLineModelDatas();
            CheckFunction("GetTrainModelParameters error, errorCode = ", DalreNo_Function_EasyLine_ModelParameters(_toolHandle, ref dataModel._roiCenterX, ref dataModel._roiCenterY, ref dataModel._roiWidth, ref dataModel._roiHeight, ref dataModel._roiAngle,
                ref dataModel._caliperHeight, ref dataModel._numberOfCaliper, ref dataModel._smoothSize, ref dataModel._edgeTransation, ref transformDataP, ref transformDataLength, ref valueDataP, ref dataModel._innerValueVecSize, ref dataModel._middleValueVecSize,
                ref dataModel._outerValueVecSize, ref profileDataP, ref dataModel._innerProfileVecSize, ref dataModel._outerProfileVecSize, ref derivateDataP, ref derivateDataLength, ref distDataP, ref distDataLength,
                ref dataModel._modelLineA, ref dataModel._modelLineB, ref dataModel._modelLineC, ref dataModel._modelLineAngle, ref dataModel._modelLineStartPointX, ref dataModel._modelLineStartPointY, ref dataModel._modelLineEndPointX, ref dataModel._modelLineEndPointY,
                ref dataModel._modelLineCenterPointX, ref dataModel._modelLineCenterPointY,
                ref pointsDataP, ref pointsDataLength, ref calipFlagDataP, ref calipFlagDataLength, logFunction));

            // All seven lists are created even when the native lengths are zero, so the returned
            // model can be serialized or passed to InitializeModel without null checks.
            dataModel._transformData = new List<double>();
            dataModel._valueData = new List<float>();
            dataModel._profileData = new List<float>();
            dataModel._derivateData = new List<float>();
            dataModel._distData = new List<float>();
            dataModel._pointsInModelLineData = new List<float>();
            dataModel._caliperFlagData = new List<int>();

            unsafe
            {
                double* transformP = (double*)transformDataP;
                for (int i = 0; i < transformDataLength; i++)
                {
                    dataModel._transformData.Add(transformP[i]);
                }

                float* valueP = (float*)valueDataP;
                {
                    // The value array comes with no length of its own; its count is the product of
                    // the three size fields that the ref call above has just filled in, so 2 × 3 ×
                    // 4 reads 24 floats, and that call must run first.
                    int valueDataLength = dataModel._innerValueVecSize * dataModel._middleValueVecSize * dataModel._outerValueVecSize;
                    for (int i = 0; i < valueDataLength; i++)
                    {
                        dataModel._valueData.Add(valueP[i]);
                    }
                }

                float* profileP = (float*)profileDataP;
                {
                    // Likewise, the profile count is inner × outer, so sizes of 4 and 5 read 20
                    // floats.
                    int profileDataLength = dataModel._innerProfileVecSize * dataModel._outerProfileVecSize;
                    for (int i = 0; i < profileDataLength; i++)
                    {
                        dataModel._profileData.Add(profileP[i]);
                    }
                }

                float* derivateP = (float*)derivateDataP;
                for (int i = 0; i < derivateDataLength; i++)
                {
                    dataModel._derivateData.Add(derivateP[i]);
                }

                float* distP = (float*)distDataP;
                for (int i = 0; i < distDataLength; i++)
                {
                    dataModel._distData.Add(distP[i]);
                }

                float* pointP = (float*)pointsDataP;
                // Two floats are read per reported entry, so a reported length of 5 copies 10
                // values.
                for (int i = 0; i < 2 * pointsDataLength; ++i)
                {
                    dataModel._pointsInModelLineData.Add(pointP[i]);
                }

                int* calipFlagP = (int*)calipFlagDataP;
                for (int i = 0; i < calipFlagDataLength; i++)
                {
                    dataModel._caliperFlagData.Add(calipFlagP[i]);
                }

            }
            return dataModel;
        }

        /// <summary>
        /// Searches the trained line inside the region, given in pixels, of the image last set. The
        /// native result is copied into a PowerLineResult, in pixels, and then released.
        /// </summary>
        public PowerLineResult Run(VPRectAffine roi)
        {
            LogFunctions logFunction = new LogFunctions(LogFunction);
            // The affine rectangle's double-valued centre, size, rotation and skew are narrowed to
            // float for the native run region.
            DalreNo_Structure_RotRectangleParam runRoi = new DalreNo_Structure_RotRectangleParam();
            runRoi.CenterX = (float)roi.CenterX;
            runRoi.CenterY = (float)roi.CenterY;
            runRoi.Width = (float)roi.Width;
            runRoi.Height = (float)roi.Height;
            runRoi.Angle = (float)roi.Rotation;
            runRoi.skewAngle = (float)roi.Skew;
            CheckFunction("SetRunRoi error, errorCode = ", DalreNo_Function_EasyLine_SetRunRoi(_toolHandle, runRoi, logFunction));
            CheckFunction("Compute error, errorCode = ", DalreNo_Function_Compute_Advanced(_toolHandle, logFunction));
            long resultP = 0L;
            // resultP receives the address of a native EasyLine result structure, which is read
            // below and then handed back for release.
            CheckFunction("GetToolResults error, errorCode = ", DalreNo_Function_GetToolResults_Advanced(_toolHandle, ref resultP, logFunction));
            PowerLineResult result = new PowerLineResult();
            unsafe
            {
                // ConfigResult reads the native structure in place, so it must finish before the
                // release call that follows; after that call resultP is not used again.
                result.ConfigResult(ref *(DalreNo_Structure_EasyLine_Result*)resultP);
            }
            DalreNo_Function_ReleaseToolResults_Advanced(_toolHandle.Type, resultP);
            return result;
        }

        /// <summary>
        /// 获取模型直线
        /// </summary>
        /// <returns></returns>
        public DalreNo_Structure_Line ModelLine()
        {
            // Fills a line structure from the model currently held by the native tool; a nonzero
            // code throws instead of returning a line.
            LogFunctions logFunction = new LogFunctions(LogFunction);
            DalreNo_Structure_Line structureLine = new DalreNo_Structure_Line();
            CheckFunction("Get modelLine error, errorCode = ", DalreNo_Function_EasyLine_ModelLine(_toolHandle, ref structureLine, logFunction));
            return structureLine;
        }
    }
}
