namespace ThridLibray
{
    /// <summary>
    /// 触发源选择器
    /// </summary>
    public class TriggerSelectorEnum
    {
        /// <summary>
        /// FrameStart ： 开始曝光一帧
        /// </summary>
        public static string FrameStart { get { return "FrameStart"; } }
        /// <summary>
        /// AcquisitionStart ： 采集开始
        /// </summary>
        public static string AcquisitionStart { get { return "AcquisitionStart"; } }
    }
}
