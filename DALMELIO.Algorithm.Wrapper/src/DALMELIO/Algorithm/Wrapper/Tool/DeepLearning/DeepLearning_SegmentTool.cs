using WelmeFen;
using DalroVel;
using BasicFunctions_advanced = DalroVel.BasicFunctions_advanced;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    /// <summary>
    /// One segmented region: its class, area, perimeter (also the number of outline points),
    /// centroid and outline, in pixels as the tool returns them.
    /// </summary>
    public class SegBlock
    {
        public string ClassLabel { get; set; }
        public int Area { get; set; }
        public int Perimeter { get; set; }
        public DetectionPoint CenterPoint { get; set; } = new DetectionPoint();
        public UnmanagedArray<DPoint> PerimeterPoints { get; set; }
    }

    public class SegmentResult : DLResult
    {
        public List<SegBlock> segmentBlocks { get; set; } = new List<SegBlock>();
    }

    /// <summary>
    /// Base for segmentation tools, built like the detection tools: the inference takes an area
    /// threshold (smaller regions are dropped) and also gives back the binary mask of the regions.
    /// The result handle is read as {record* items; int count} of {char* label; int area; int
    /// perimeter; float centerX, centerY; double* outline}, the outline being perimeter (x, y)
    /// pairs.
    /// </summary>
    public abstract class DeepLearning_SegmentTool : DeepLearning_ToolBase
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeList
        {
            public IntPtr Items;
            public int Count;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeSegBlock
        {
            public IntPtr Label;
            public int Area;
            public int Perimeter;
            public float CenterX;
            public float CenterY;
            public IntPtr Outline;
        }

        protected long resultHandle;

        protected DalreNo_Structure_DLToolPtr_Advanced dlToolPtr;

        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.DLTool;
        protected virtual DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; }

        protected DeepLearning_SegmentTool(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// useMkldnn reaches only the CPU parameters, useGpu only the GPU ones.
        /// </summary>
        public abstract bool PreLoadModel(string modelPath, int cpuThreads, bool useMkldnn, bool useGpu, out string errorCode);

        /// <summary>
        /// Runs the native inference into binaryImg; failure is signalled by throwing.
        /// </summary>
        protected abstract void Infer(int areaThreshold, ref DalreNo_Structure_Image binaryImg);

        /// <summary>
        /// Fetches the result handle of the last inference; failure is signalled by throwing.
        /// </summary>
        protected abstract void GetResults();

        public abstract void ReleaseTool();

        protected override void InitializeTool()
        {
            dlToolPtr = new DalreNo_Structure_DLToolPtr_Advanced { type = DLToolType };
            if (!Check(InitializeDLTool(ref dlToolPtr, LogFunc), out string errorCode))
            {
                throw new Exception(errorCode);
            }
        }

        protected override bool SetInputImage(IVPImage image, out string errorCode)
        {
            DalreNo_Structure_Image structImage = DALRENOHelper.VPImageToStructure(image);
            return Check(BasicFunctions.DalreNo_Function_SetInputImage(dlToolPtr.toolHandle, structImage, LogFunc), out errorCode);
        }

        /// <summary>
        /// Sets the image and the optional ROI (moved to pixel space), infers and reads the
        /// regions. On any failure the method returns false and both outputs stay null.
        /// </summary>
        public bool RunTool(VPImage image, VPRectAffine roi, int areaThreshold, out string errorCode, out VPImage8Gray binaryImage, out DLResult dLResult)
        {
            errorCode = "";
            binaryImage = null;
            dLResult = null;
            try
            {
                if (!SetInputImage(image, out errorCode))
                {
                    return false;
                }

                DalreNo_Structure_RegionTypeAndParam[] regionParam = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    regionParam = new DalreNo_Structure_RegionTypeAndParam[1];
                    regionParam[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
                }
                if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(dlToolPtr.toolHandle, regionParam, regionParam.Length, LogFunc), out errorCode))
                {
                    return false;
                }

                DalreNo_Structure_Image binaryImg = new DalreNo_Structure_Image();
                Infer(areaThreshold, ref binaryImg);
                GetResults();
                dLResult = ConvertResult((IntPtr)resultHandle);
                binaryImage = DALRENOHelper.StructureToVPImage(binaryImg) as VPImage8Gray;
            }
            catch (Exception ex)
            {
                errorCode = "0x0046000E";
                RunningLog.WriteError(VPModule.Algorithm, GetType().Name, GetType().Name, errorCode, ex.ToString());
                dLResult = null;
                return false;
            }
            return true;
        }

        private SegmentResult ConvertResult(IntPtr pointer)
        {
            SegmentResult result = new SegmentResult();
            if (pointer == IntPtr.Zero)
            {
                return result;
            }
            try
            {
                NativeList list = Marshal.PtrToStructure<NativeList>(pointer);
                int size = Marshal.SizeOf<NativeSegBlock>();
                for (int i = 0; i < list.Count; i++)
                {
                    NativeSegBlock native = Marshal.PtrToStructure<NativeSegBlock>(list.Items + i * size);
                    SegBlock block = new SegBlock()
                    {
                        ClassLabel = Marshal.PtrToStringAnsi(native.Label),
                        Area = native.Area,
                        Perimeter = native.Perimeter,
                        CenterPoint = new DetectionPoint(native.CenterX, native.CenterY),
                        PerimeterPoints = new UnmanagedArray<DPoint>(native.Perimeter),
                    };
                    for (int j = 0; j < native.Perimeter; j++)
                    {
                        block.PerimeterPoints[j] = Marshal.PtrToStructure<DPoint>(native.Outline + j * Marshal.SizeOf<DPoint>());
                    }
                    result.segmentBlocks.Add(block);
                }
            }
            finally
            {
                if (IsGpu(DLToolType))
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_ToolResults_Advanced(DLToolType, (long)pointer);
                }
                else
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseDLToolResults_Advanced(DLToolType, (long)pointer);
                }
            }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ReleaseTool();
        }
    }

    public class DeepLearning_SegmentTool_GPU : DeepLearning_SegmentTool
    {
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.SegmentGPU;

        public DeepLearning_SegmentTool_GPU(IAtom atom) : base(atom)
        {
        }

        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useMkldnn, bool useGpu, out string errorCode)
        {
            var parameter = new DalreNo_Structure_SegmentGpu_parameters() { modelPath = modelPath, cpuThreads = cpuThreads, openGpu = useGpu };
            return Check(SegmentInnerFunction.DalreNo_Function_SegmentGpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override void Infer(int areaThreshold, ref DalreNo_Structure_Image binaryImg)
        {
            if (!Check(SegmentInnerFunction.DalreNo_Function_SegmentGpuTool_Infer(dlToolPtr, areaThreshold, ref binaryImg, LogFunc), out string errorCode))
            {
                throw new Exception("Error on DalreNo_Function_SegmentGpuTool_Infer : " + errorCode);
            }
        }

        protected override void GetResults()
        {
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDL_Gpu_ToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out string errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDL_Gpu_ToolResults_Advanced : " + errorCode);
            }
        }

        public override void ReleaseTool()
        {
            BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(ref dlToolPtr);
        }
    }

    public class DeepLearning_SegmentTool_CPU : DeepLearning_SegmentTool
    {
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.SegmentCPU;

        public DeepLearning_SegmentTool_CPU(IAtom atom) : base(atom)
        {
        }

        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useMkldnn, bool useGpu, out string errorCode)
        {
            var parameter = new DalreNo_Structure_SegmentCpu_parameters() { modelPath = modelPath, cpuThreads = cpuThreads, useMkldnn = useMkldnn };
            return Check(SegmentInnerFunction.DalreNo_Function_SegmentCpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override void Infer(int areaThreshold, ref DalreNo_Structure_Image binaryImg)
        {
            if (!Check(SegmentInnerFunction.DalreNo_Function_SegmentCpuTool_Infer(dlToolPtr, areaThreshold, ref binaryImg, LogFunc), out string errorCode))
            {
                throw new Exception("Error on DalreNo_Function_SegmentCpuTool_Infer : " + errorCode);
            }
        }

        protected override void GetResults()
        {
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDLToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out string errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }
        }

        public override void ReleaseTool()
        {
            BasicFunctions_advanced.DalreNo_Function_ReleaseDLTool_Advanced(ref dlToolPtr);
        }
    }
}
