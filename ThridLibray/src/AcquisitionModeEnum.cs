namespace ThridLibray
{
    /// <summary>
    /// 采集模式枚举值
    /// </summary>
    public class AcquisitionModeEnum
    {
        /// <summary>
        /// Continuous ： 连续采集，持续采集直到人为停止
        /// </summary>
        public static string Continuous { get { return "Continuous"; } }
        /// <summary>
        /// SingleFrame ： 只采集一帧，然后停止
        /// </summary>
        public static string SingleFrame { get { return "SingleFrame"; } }
        /// <summary>
        /// MultiFrame ： 开启多帧采集，采集完指定数目的帧后停止(帧数由特性AcquisitionFrameCount决定）
        /// </summary>
        public static string MultiFrame { get { return "MultiFrame"; } }
    }
}
