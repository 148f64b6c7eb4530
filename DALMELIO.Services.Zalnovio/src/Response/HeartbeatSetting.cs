/*
 * Marks a response setting as the heartbeat kind by fixing ResponseMode to Heartbeat; storage and
 * serialization all come from ResponseSetting.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 心跳响应设置
    /// </summary>
    public class HeartbeatSetting : ResponseSetting, IHeartbeatSetting
    {
        /// <summary>
        /// 响应模式
        /// </summary>
        public override ResponseMode ResponseMode
        {
            get { return ResponseMode.Heartbeat; }
        }
    }
}
