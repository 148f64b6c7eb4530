using DalroVel;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BasicFunctions_advanced = DalroVel.BasicFunctions_advanced;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    /// <summary>
    /// Result of one deep-learning run; its kind follows the tool (classify, detection, OCR).
    /// </summary>
    public abstract class DLResult
    {
    }

    public class ClassifyResult : DLResult
    {
        public string ClsLabel { get; set; }
        public float Score { get; set; }
    }

    public class DetectionPoint
    {
        public DetectionPoint() { }
        public DetectionPoint(float x, float y)
        {
            X = x;
            Y = y;
        }
        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>
    /// One detected box: label, score, centre, size and angle (degrees), in pixels as the tool
    /// returns them.
    /// </summary>
    public class DetBlock
    {
        public string Label { get; set; }
        public float Score { get; set; }
        public DetectionPoint BoxCenterPoint { get; set; } = new DetectionPoint();
        public float Width { get; set; }
        public float Height { get; set; }
        public float Angle { get; set; }
        public float CenterX => BoxCenterPoint.X;
        public float CenterY => BoxCenterPoint.Y;
    }

    public class DetectionResult : DLResult
    {
        public List<DetBlock> TextBlocks { get; set; } = new List<DetBlock>();
    }

    public class OCRPoint
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>
    /// One recognised text with its four box corners, in integer pixels.
    /// </summary>
    public class TextBlock
    {
        public string Text { get; set; }
        public float Score { get; set; }
        public List<OCRPoint> BoxPoints { get; set; } = new List<OCRPoint>();
    }

    public class OCRResult : DLResult
    {
        public List<TextBlock> TextBlocks { get; set; } = new List<TextBlock>();
    }

    /// <summary>
    /// Reads the result handle that the native results call returns and then frees it through the
    /// library of the tool type (GPU or CPU). The native result records are not described in the
    /// repository; these are the records read here: a classification is {char* label; float
    /// score}, a detection or OCR result is {record* items; int count} of {char* label; float
    /// score, centerX, centerY, width, height, angle} or {char* text; float score; int corners[8]}.
    /// A zero handle gives an empty result.
    /// </summary>
    public static class PtrToResult
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeClassifyResult
        {
            public IntPtr Label;
            public float Score;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeList
        {
            public IntPtr Items;
            public int Count;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeDetectionBox
        {
            public IntPtr Label;
            public float Score;
            public float CenterX;
            public float CenterY;
            public float Width;
            public float Height;
            public float Angle;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeTextBlock
        {
            public IntPtr Text;
            public float Score;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] Corners;
        }

        public static ClassifyResult ConvertClassifyResult(DalreNo_Enum_DLToolType_Advanced toolType, IntPtr pointer)
        {
            ClassifyResult result = new ClassifyResult();
            if (pointer == IntPtr.Zero)
            {
                return result;
            }
            try
            {
                NativeClassifyResult native = Marshal.PtrToStructure<NativeClassifyResult>(pointer);
                result.ClsLabel = Marshal.PtrToStringAnsi(native.Label);
                result.Score = native.Score;
            }
            finally
            {
                Release(toolType, pointer);
            }
            return result;
        }

        public static DetectionResult ConvertDetectionResult(DalreNo_Enum_DLToolType_Advanced toolType, IntPtr pointer)
        {
            DetectionResult result = new DetectionResult();
            if (pointer == IntPtr.Zero)
            {
                return result;
            }
            try
            {
                foreach (NativeDetectionBox box in ReadList<NativeDetectionBox>(pointer))
                {
                    result.TextBlocks.Add(new DetBlock()
                    {
                        Label = Marshal.PtrToStringAnsi(box.Label),
                        Score = box.Score,
                        BoxCenterPoint = new DetectionPoint(box.CenterX, box.CenterY),
                        Width = box.Width,
                        Height = box.Height,
                        Angle = box.Angle,
                    });
                }
            }
            finally
            {
                Release(toolType, pointer);
            }
            return result;
        }

        public static OCRResult ConvertOCRResult(DalreNo_Enum_DLToolType_Advanced toolType, IntPtr pointer)
        {
            OCRResult result = new OCRResult();
            if (pointer == IntPtr.Zero)
            {
                return result;
            }
            try
            {
                foreach (NativeTextBlock block in ReadList<NativeTextBlock>(pointer))
                {
                    TextBlock textBlock = new TextBlock() { Text = Marshal.PtrToStringAnsi(block.Text), Score = block.Score };
                    for (int i = 0; i < 8; i += 2)
                    {
                        textBlock.BoxPoints.Add(new OCRPoint() { X = block.Corners[i], Y = block.Corners[i + 1] });
                    }
                    result.TextBlocks.Add(textBlock);
                }
            }
            finally
            {
                Release(toolType, pointer);
            }
            return result;
        }

        private static List<T> ReadList<T>(IntPtr pointer) where T : struct
        {
            NativeList list = Marshal.PtrToStructure<NativeList>(pointer);
            List<T> items = new List<T>(list.Count);
            int size = Marshal.SizeOf<T>();
            for (int i = 0; i < list.Count; i++)
            {
                items.Add(Marshal.PtrToStructure<T>(list.Items + i * size));
            }
            return items;
        }

        private static void Release(DalreNo_Enum_DLToolType_Advanced toolType, IntPtr pointer)
        {
            if (DeepLearning_ToolBase.IsGpu(toolType))
            {
                BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_ToolResults_Advanced(toolType, (long)pointer);
            }
            else
            {
                BasicFunctions_advanced.DalreNo_Function_ReleaseDLToolResults_Advanced(toolType, (long)pointer);
            }
        }
    }
}
