/*
 * Wraps a native segmentation library behind a disposable engine object. The constructor checks
 * CPU support, required DLLs and the model file, then keeps the handle returned by Initialize.
 * SegmentFunction passes that handle and an image to SegmentMat, and ConvertResult copies the
 * native result buffer into managed SegmentBlock objects before freeing it. Dispose releases the
 * handle once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ELLEVEL.Properties;

namespace ELLEVEL
{
    /// <summary>
    /// One segmented region copied out of the native result; Perimeter holds the contour point
    /// count, which matches the number of entries in PerimeterPoints.
    /// </summary>
    public class SegmentBlock
    {
        public string ClassLabel { get; set; }
        public int Area { get; set; }
        public int Perimeter { get; set; }
        public SegmentCentroidPoint CenterPoint { get; set; } = new SegmentCentroidPoint();
        public List<SegmentPerimeterPoint> PerimeterPoints { get; set; } = new List<SegmentPerimeterPoint>();
    }

    public class SegmentEngine : IDisposable
    {
        /// <summary>
        /// Native engine handle from Initialize; it is zero after Dispose, which keeps FreeEngine
        /// from running twice.
        /// </summary>
        private IntPtr Engine;

        [DllImport("ELLEVEL-SegmentGPU.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern IntPtr Initialize(string seg_modelPath, SegmentParameter parameter);

        [DllImport("ELLEVEL-SegmentGPU.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int SegmentMat(IntPtr engine,
            DCCKDL_IMAGE img,
            int areaThreshold,
            out IntPtr result);

        [DllImport("ELLEVEL-SegmentGPU.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeEngine(IntPtr enginePtr);

        [DllImport("ELLEVEL-SegmentGPU.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeSegmentResult(IntPtr intPtr);

        [DllImport("ELLEVEL-SegmentGPU.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int ISCPUSupport();

        /// <summary>
        /// The checks run before Initialize, so a missing DLL or model file raises a managed
        /// exception instead of a native load failure.
        /// </summary>
        public SegmentEngine(string model_path, SegmentParameter parameter)
        {
            if (ISCPUSupport() <= 0) throw new NotSupportedException(Resources.ResourceManager.GetString("NotSupportError", Resources.Culture));
            CheckLibFiles();
            if (!File.Exists(model_path)) throw new FileNotFoundException(model_path);
            Engine = Initialize(model_path, parameter);
        }

        public SegmentResult SegmentFunction(DCCKDL_IMAGE img, int areaThreshold)
        {
            if (img.Width == 0) throw new ArgumentNullException(Resources.ResourceManager.GetString("ArgumentError", Resources.Culture));
            // A nonzero return counts as success here; any other value gives an empty result
            // without reading the output pointer.
            var res = SegmentMat(Engine, img, areaThreshold, out var intPtr);
            if (res != 0)
            {
                var res1 = ConvertResult(intPtr);
                return res1;
            }

            return new SegmentResult();
        }

        /// <summary>
        /// Reads the buffer as an int block count at offset 0 and a pointer to the first block at
        /// offset 4. Each block holds an 8-byte label pointer, a centroid, an int area, an int
        /// perimeter count, then a fixed array of 19999 point slots. With 3 perimeter points, 3
        /// slots are read and 19996 skipped, so the next block starts at the same stride.
        /// </summary>
        private SegmentResult ConvertResult(IntPtr ptrResult)
        {
            if (ptrResult == IntPtr.Zero) return new SegmentResult();

            SegmentResult segmentResult = new SegmentResult();
            // The buffer start is kept because ptrResult is advanced while reading, and
            // FreeSegmentResult needs the original address.
            var pTemp = ptrResult;
            try
            {
                var blocksCount = (int)Marshal.PtrToStructure(ptrResult, typeof(int));
                ptrResult += 4;
                var ptr = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                ptrResult = ptr;
                for (int j = 0; j < blocksCount; j++)
                {
                    SegmentBlock segmentDetail = new SegmentBlock();
                    var classLabelPtr = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                    var classLabel = Marshal.PtrToStringAnsi(classLabelPtr);
                    segmentDetail.ClassLabel = classLabel;
                    // Steps over the label pointer; this offset assumes 8-byte pointers.
                    ptrResult += 8;
                    var centroidPoint = (SegmentCentroidPoint)Marshal.PtrToStructure(ptrResult, typeof(SegmentCentroidPoint));
                    segmentDetail.CenterPoint = centroidPoint;
                    ptrResult += Marshal.SizeOf(typeof(SegmentCentroidPoint));
                    var blockArea = (int)Marshal.PtrToStructure(ptrResult, typeof(int));
                    segmentDetail.Area = blockArea;
                    ptrResult += 4;
                    var blockPerimeter = (int)Marshal.PtrToStructure(ptrResult, typeof(int));
                    segmentDetail.Perimeter = blockPerimeter;
                    ptrResult += 4;
                    for (int k = 0; k < blockPerimeter; k++)
                    {
                        var point = (SegmentPerimeterPoint)Marshal.PtrToStructure(ptrResult, typeof(SegmentPerimeterPoint));
                        segmentDetail.PerimeterPoints.Add(new SegmentPerimeterPoint(point.pX, point.pY));
                        ptrResult += Marshal.SizeOf(typeof(SegmentPerimeterPoint));
                    }

                    // Skips the unused slots so the next block is read from its fixed offset.
                    for (int i = 0; i < 19999 - blockPerimeter; i++)
                    {
                        ptrResult += Marshal.SizeOf(typeof(SegmentPerimeterPoint));
                    }

                    segmentResult.segmentBlocks.Add(segmentDetail);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after a read error, so blocks parsed before the error are still
                // returned.
                FreeSegmentResult(pTemp);
            }

            // Blocks are handed back in the reverse of their native order.
            segmentResult.segmentBlocks.Reverse();
            return segmentResult;
        }

        private void CheckLibFiles()
        {
            string filePath = typeof(SegmentEngine).Assembly.Location;
            filePath = Path.GetDirectoryName(filePath);
            // Gives the directory exactly one trailing backslash so the file names can be
            // appended.
            filePath = filePath.TrimEnd('\\') + "\\";
            string[] libFileList = {
                "ELLEVEL-SegmentGPU.dll",
                "ELLEVEL.dll",
                "opencv_world3416.dll",
                "paddle_inference.dll",
                "paddle_inference_static.dll"
            };
            foreach (var f in libFileList)
            {
                if (!File.Exists(filePath + f))
                    throw new FileNotFoundException(f);
            }
        }

        public void Dispose()
        {
            if (Engine == IntPtr.Zero)
                return;
            FreeEngine(Engine);
            Engine = IntPtr.Zero;
        }
    }
}
