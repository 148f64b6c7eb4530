/*
 * Mirrors the native OCR configuration block: two pairs of model data pointer and byte length, a
 * thread count and a GPU id array, all passed by ref to the native get and set config calls. The
 * two helper methods copy a model's bytes using its pointer and length, then decode them as ASCII
 * text.
 */
using BelreTra.Common;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// 参数-OCR配置参数
    /// </summary>
    public struct BradadexOCRConfigParam
    {
        /// <summary>
        /// 模型数据指针;通过 BRADADEX_OCR_API Int bradadexOCRReadModel接口生成的句柄，如果创建通道时，输入了模型数据，那么本接口中传入模型为无效值;
        /// </summary>
        public IntPtr modelTextDetData;
        /// <summary>
        /// 模型数据长度;模型的长度 ，如果传入模型数据为0，那么创建通道时传入的模型被清除;
        /// </summary>
        public int modelLenTextDet;
        /// <summary>
        /// 模型数据指针;通过 BRADADEX_OCR_API Int bradadexOCRReadModel接口生成的句柄，如果创建通道时，输入了模型数据，那么本接口中传入模型为无效值;
        /// </summary>
        public IntPtr modelTextRecData;
        /// <summary>
        /// 模型数据长度;模型的长度 ，如果传入模型数据为0，那么创建通道时传入的模型被清除;
        /// </summary>
        public int modelLenTextRec;
        /// <summary>
        /// CPU运行线程个数;设置的推理的线程数，如果设置大于系统支持的线程数,则线程数将取系统支持的线程数，目前支持最大线程数为4;
        /// </summary>
        public int nThread;
        /// <summary>
        /// GPU卡id列表;GPU id值(用于设定任务运行的GPU id ，若id号与实际的GPU卡不符，则返回错误)，如果存在多个GPU ，那么可以指定运行的GPU类型;
        /// </summary>
        public int[] gpuId;

        #region 获取编码文本
        /// <summary>
        /// A null pointer gives null. Otherwise exactly modelLenTextDet bytes are copied, so a
        /// length of zero gives an empty string. Encoding.ASCII turns any byte above 127 into '?'.
        /// </summary>
        public string GetDetModelText()
        {
            if (this.modelTextDetData == IntPtr.Zero)
            {
                return null;
            }
            byte[] buffer = new byte[this.modelLenTextDet];
            Marshal.Copy(this.modelTextDetData, buffer, 0, this.modelLenTextDet);
            string text = Encoding.ASCII.GetString(buffer);
            return text;
        }
        /// <summary>
        /// Same steps as GetDetModelText, using the recognition pointer and modelLenTextRec.
        /// </summary>
        public string GetRecModelText()
        {
            if (this.modelTextRecData == IntPtr.Zero)
            {
                return null;
            }
            byte[] buffer = new byte[this.modelLenTextRec];
            Marshal.Copy(this.modelTextRecData, buffer, 0, this.modelLenTextRec);
            string text = Encoding.ASCII.GetString(buffer);
            return text;
        }
        #endregion
    }
}
