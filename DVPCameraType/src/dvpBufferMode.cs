namespace DVPCameraType
{
    /// <summary>
    /// 缓存模式
    /// </summary>
    public enum dvpBufferMode
    {
        /// <summary>
        /// 只保留最新的帧
        /// </summary>
        BUFFER_MODE_NEWEST,
        /// <summary>
        /// 排队方式
        /// </summary>
        BUFFER_MODE_FIFO,
    }
}
