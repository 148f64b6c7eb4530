using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.BarCode.Params;
using BelreTra.SmartPredict.Params;
using BelreTra.Tuple.Params;
using BradadexCore;
using Newtonsoft.Json;
using Xunit;

namespace BelreTra.Tests
{
    public class ResultReadingTests
    {
        // Code atoms show the decoded text and the ISO grade that the engine leaves in its result
        // memory; the tools read them with MarshalTool.
        [Fact]
        public void DecodedCodeTextAndGradeAreReadFromEngineMemory()
        {
            byte[] text = Encoding.ASCII.GetBytes("AB12X");
            IntPtr pText = Marshal.AllocHGlobal(text.Length);
            int qeSize = Marshal.SizeOf(typeof(BradadexQeItemsISO15416));
            IntPtr pQe = Marshal.AllocHGlobal(qeSize);
            try
            {
                Marshal.Copy(text, 0, pText, text.Length);
                Marshal.Copy(new byte[qeSize], 0, pQe, qeSize);
                Marshal.WriteByte(pQe, 0, 80);
                Marshal.WriteByte(pQe, 1, (byte)'B');

                Assert.Equal("AB12", MarshalTool.PtrToStringUtf8(pText, 4));
                var qe = MarshalTool.MarshalPtrToStruct<BradadexQeItemsISO15416>(pQe);
                Assert.Equal(80, qe.total.score);
                Assert.Equal('B', qe.total.grade);
            }
            finally
            {
                Marshal.FreeHGlobal(pText);
                Marshal.FreeHGlobal(pQe);
            }
        }

        // A code's text is UTF-8 with its length beside it; non-ASCII text must come out as
        // written, as the terminated overload gives it.
        [Fact]
        public void DecodedNonAsciiCodeTextIsReadAsUtf8()
        {
            string code = "\u6279\u53f7-\u00C412";
            byte[] text = Encoding.UTF8.GetBytes(code + "X");
            IntPtr pText = Marshal.AllocHGlobal(text.Length);
            try
            {
                Marshal.Copy(text, 0, pText, text.Length);

                Assert.Equal(code, MarshalTool.PtrToStringUtf8(pText, text.Length - 1));
            }
            finally
            {
                Marshal.FreeHGlobal(pText);
            }
        }

        [Fact]
        public void NaNValuesFromTheEngineBecomeZero()
        {
            IntPtr p = MarshalTool.MarshalStructArrayToPtr(new[] { 1.5, double.NaN }, 2);
            try
            {
                Assert.Equal(new[] { 1.5, 0.0 }, MarshalTool.MarshalPtrToStructArray<double>(p, 2));
                Assert.Null(MarshalTool.MarshalPtrToStructArray<double>(IntPtr.Zero, 2));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        // The search ROI is written for the engine as a 64-slot mask ROI, the way the code tools do.
        [Fact]
        public void MaskRoiParameterWrittenForTheEngineReadsBack()
        {
            var roi = new BradadexMaskRoi();
            roi.maskRoi.rect = new BradadexRect2D32s[64];
            roi.maskRoi.num = 1;
            roi.maskRoi.rect[0] = new BradadexRect2D32s { x = 3, y = 4, width = 50, height = 20 };
            IntPtr p = MarshalTool.MarshalStructureToPtr(roi);
            try
            {
                var back = MarshalTool.MarshalPtrToStruct<BradadexMaskRoi>(p);
                Assert.Equal(1, back.maskRoi.num);
                Assert.Equal(50, back.maskRoi.rect[0].width);
                Assert.Equal(IntPtr.Zero, back.mask);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        // Deep-learning results come as JSON whose keys hold spaces; the records bind them.
        [Fact]
        public void SmartPredictJsonRecordsBindTheEngineKeys()
        {
            var seg = JsonConvert.DeserializeObject<BradadexJsonSegment>(
                "{\"type\":\"polygon\",\"fatherId\":2,\"vertex number\":3,\"vertex\":[0,0,4,0,4,3],\"confidence\":0.9}");
            Assert.Equal(2, seg.fatherld);
            Assert.Equal(3, seg.vertexNumber);
            Assert.Equal(6, seg.vertex.Length);

            var info = JsonConvert.DeserializeObject<BradadexJsonString>(
                JsonConvert.SerializeObject(new BradadexJsonString { imageWidth = 640, labelNumber = 2 }));
            Assert.Equal(640, info.imageWidth);
            Assert.Equal(2, info.labelNumber);
        }

        [Fact]
        public void EngineTuplesBecomeListsOfTheirOwnType()
        {
            IntPtr ints = MarshalTool.MarshalStructArrayToPtr(new[] { 7, 8, 9 }, 3);
            IntPtr s = Marshal.StringToHGlobalAnsi("edge");
            IntPtr strs = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                Marshal.WriteIntPtr(strs, s);
                var t = new BradadexTupleInternal { dataType = (int)BradadexDataTuple.BRADADEX_TUPLE_INT_ARR, nData = 3 };
                t.pData.s32 = ints;
                Assert.Equal(new[] { 7, 8, 9 }, t.GetBradadexTupleIntValue());
                Assert.Empty(t.GetBradadexTupleDoubleValue());

                var st = new BradadexTupleInternal { dataType = (int)BradadexDataTuple.BRADADEX_TUPLE_CONST_STRING_ARR, nData = 1 };
                st.pData.v = strs;
                Assert.Equal(new[] { "edge" }, st.GetBradadexTupleStringValue());
            }
            finally
            {
                Marshal.FreeHGlobal(ints);
                Marshal.FreeHGlobal(s);
                Marshal.FreeHGlobal(strs);
            }
        }

        // One-channel image data becomes a gray bitmap, rows top-down (BradadexImage.ToBitmap).
        [Fact]
        public void GrayImageDataBecomesAGrayBitmap()
        {
            byte[] gray = { 10, 20, 30, 40, 50, 60 };
            IntPtr p = MarshalTool.MarshalStructArrayToPtr(gray, gray.Length);
            try
            {
                using (Bitmap bmp = new BradadexTypesTool().createBitmap(p, 3, 2, true))
                {
                    Assert.Equal(Color.FromArgb(20, 20, 20).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
                    Assert.Equal(Color.FromArgb(60, 60, 60).ToArgb(), bmp.GetPixel(2, 1).ToArgb());
                }
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }

    public class OperatorTupleTests
    {
        // Operator arguments: arrays and single values pass through BradadexTuple.
        [Fact]
        public void TupleCarriesOperatorArguments()
        {
            BradadexTuple rows = new[] { 1, 2, 3 };
            Assert.Equal(BradadexTupleType.INTEGER, rows.Type);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, (double[])rows);

            rows[1] = rows[2];
            rows[3] = "x";
            Assert.Equal(BradadexTupleType.MIXED, rows.Type);
            Assert.Equal("[1, 3, 3, \"x\"]", rows.ToString());

            BradadexTuple angle = 2.9;
            Assert.Equal(2, (int)angle);
            Assert.Equal("bilinear", (string)(BradadexTuple)"bilinear");
        }

        [Fact]
        public void TupleRefusesReadsThatDoNotFit()
        {
            BradadexTuple two = new[] { 1.0, 2.0 };
            Assert.Throws<BradadexTupleAccessException>(() => (double)two);
            Assert.Throws<BradadexTupleAccessException>(() => (string)(BradadexTuple)5);
            Assert.Throws<BradadexTupleAccessException>(() => ((BradadexTuple)"a").IArr);
            Assert.Throws<BradadexTupleAccessException>(() => two[2]);
        }

        // Matrix operators accept only a numeric 3x3 tuple; anything else is reported and the
        // output stays empty.
        [Fact]
        public void MatrixOperatorsRejectTuplesThatAreNotNumeric3x3()
        {
            bool open = BradadexAPI.IsOpenException;
            BradadexAPI.IsOpenException = false;
            try
            {
                BradadexOperatorSet.BradadexHomMat2dInvert(new[] { 1, 0, 0, 0, 1, 0, 0, 0 }, out BradadexTuple inv);
                Assert.Equal(0, inv.Length);
                BradadexOperatorSet.BradadexHomMat2dDeterminant(new[] { "1", "0", "0", "0", "1", "0", "0", "0", "1" }, out BradadexTuple det);
                Assert.Equal(0, det.Length);
            }
            finally
            {
                BradadexAPI.IsOpenException = open;
            }
        }
    }
}
