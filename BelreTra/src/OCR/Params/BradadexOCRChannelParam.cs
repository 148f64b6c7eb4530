namespace BelreTra.OCR.Params
{
    /// <summary>
    /// OCR通道初始化默认信息
    /// </summary>
    public struct BradadexOCRChannelParam
    {
        /// <summary>图像宽;图像宽(> = 1)</summary>
        public int imgWidth;
        /// <summary>图像高;图像高(> = 1)</summary>
        public int imgHeight;
        /// <summary>图像通道数;图像通道数(1;1)|(3;预留)</summary>
        public int imgChannel;
        /// <summary>模型数据指针;该指针由MVP_OCR_API Int bradadexOCRReadModel接口生成，作为创建通道的输入参数</summary>
        public System.IntPtr modelTextDetData;
        /// <summary>模型数据长度;长度为0表示模型不生效</summary>
        public int modelLenTextDet;
        /// <summary>模型数据指针;该指针由MVP_OCR_API Int bradadexOCRReadModel接口生成，作为创建通道的输入参数</summary>
        public System.IntPtr modelTextRecData;
        /// <summary>模型数据长度;长度为0表示模型不生效</summary>
        public int modelLenTextRec;
    }
}
