/*
 * Binds the shape-alignment routines exported by align64.dll: instance create, config, process and
 * release, pattern file read and write, training thresholds and edges, drawing into caller images,
 * and model size queries by file name. Each function returns an int, and most outputs come back
 * through ref arguments. The IntPtr filled by bradadexAlignCreate is the first argument of the
 * instance calls, while bradadexAlignCalcMemSize, bradadexAlignGetVersion and the two model size
 * calls take no handle.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;
using BelreTra.ShapeMatching.Params;
namespace BelreTra.ShapeMatching
{
    internal class ShapeMatchingApi
    {
        private const string dllName = "align64.dll";

        [DllImport(dllName, EntryPoint = "bradadexAlignCreate")]
        public static extern int bradadexAlignCreate(ref IntPtr handle, ref BradadexAlignChannelParam param);

        /// <summary>
        /// Takes only the channel parameters, so it can be called before any instance exists.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexAlignCalcMemSize")]
        public static extern int bradadexAlignCalcMemSize(ref BradadexAlignChannelParam param);

        [DllImport(dllName, EntryPoint = "bradadexAlignSetConfig")]
        public static extern int bradadexAlignSetConfig(IntPtr handle, ref BradadexAlignConfigParam param);
        
        [DllImport(dllName, EntryPoint = "bradadexAlignGetConfig")]
        public static extern int bradadexAlignGetConfig(IntPtr handle, ref BradadexAlignConfigParam param);

        [DllImport(dllName, EntryPoint = "bradadexAlignProcess")]
        public static extern int bradadexAlignProcess(IntPtr handle, ref BradadexAlignProcessParam param, ref BradadexAlignProcessResult result);

        /// <summary>
        /// Unlike the find-line and caliper version calls, this one takes no handle argument.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexAlignGetVersion")]
        public static extern int bradadexAlignGetVersion(ref IntPtr version);
        
        [DllImport(dllName, EntryPoint = "bradadexAlignRelease")]
        public static extern int bradadexAlignRelease(ref IntPtr handle);

        /// <summary>
        /// fileName uses DllImport's default string marshaling, which is ANSI because no CharSet is
        /// set.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexReadPatternParam")]
        public static extern int bradadexReadPatternParam(IntPtr handle, string fileName);

        [DllImport(dllName, EntryPoint = "bradadexWritePatternParam")]
        public static extern int bradadexWritePatternParam(IntPtr handle, string fileName);


        /// <summary>
        /// roi is passed by value while both images go by reference; edgeThresh and compThresh are
        /// passed by reference so the library can write them.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexGetTrainingThresh")]
        public static extern int bradadexGetTrainingThresh(IntPtr handle, ref BradadexImageStruct image, ref BradadexImageStruct mask, BradadexRect roi, ref int edgeThresh, ref int compThresh);

        /// <summary>
        /// The last argument is an int flag named subpixel; the wrapper always passes 0.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexGetPatternTrainingEdge")]
        public static extern int bradadexGetPatternTrainingEdge(IntPtr handle, ref BradadexImageStruct image, ref BradadexImageStruct mask, BradadexRect roi, ref BradadexAlignPatternEdge edge, int subpixel);

        [DllImport(dllName, EntryPoint = "bradadexGetPatternModelEdge")]
        public static extern int bradadexGetPatternModelEdge(IntPtr handle, ref BradadexAlignPatternEdge edge);

        [DllImport(dllName, EntryPoint = "bradadexDrawTrainingEdge")]
        public static extern int bradadexDrawTrainingEdge(IntPtr handle, ref BradadexImageStruct image, ref BradadexImageStruct mask, BradadexRect roi, ref BradadexImageStruct drawImage);

        [DllImport(dllName, EntryPoint = "bradadexDrawShapeModel")]
        public static extern int bradadexDrawShapeModel(IntPtr handle, ref BradadexImageStruct drawImage);

        [DllImport(dllName, EntryPoint = "bradadexGetPatternMatchingEdge")]
        public static extern int bradadexGetPatternMatchingEdge(IntPtr handle, ref BradadexAlignPatternEdge edge);

        /// <summary>
        /// param is a raw IntPtr rather than a typed struct, so the caller must allocate the memory
        /// and lay it out itself.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexGetPatternExpertParams")]
        public static extern int bradadexGetPatternExpertParams(IntPtr handle, IntPtr param, int index);

        [DllImport(dllName, EntryPoint = "bradadexDrawPatternPyramidEdge")]
        public static extern int bradadexDrawPatternPyramidEdge(IntPtr handle, ref BradadexImageStruct mvpimage);
        
        /// <summary>
        /// fileNames is a raw IntPtr paired with the count nModel, whereas the write call below
        /// takes one string and a modelID.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexReadMultiPatternParam")]
        public static extern int bradadexReadMultiPatternParam(IntPtr handle, IntPtr fileNames, int nModel);

        [DllImport(dllName, EntryPoint = "bradadexWriteMultiPatternParam")]
        public static extern int bradadexWriteMultiPatternParam(IntPtr handle, string fileNames, int modelID);

        /// <summary>
        /// Both size queries take only a file name and no handle, and they are internal rather than
        /// public.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexAlignGetModelWidth")]
        internal static extern int bradadexAlignGetModelWidth(string fileName);

        [DllImport(dllName, EntryPoint = "bradadexAlignGetModelHeight")]
        internal static extern int bradadexAlignGetModelHeight(string fileName);
    }
}
