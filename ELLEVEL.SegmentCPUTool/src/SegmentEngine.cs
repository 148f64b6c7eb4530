/*
 * Wraps a native segmentation library through P/Invoke and turns its raw result memory into
 * managed SegmentResult objects. The constructor checks CPU support, the companion DLLs and the
 * model file, then creates a native engine handle. SegmentFunction passes that handle and the
 * shared ThresholdImg field to SegmentMat. ConvertResult walks the returned buffer by fixed byte
 * offsets, copies every block and frees the buffer itself. Dispose releases the engine with the
 * same ThresholdImg and clears the handle, so it must come after all segmentation calls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

// OPENCV VERSION
namespace ELLEVEL
{
    public class SegmentEngine : IDisposable
    {
        //instantiates model and CPU parameters

        [DllImport("ELLEVEL-Segment.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal extern static IntPtr Initialize(String seg_modelPath, SegmentParameter parameter);

        [DllImport("ELLEVEL-Segment.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal extern static int SegmentMat(IntPtr engine, DCCKDL_IMAGE img, int areaThreshold, out IntPtr result, ref DCCKDL_IMAGE thresholdImg);

        [DllImport("ELLEVEL-Segment.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeEngine(IntPtr enginePtr, DCCKDL_IMAGE thresholdImg);

        //Free segment_result created by detection function
        [DllImport("ELLEVEL-Segment.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeSegmentResult(IntPtr intPtr);

        // 判断是否支持当前CPU环境
        [DllImport("ELLEVEL-Segment.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int ISCPUSupport();

        /// <summary>
        /// Native engine handle from Initialize; IntPtr.Zero means Dispose has nothing to free.
        /// </summary>
        private IntPtr Engine;
        /// <summary>
        /// Passed by ref to each SegmentMat call, so the native side can update it, and later
        /// handed to FreeEngine when the engine is disposed.
        /// </summary>
        public DCCKDL_IMAGE ThresholdImg;

        public SegmentEngine(String model_path, SegmentParameter parameter)
        {
            // Runs before any file checks, so an unsupported CPU is reported first; a zero or
            // negative return counts as unsupported.
            if (ISCPUSupport() <= 0)
                throw new NotSupportedException("不存在支持当前CPU运行DLL，请检查！");

            this.CheckLibFiles();
            // Check if model_path is a given path
            if (!File.Exists(model_path))
                throw new FileNotFoundException(model_path);

            // If Initialize returns IntPtr.Zero, Dispose later skips FreeEngine.
            this.Engine = Initialize(model_path, parameter);
        }

        public SegmentResult SegmentFunction(DCCKDL_IMAGE img, int areaThreshold)
        {
            // A zero width is the only emptiness test made on the image.
            if (img.Width == 0)
                throw new ArgumentNullException("DCCKDL_IMAGE.Width==0,image is nullptr");

            // A zero error code is treated as no blocks; any other value means ptrResult holds a
            // buffer that ConvertResult parses and frees.
            int errorCode = SegmentMat(this.Engine, img, areaThreshold,
                                            out var ptrResult, ref ThresholdImg);

           if (errorCode == 0)
                return new SegmentResult();  //No segments added so segmentblock is empty
           else
                return ConvertResult(ptrResult);
        }

        /// <summary>
        /// c++ result to list of segment block- for image processing
        /// </summary>
        /// <param name="ptrResult"></param>
        /// <returns></returns>
        private SegmentResult ConvertResult(IntPtr ptrResult)
        {
            if (ptrResult == IntPtr.Zero) // no blocks detected
                return new SegmentResult();
            else
            {
                SegmentResult segmentResult = new SegmentResult();

                IntPtr ptrStruct = ptrResult;
                // If reading throws, the exception is dropped and the blocks added so far are
                // kept; the finally block always frees the native buffer through its original
                // address, held in ptrStruct.
                try
                {
                    // Buffer header: a 4-byte block count followed directly, with no padding, by
                    // the pointer to the block array.
                    int length = (int)Marshal.PtrToStructure(ptrResult, typeof(int)); // Select the size of int type memory to store the length of the PtrBlockResult array obtained from the C++ method
                    ptrResult += 4;
                    IntPtr pSegBlock = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));// Select the size of IntPtr type memory to store the memory address of the PtrBlockResult array obtained from the C++ method
                    ptrResult = pSegBlock; // Starting address
                    for (int i = 0; i < length; i++)
                    {
                        SegmentBlock segmentBlock = new SegmentBlock();
                        // Each block starts with an 8-byte pointer to an ANSI label string, so the
                        // step of 8 assumes 64-bit pointers.
                        IntPtr ptemp = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                        string s = Marshal.PtrToStringAnsi(ptemp);
                        segmentBlock.ClassLabel = s;
                        ptrResult += 8;
                        // The centroid is two floats, 8 bytes; Area and Perimeter then take 4
                        // bytes each.
                        SegmentCentroidPoint centroidPoint = (SegmentCentroidPoint)Marshal.PtrToStructure(ptrResult, typeof(SegmentCentroidPoint));
                        segmentBlock.CenterPoint = centroidPoint;
                        ptrResult += Marshal.SizeOf(typeof(SegmentCentroidPoint));
                        int Area = (int)Marshal.PtrToStructure(ptrResult, typeof(int));
                        segmentBlock.Area = Area;
                        ptrResult += 4;
                        int Perimeter = (int)Marshal.PtrToStructure(ptrResult, typeof(int));
                        segmentBlock.Perimeter = Perimeter;
                        ptrResult += 4;

                        // Perimeter is the number of valid points read here, each 8 bytes as two
                        // ints.
                        for (int j = 0; j < Perimeter; j++)
                        {
                            SegmentPerimeterPoint perimeterPoint = (SegmentPerimeterPoint)Marshal.PtrToStructure(ptrResult, typeof(SegmentPerimeterPoint));
                            segmentBlock.PerimeterPoints.Add(new SegmentPerimeterPoint(perimeterPoint.pX, perimeterPoint.pY));
                            ptrResult += Marshal.SizeOf(typeof(SegmentPerimeterPoint));
                        }

                        // Each block reserves a fixed array of 19999 points, so the unused tail is
                        // skipped; for Perimeter 3, three points are read and 19996 skipped,
                        // making every block 8+8+4+4+19999*8 = 160016 bytes.
                        for (int k = 0; k < 19999 - Perimeter; k++)
                        {
                            ptrResult += Marshal.SizeOf(typeof(SegmentPerimeterPoint));
                        }

                        segmentResult.segmentBlocks.Add(segmentBlock);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    //Free c++ result ptr
                    FreeSegmentResult(ptrStruct);
                }

                // Blocks are returned in the reverse of their native order.
                segmentResult.segmentBlocks.Reverse();
                return segmentResult;
            }
        }

        private void CheckLibFiles()
        {
            // Check required dll files in the assembly folder
            String assemblyDirectory = Assembly.GetExecutingAssembly().Location;
            assemblyDirectory = Path.GetDirectoryName(assemblyDirectory);
            // Makes sure there is exactly one trailing backslash before file names are appended.
            assemblyDirectory = assemblyDirectory.TrimEnd('\\') + "\\";
            // Each name must sit next to the executing assembly; the first one that is absent is
            // thrown as a FileNotFoundException carrying only the bare name.
            String[] files = new String[] { "ELLEVEL-EncDec.dll", "onnxruntime.dll", "opencv_world455.dll", "concrt140.dll", "vcruntime140.dll" };
            foreach (String file in files)
            {
                if (!File.Exists(assemblyDirectory + file))
                    throw new FileNotFoundException(file);
            }
        }

        public void Dispose()
        {
            // Repeated Dispose calls do nothing, because the handle is cleared after the first
            // release.
            if (this.Engine == IntPtr.Zero)
                return;
            FreeEngine(this.Engine, ThresholdImg);
            this.Engine = IntPtr.Zero;
        }
    }
}
