/*
 * Each native EL tool function gets one managed entry point, and each call is routed to one of two
 * native libraries that export the same entry-point names. Every native function is declared twice
 * through DllImport: once against TrailDll with an _T suffix and once against OfficialDll with an
 * _R suffix. A public static wrapper without suffix reads the shared static flag IsOfficialLicense
 * on every call to choose between the two. The wrappers add no logic of their own, so arguments,
 * ref and out values and the int return pass through unchanged. The signatures link into a chain:
 * InitializeELTool fills the tool value that almost every other call takes, and LoadModel or
 * GetTrainDatasets hand back a pointer and count that ReleaseELToolModelDatas accepts. Likewise
 * GetELToolResults fills a long handle that ReleaseELToolResults accepts, and ReleaseELTool takes
 * the tool by ref at the end.
 */
using System;
using System.Runtime.InteropServices;
using WelmeFen;

namespace PelnoLio {
    /// <summary>
    /// Holds only static members, so the library choice made through IsOfficialLicense is
    /// process-wide rather than per tool. Creating an instance of this class gives no separate
    /// setting.
    /// </summary>
    public class BasicFunctions_advanced {
        /// <summary>
        /// Every wrapper below reads this afresh at call time, with no lock or caching, so changing
        /// it switches all later calls at once. It defaults to false, which routes every call to
        /// TrailDll until a caller sets it to true. Nothing here records which library produced a
        /// given tool value, buffer pointer or result handle. Such a value is handed to whichever
        /// library the flag names when it is next used.
        /// </summary>
        public static bool IsOfficialLicense = false;
        /// <summary>
        /// Library name for every _T declaration. The runtime resolves the library only when one of
        /// those externs is first called. A missing file therefore surfaces as DllNotFoundException
        /// at that call, not at startup, and not at all if the flag is already true before any call
        /// is made.
        /// </summary>
        private const string TrailDll = "VisionEL_Advanced_Interface_C_T.dll";
        /// <summary>
        /// Library name for every _R declaration, loaded on the same lazy basis. DllImport
        /// attributes accept only constant arguments. That is why the two libraries are reached by
        /// duplicating each declaration rather than by choosing a path at run time.
        /// </summary>
        private const string OfficialDll = "VisionEL_Advanced_Interface_C_R.dll";
        #region Dll对应方法

        /// <summary>
        /// Returns the tool through ref and also writes through ref int state. C# requires both to
        /// be definitely assigned by the caller before the call. The clsModeType default is copied
        /// into each call site at compile time, so changing it here only affects code recompiled
        /// against it.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_InitializeELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_InitializeELTool_Advanced_T(
            DalreNo_Structure_String toolName, 
            string work_dir, int kernal, ref int state, 
            ref DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELClsModeType_Advanced clsModeType = DalreNo_Enum_ELClsModeType_Advanced.MULTIPLE_CLASSIFIER_0);

        /// <summary>
        /// Takes the tool by value, like most imports here. Only InitializeELTool and ReleaseELTool
        /// take it by ref, so only those two can hand a changed tool value back to the caller. No
        /// CharSet is given, so modelPath uses the DllImport default string marshalling, as does
        /// every string parameter in this class.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_SaveELToolModel_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SaveELToolModel_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, 
            string modelPath);

        /// <summary>
        /// Takes a class index, a uuid string and a data type enum together with the logger. Every
        /// extern with a logFunc parameter uses the same delegate type,
        /// BasicFunctions.LogFunctions, which the runtime marshals as a native function pointer.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_AddDatasELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AddDatasELTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, 
            int clsIndex,
            string uuid,
            DalreNo_Enum_ELDataType_Advanced dataType,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Model type and output path are passed by value. Progress for this work is read through a
        /// separate import, GetTrainProgressELTool, rather than through this call's return value.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_TrainELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_TrainELTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, 
            DalreNo_Enum_ELToolModelType_Advanced modelType, 
            string outputPath,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The input and output model paths are separate strings, so the model read and the model
        /// written can be given different locations.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_UpdateTrainELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_UpdateTrainELTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            string input_modelPath, string output_modelPath,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Takes a class index and an output model path; the detection counterpart further down
        /// takes label_id in the same position.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_RemoveModelLabelELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveModelLabelELTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, 
            int clsIndex, string output_modelPath,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// progress is ref float, so the caller supplies a variable that the native call
        /// overwrites; the int return is kept separate from that value.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetTrainProgressELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainProgressELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float progress, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The order here is ref count then out pointer. GetThumbnailsELTool uses out pointer then
        /// ref count, so argument lists must not be copied between the two. load_images has no
        /// MarshalAs and is sent as a four-byte Win32 BOOL, as is every bool in this class.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetTrainDatasetsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainDatasetsELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref int train_num, out IntPtr imgdatas, bool load_images, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Returns a count and buffer pointer in the same shape as GetTrainDatasetsELTool.
        /// ReleaseELToolModelDatas takes exactly that pointer-and-count pair. The two bools
        /// load_imgs and isVisualize_Data are adjacent, so swapping them at a call site still
        /// compiles.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_LoadModelELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_LoadModelELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            string modelPath, bool load_imgs, bool isVisualize_Data,
            ref int train_num, out IntPtr imgdatas, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Takes only the tool and logger; unlike the by-uuid variant below it has no save flag or
        /// path.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_RemoveTrainDatasetsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveTrainDatasetsELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// save_model and save_modelPath travel together. The path argument is always passed
        /// whatever the flag is, so callers supply a string in both cases.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            string uuid, bool save_model, string save_modelPath,BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Same uuid-plus-save pattern as the removal call above, with an int label_id inserted
        /// before the save flag.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            string uuid, int label_id, bool save_model, string save_modelPath, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// threshold goes by value here; GetUnsupervisedThreshold reads the value back through a
        /// ref float.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_SetUnsupervisedThreshold_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetUnsupervisedThreshold_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            float threshold, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Receives no image and no result parameter. AssignELToolImg is the only import here that
        /// takes an input image, and GetELToolResults is the one that returns a result handle.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ELToolInfer_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ELToolInfer_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The out pointer comes before the ref count here, the reverse of GetTrainDatasetsELTool.
        /// thumbnail_num is ref, so it must be initialised before the call.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetThumbnailsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetThumbnailsELTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            out IntPtr imgdatas, ref int thumbnail_num, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// roiImg is passed by ref so the native side can fill the caller's DalreNo_Structure_Image
        /// in place. isInferState is a plain bool marshalled as a four-byte BOOL.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetELToolROIImg_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetELToolROIImg_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool, bool isInferState, 
            ref DalreNo_Structure_Image roiImg, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The value comes back through ref float rather than through the return value, which stays
        /// the int every import here returns.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetUnsupervisedThreshold_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetUnsupervisedThreshold_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float threshold, BasicFunctions.LogFunctions logFunc);
            
        /// <summary>
        /// inputImg is passed by ref, so the native function receives the address of the caller's
        /// struct. Its managed layout must match the layout the library reads.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_AssignELToolImg_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AssignELToolImg_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref DalreNo_Structure_Image inputImg, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// resultHandle is a 64-bit long written through ref. It is opaque on the managed side, and
        /// the only import that accepts it again is ReleaseELToolResults.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetELToolResults_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetELToolResults_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref long resultHandle, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Unlike every other import here, this takes neither the tool nor a logger, only the tool
        /// type enum and the long handle. The caller must therefore keep track of which tool type
        /// produced each handle.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ReleaseELToolResults_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELToolResults_Advanced_T(
            DalreNo_Enum_ELToolType_Advanced toolType, long resultHandle);
        
        /// <summary>
        /// Accepts the pointer-and-count pair returned by LoadModelELTool or
        /// GetTrainDatasetsELTool. The caller must keep the train_num from the call that produced
        /// imgdatasPtr and pass it back alongside the pointer.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ReleaseELToolModelDatas_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELToolModelDatas_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgdatasPtr,
            int train_num, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// The only import here that returns void and takes the tool by ref. This lets the native
        /// side write to the caller's tool value during the call.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ReleaseELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern void DalreNo_Function_ReleaseELTool_Advanced_T(ref DalreNo_Structure_ELToolPtr_Advanced tool);
        
        //EL目标检测
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_AddDatasELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AddDatasELDetTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, string labels, 
            DalreNo_Enum_ELDataType_Advanced dataType, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Same shape as TrainELTool, with an extra precision type enum between the model type and
        /// the output path.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_TrainELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_TrainELDetTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELToolModelType_Advanced modelType, DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            string outputPath, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Same input/output path pair as UpdateTrainELTool. The parameter names differ, but
        /// marshalling depends only on order and types.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_UpdateTrainELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_UpdateTrainELDetTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            string inputModelPath, string outputModelPath, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Takes label_id where RemoveModelLabelELTool takes clsIndex; both are plain ints passed
        /// by value.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_RemoveModelCategoryELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveModelCategoryELDetTool_Advanced_T(DalreNo_Structure_ELToolPtr_Advanced tool,
            int label_id, string outputModelPath, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Same ref float progress contract as GetTrainProgressELTool, bound to the detection entry
        /// point.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_GetTrainProgressELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainProgressELDetTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, ref float progress,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The widest signature here. Besides modelPath and the IsReturnInfors flag, it returns two
        /// pointer-and-count pairs (trainNum with imgDatas, cfgNum with cfgs) and writes the model
        /// and precision types back through ref enums. trainNum, cfgNum, modelType and
        /// precisionType are ref and must be initialised by the caller. imgDatas and cfgs are out
        /// and need no initial value.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_LoadModelELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_LoadModelELDetTool_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath, bool IsReturnInfors, 
            ref int trainNum, out IntPtr imgDatas, out IntPtr cfgs, ref int cfgNum, 
            ref DalreNo_Enum_ELToolModelType_Advanced modelType, ref DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// cfgs is a string here, while LoadModelELDetTool returns cfgs as a raw IntPtr, so
        /// converting between the two forms is left to the caller. cfgNum and cross_overlap_ratio
        /// go by value.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_SetDetParameters_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetDetParameters_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, string cfgs, int cfgNum, float cross_overlap_ratio,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Like ELToolInfer it takes only the tool and the logger.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ELDetToolInfer_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ELDetToolInfer_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Takes both pointers and both counts from LoadModelELDetTool in the order imgDatas, cfgs,
        /// trainNum, cfgNum. That differs from the interleaved order in which the load call returns
        /// them.
        /// </summary>
        [DllImport(TrailDll, EntryPoint = "DalreNo_Function_ReleaseELDetToolModelDatas_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELDetToolModelDatas_Advanced_T(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgDatasPtr, IntPtr cfgsPtr,
            int trainNum, int cfgNum, BasicFunctions.LogFunctions logFunc);
        #endregion
        #region 正式与试用版切换
        /// <summary>
        /// Each declaration from here on repeats one _T import with the same EntryPoint, parameters
        /// and defaults, but binds OfficialDll. A change to a native signature must be made in both
        /// places. Otherwise the mismatch only appears for whichever IsOfficialLicense setting
        /// reaches the stale copy.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_InitializeELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_InitializeELTool_Advanced_R(
            DalreNo_Structure_String toolName, string work_dir, int kernal, ref int state,
            ref DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELClsModeType_Advanced clsModeType = DalreNo_Enum_ELClsModeType_Advanced.MULTIPLE_CLASSIFIER_0);

        /// <summary>
        /// Two-argument save with no logger, matching the _T form exactly.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_SaveELToolModel_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SaveELToolModel_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath);

        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_AddDatasELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AddDatasELTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, int clsIndex, string uuid,
            DalreNo_Enum_ELDataType_Advanced dataType, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Mirrors the _T training import parameter for parameter.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_TrainELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_TrainELTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, DalreNo_Enum_ELToolModelType_Advanced modelType, string outputPath,
            BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_UpdateTrainELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_UpdateTrainELTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            string input_modelPath, string output_modelPath, BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_RemoveModelLabelELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveModelLabelELTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, int clsIndex, string output_modelPath,
            BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Must keep progress as ref float, as the _T form does, so the wrapper can forward one
        /// variable to either branch.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetTrainProgressELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainProgressELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float progress, BasicFunctions.LogFunctions logFunc);

        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetTrainDatasetsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainDatasetsELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref int train_num, out IntPtr imgdatas, bool load_images, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Parameter layout matches LoadModelELTool_T, including the two adjacent bools and the
        /// ref/out pair at the end.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_LoadModelELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_LoadModelELTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath,
            bool load_imgs, bool isVisualize_Data, ref int train_num, out IntPtr imgdatas, BasicFunctions.LogFunctions logFunc);

        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_RemoveTrainDatasetsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveTrainDatasetsELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Same uuid, save flag and save path order as the _T declaration.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            string uuid, bool save_model, string save_modelPath, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// label_id (int) sits before save_model (bool) here as in the _T form; the wrapper relies
        /// on that order.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            string uuid, int label_id, bool save_model, string save_modelPath, BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_SetUnsupervisedThreshold_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetUnsupervisedThreshold_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            float threshold, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Infer import for OfficialDll, taking only the tool and logger.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ELToolInfer_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ELToolInfer_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Keeps the out-pointer-before-ref-count order of the _T thumbnail import.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetThumbnailsELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetThumbnailsELTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            out IntPtr imgdatas, ref int thumbnail_num, BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetELToolROIImg_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetELToolROIImg_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool, bool isInferState, 
            ref DalreNo_Structure_Image roiImg, BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetUnsupervisedThreshold_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetUnsupervisedThreshold_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float threshold, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// inputImg stays ref here too, so both branches receive the struct's address.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_AssignELToolImg_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AssignELToolImg_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref DalreNo_Structure_Image inputImg, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Writes the same 64-bit ref long as the _T form.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetELToolResults_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetELToolResults_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref long resultHandle, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Takes the tool type and handle only, like its _T counterpart.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ReleaseELToolResults_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELToolResults_Advanced_R(
            DalreNo_Enum_ELToolType_Advanced toolType, long resultHandle);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ReleaseELToolModelDatas_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELToolModelDatas_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgdatasPtr,
            int train_num, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Void and ref like the _T release, which is why its wrapper below needs an explicit
        /// return after calling it.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ReleaseELTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern void DalreNo_Function_ReleaseELTool_Advanced_R(ref DalreNo_Structure_ELToolPtr_Advanced tool);
        
        //EL目标检测
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_AddDatasELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_AddDatasELDetTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, string labels, 
            DalreNo_Enum_ELDataType_Advanced dataType, BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Precision type sits between model type and output path, as in the _T form.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_TrainELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_TrainELDetTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELToolModelType_Advanced modelType, DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            string outputPath, BasicFunctions.LogFunctions logFunc);
        
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_UpdateTrainELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_UpdateTrainELDetTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            string inputModelPath, string outputModelPath, BasicFunctions.LogFunctions logFunc);

        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_RemoveModelCategoryELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_RemoveModelCategoryELDetTool_Advanced_R(DalreNo_Structure_ELToolPtr_Advanced tool,
            int label_id, string outputModelPath, BasicFunctions.LogFunctions logFunc);

        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_GetTrainProgressELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_GetTrainProgressELDetTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, ref float progress,
            BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// Must stay in step with the _T declaration of LoadModelELDetTool, including the ref
        /// modifiers on both enums. Without ref, the enum value would be passed instead of its
        /// address and nothing could be written back.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_LoadModelELDetTool_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_LoadModelELDetTool_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath, bool IsReturnInfors, 
            ref int trainNum, out IntPtr imgDatas, out IntPtr cfgs, ref int cfgNum, 
            ref DalreNo_Enum_ELToolModelType_Advanced modelType, ref DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            BasicFunctions.LogFunctions logFunc);
        
        /// <summary>
        /// cfgs is a string and cfgNum an int, the same as the _T import.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_SetDetParameters_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_SetDetParameters_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, string cfgs, int cfgNum, float cross_overlap_ratio,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Detection infer for OfficialDll, tool and logger only.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ELDetToolInfer_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ELDetToolInfer_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Last import: two pointers then two counts, matching the _T release.
        /// </summary>
        [DllImport(OfficialDll, EntryPoint = "DalreNo_Function_ReleaseELDetToolModelDatas_Advanced", CallingConvention = CallingConvention.StdCall)]
        public static extern int DalreNo_Function_ReleaseELDetToolModelDatas_Advanced_R(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgDatasPtr, IntPtr cfgsPtr,
            int trainNum, int cfgNum, BasicFunctions.LogFunctions logFunc);
        #endregion

        /// <summary>
        /// Every wrapper from here on has one shape: if IsOfficialLicense is true it returns the _R
        /// call, otherwise the _T call, so exactly one native function runs per call. The
        /// clsModeType default is repeated here because defaults on the extern do not carry over to
        /// this method.
        /// </summary>
        public static int DalreNo_Function_InitializeELTool_Advanced(
            DalreNo_Structure_String toolName, string work_dir, int kernal, ref int state,
            ref DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELClsModeType_Advanced clsModeType = DalreNo_Enum_ELClsModeType_Advanced.MULTIPLE_CLASSIFIER_0)
        {
            // tool and state are forwarded by ref, so values written by whichever library runs
            // reach the caller's variables directly.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_InitializeELTool_Advanced_R(toolName, work_dir, kernal, ref state, ref tool, clsModeType);
            }
            return DalreNo_Function_InitializeELTool_Advanced_T(toolName, work_dir, kernal, ref state, ref tool, clsModeType);
        }

        /// <summary>
        /// No argument is checked or altered; modelPath goes straight to the chosen import.
        /// </summary>
        public static int DalreNo_Function_SaveELToolModel_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_SaveELToolModel_Advanced_R(tool, modelPath);
            }
            return DalreNo_Function_SaveELToolModel_Advanced_T(tool, modelPath);
        }

        public static int DalreNo_Function_AddDatasELTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, int clsIndex, string uuid,
            DalreNo_Enum_ELDataType_Advanced dataType, BasicFunctions.LogFunctions logFunc)
        {
            // clsIndex, uuid and dataType pass through unchanged; the int result of the chosen
            // library is returned as is.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_AddDatasELTool_Advanced_R(tool, clsIndex, uuid, dataType, logFunc);
            }
            return DalreNo_Function_AddDatasELTool_Advanced_T(tool, clsIndex, uuid, dataType, logFunc);
        }

        /// <summary>
        /// The flag is read when training is requested. A later progress query reads it again and
        /// goes to whichever library the flag names at that moment.
        /// </summary>
        public static int DalreNo_Function_TrainELTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, DalreNo_Enum_ELToolModelType_Advanced modelType, string outputPath,
            BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_TrainELTool_Advanced_R(tool, modelType, outputPath, logFunc);
            }
            return DalreNo_Function_TrainELTool_Advanced_T(tool, modelType, outputPath, logFunc);
        }

        /// <summary>
        /// The two paths are forwarded in their declared order, input first.
        /// </summary>
        public static int DalreNo_Function_UpdateTrainELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            string input_modelPath, string output_modelPath, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_UpdateTrainELTool_Advanced_R(tool, input_modelPath, output_modelPath, logFunc);
            }
            return DalreNo_Function_UpdateTrainELTool_Advanced_T(tool, input_modelPath, output_modelPath, logFunc);
        }

        /// <summary>
        /// clsIndex and output_modelPath are forwarded without validation.
        /// </summary>
        public static int DalreNo_Function_RemoveModelLabelELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            int clsIndex, string output_modelPath, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_RemoveModelLabelELTool_Advanced_R(tool, clsIndex, output_modelPath, logFunc);
            }
            return DalreNo_Function_RemoveModelLabelELTool_Advanced_T(tool, clsIndex, output_modelPath, logFunc);
        }

        /// <summary>
        /// progress is forwarded by ref, so the float written by the native call lands in the
        /// caller's variable.
        /// </summary>
        public static int DalreNo_Function_GetTrainProgressELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float progress, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetTrainProgressELTool_Advanced_R(tool, ref progress, logFunc);
            }
            return DalreNo_Function_GetTrainProgressELTool_Advanced_T(tool, ref progress, logFunc);
        }

        /// <summary>
        /// The out imgdatas is assigned by the extern call in either branch. This satisfies the C#
        /// rule that an out parameter is set before the method returns.
        /// </summary>
        public static int DalreNo_Function_GetTrainDatasetsELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref int train_num, out IntPtr imgdatas, bool load_images, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetTrainDatasetsELTool_Advanced_R(tool, ref train_num, out imgdatas, load_images, logFunc);
            }
            return DalreNo_Function_GetTrainDatasetsELTool_Advanced_T(tool, ref train_num, out imgdatas, load_images, logFunc);
        }

        /// <summary>
        /// Forwards seven arguments in the imports' order. Reordering load_imgs and
        /// isVisualize_Data here would swap them silently because both are bool.
        /// </summary>
        public static int DalreNo_Function_LoadModelELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            string modelPath, bool load_imgs, bool isVisualize_Data,
            ref int train_num, out IntPtr imgdatas, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_LoadModelELTool_Advanced_R(tool, modelPath, load_imgs, isVisualize_Data, ref train_num, out imgdatas, logFunc);
            }
            return DalreNo_Function_LoadModelELTool_Advanced_T(tool, modelPath, load_imgs, isVisualize_Data, ref train_num, out imgdatas, logFunc);
        }

        /// <summary>
        /// Only the tool and the logger are passed on.
        /// </summary>
        public static int DalreNo_Function_RemoveTrainDatasetsELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_RemoveTrainDatasetsELTool_Advanced_R(tool, logFunc);
            }
            return DalreNo_Function_RemoveTrainDatasetsELTool_Advanced_T(tool, logFunc);
        }

        /// <summary>
        /// save_model and save_modelPath are passed through as given, whatever the flag's value.
        /// </summary>
        public static int DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string uuid, bool save_model, string save_modelPath, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced_R(tool, uuid, save_model, save_modelPath, logFunc);
            }
            return DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced_T(tool, uuid, save_model, save_modelPath, logFunc);
        }

        /// <summary>
        /// Six arguments forwarded positionally; label_id and save_model have different types, so a
        /// swap here would fail to compile.
        /// </summary>
        public static int DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string uuid, int label_id, bool save_model,
            string save_modelPath, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced_R(tool, uuid, label_id, save_model, save_modelPath, logFunc);
            }
            return DalreNo_Function_SetTrainDatasetLabelByUUIDELTool_Advanced_T(tool, uuid, label_id, save_model, save_modelPath, logFunc);
        }

        /// <summary>
        /// threshold is forwarded by value, so the caller's float is not changed by this call.
        /// </summary>
        public static int DalreNo_Function_SetUnsupervisedThreshold_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, float threshold, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_SetUnsupervisedThreshold_Advanced_R(tool, threshold, logFunc);
            }
            return DalreNo_Function_SetUnsupervisedThreshold_Advanced_T(tool, threshold, logFunc);
        }

        /// <summary>
        /// Example: if an image is assigned while the flag is false and the flag is set to true
        /// before this call, the assign goes to TrailDll and this infer goes to OfficialDll.
        /// </summary>
        public static int DalreNo_Function_ELToolInfer_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_ELToolInfer_Advanced_R(tool, logFunc);
            }
            return DalreNo_Function_ELToolInfer_Advanced_T(tool, logFunc);
        }

        /// <summary>
        /// Keeps the out-then-ref order of the imports when forwarding.
        /// </summary>
        public static int DalreNo_Function_GetThumbnailsELTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            out IntPtr imgdatas, ref int thumbnail_num, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetThumbnailsELTool_Advanced_R(tool, out imgdatas, ref thumbnail_num, logFunc);
            }
            return DalreNo_Function_GetThumbnailsELTool_Advanced_T(tool, out imgdatas, ref thumbnail_num, logFunc);
        }

        /// <summary>
        /// roiImg is forwarded by ref, so the struct the native call fills is the caller's own
        /// variable.
        /// </summary>
        public static int DalreNo_Function_GetELToolROIImg_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool, bool isInferState, 
            ref DalreNo_Structure_Image roiImg, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetELToolROIImg_Advanced_R(tool, isInferState, ref roiImg, logFunc);
            }
            return DalreNo_Function_GetELToolROIImg_Advanced_T(tool, isInferState, ref roiImg, logFunc);
        }

        /// <summary>
        /// threshold is forwarded by ref and comes back filled by whichever library runs.
        /// </summary>
        public static int DalreNo_Function_GetUnsupervisedThreshold_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref float threshold, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetUnsupervisedThreshold_Advanced_R(tool, ref threshold, logFunc);
            }
            return DalreNo_Function_GetUnsupervisedThreshold_Advanced_T(tool, ref threshold, logFunc);
        }

        /// <summary>
        /// inputImg is forwarded by ref, so no copy of the image struct is made in this wrapper.
        /// </summary>
        public static int DalreNo_Function_AssignELToolImg_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref DalreNo_Structure_Image inputImg, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_AssignELToolImg_Advanced_R(tool, ref inputImg, logFunc);
            }
            return DalreNo_Function_AssignELToolImg_Advanced_T(tool, ref inputImg, logFunc);
        }

        /// <summary>
        /// Example: with the flag true, OfficialDll fills resultHandle. If the flag is then set to
        /// false, the next release call hands that handle to TrailDll, because nothing here stores
        /// its origin.
        /// </summary>
        public static int DalreNo_Function_GetELToolResults_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            ref long resultHandle, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetELToolResults_Advanced_R(tool, ref resultHandle, logFunc);
            }
            return DalreNo_Function_GetELToolResults_Advanced_T(tool, ref resultHandle, logFunc);
        }

        /// <summary>
        /// Selects the library by the flag at this call, not by the library that produced
        /// resultHandle.
        /// </summary>
        public static int DalreNo_Function_ReleaseELToolResults_Advanced(DalreNo_Enum_ELToolType_Advanced toolType, long resultHandle)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_ReleaseELToolResults_Advanced_R(toolType, resultHandle);
            }
            return DalreNo_Function_ReleaseELToolResults_Advanced_T(toolType, resultHandle);
        }

        /// <summary>
        /// imgdatasPtr and train_num are passed on unchanged; the caller is responsible for pairing
        /// them with the call that produced them.
        /// </summary>
        public static int DalreNo_Function_ReleaseELToolModelDatas_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgdatasPtr,
            int train_num, BasicFunctions.LogFunctions logFunc)
        {
            if (IsOfficialLicense)
            {
                return DalreNo_Function_ReleaseELToolModelDatas_Advanced_R(tool, imgdatasPtr, train_num, logFunc);
            }
            return DalreNo_Function_ReleaseELToolModelDatas_Advanced_T(tool, imgdatasPtr, train_num, logFunc);
        }

        public static void DalreNo_Function_ReleaseELTool_Advanced(ref DalreNo_Structure_ELToolPtr_Advanced tool)
        {
            if (IsOfficialLicense)
            {
                DalreNo_Function_ReleaseELTool_Advanced_R(ref tool);
                // The wrapper returns void, so this explicit return is what stops control falling
                // through to the _T release on the same tool.
                return;
            }
            DalreNo_Function_ReleaseELTool_Advanced_T(ref tool);
        }
        
        //EL目标检测
        public static int DalreNo_Function_AddDatasELDetTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string labels, 
            DalreNo_Enum_ELDataType_Advanced dataType, BasicFunctions.LogFunctions logFunc)
        {
            // labels is forwarded as one string together with the data type enum.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_AddDatasELDetTool_Advanced_R(tool, labels, dataType, logFunc);
            }
            return DalreNo_Function_AddDatasELDetTool_Advanced_T(tool, labels, dataType, logFunc);
        }

        public static int DalreNo_Function_TrainELDetTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            DalreNo_Enum_ELToolModelType_Advanced modelType, DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            string outputPath, BasicFunctions.LogFunctions logFunc)
        {
            // Forwards the precision type in the position both detection training imports expect.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_TrainELDetTool_Advanced_R(tool, modelType, precisionType, outputPath, logFunc);
            }
            return DalreNo_Function_TrainELDetTool_Advanced_T(tool, modelType, precisionType, outputPath, logFunc);
        }

        public static int DalreNo_Function_UpdateTrainELDetTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string inputModelPath, string outputModelPath,
            BasicFunctions.LogFunctions logFunc)
        {
            // Same forwarding as UpdateTrainELTool, bound to the detection imports.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_UpdateTrainELDetTool_Advanced_R(tool, inputModelPath, outputModelPath, logFunc);
            }
            return DalreNo_Function_UpdateTrainELDetTool_Advanced_T(tool, inputModelPath, outputModelPath, logFunc);
        }

        public static int DalreNo_Function_RemoveModelCategoryELDetTool_Advanced(DalreNo_Structure_ELToolPtr_Advanced tool,
            int label_id, string outputModelPath, BasicFunctions.LogFunctions logFunc)
        {
            // label_id and outputModelPath are forwarded unchanged.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_RemoveModelCategoryELDetTool_Advanced_R(tool, label_id, outputModelPath, logFunc);
            }
            return DalreNo_Function_RemoveModelCategoryELDetTool_Advanced_T(tool, label_id, outputModelPath, logFunc);
        }

        public static int DalreNo_Function_GetTrainProgressELDetTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, ref float progress,
            BasicFunctions.LogFunctions logFunc)
        {
            // progress is forwarded by ref as in the classification progress wrapper.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_GetTrainProgressELDetTool_Advanced_R(tool, ref progress, logFunc);
            }
            return DalreNo_Function_GetTrainProgressELDetTool_Advanced_T(tool, ref progress, logFunc);
        }

        public static int DalreNo_Function_LoadModelELDetTool_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string modelPath, bool IsReturnInfors,
            ref int trainNum, out IntPtr imgDatas, out IntPtr cfgs, ref int cfgNum, 
            ref DalreNo_Enum_ELToolModelType_Advanced modelType, ref DalreNo_Enum_ELDetToolPrecisionType_Advanced precisionType,
            BasicFunctions.LogFunctions logFunc)
        {
            // All ten arguments are forwarded with their ref and out modifiers in the same
            // positions. Both branches assign imgDatas and cfgs, as C# requires for out
            // parameters.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_LoadModelELDetTool_Advanced_R(tool, modelPath, IsReturnInfors, 
                    ref trainNum, out imgDatas, out cfgs, ref cfgNum, ref modelType, ref precisionType, logFunc);
            }
            return DalreNo_Function_LoadModelELDetTool_Advanced_T(tool, modelPath, IsReturnInfors, 
                ref trainNum, out imgDatas, out cfgs, ref cfgNum, ref modelType, ref precisionType, logFunc);
        }

        public static int DalreNo_Function_SetDetParameters_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, string cfgs, int cfgNum, float cross_overlap_ratio,
            BasicFunctions.LogFunctions logFunc)
        {
            // cfgs, cfgNum and cross_overlap_ratio are forwarded by value.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_SetDetParameters_Advanced_R(tool, cfgs, cfgNum, cross_overlap_ratio, logFunc);
            }
            return DalreNo_Function_SetDetParameters_Advanced_T(tool, cfgs, cfgNum, cross_overlap_ratio, logFunc);
        }

        public static int DalreNo_Function_ELDetToolInfer_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc)
        {
            // Detection infer follows the same single-branch dispatch as the classification infer
            // wrapper.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_ELDetToolInfer_Advanced_R(tool, logFunc);
            }
            return DalreNo_Function_ELDetToolInfer_Advanced_T(tool, logFunc);
        }

        public static int DalreNo_Function_ReleaseELDetToolModelDatas_Advanced(
            DalreNo_Structure_ELToolPtr_Advanced tool, IntPtr imgDatasPtr, IntPtr cfgsPtr,
            int trainNum, int cfgNum, BasicFunctions.LogFunctions logFunc)
        {
            // As with every wrapper, the flag at this call picks the library, with no record of
            // where imgDatasPtr and cfgsPtr came from.
            if (IsOfficialLicense)
            {
                return DalreNo_Function_ReleaseELDetToolModelDatas_Advanced_R(tool, imgDatasPtr, cfgsPtr, trainNum, cfgNum, logFunc);
            }
            return DalreNo_Function_ReleaseELDetToolModelDatas_Advanced_T(tool, imgDatasPtr, cfgsPtr, trainNum, cfgNum, logFunc);
        }

    }
}
