using System.Net.Sockets;
using DALMELIO.Core.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Ellevel
{
    /// <summary>
    /// 骐骥Cst光源通信管道
    /// </summary>
    class EllevelPipe : DALMELIO.Services.Zalnovio.Device.LightController.Cst.CstPipe
    {
        /// <summary>
        /// Uses the Cst pipe unchanged; it exists as a separate type so the Ellevel connector has its
        /// own pipe.
        /// </summary>
        public EllevelPipe(int chNum) : base(chNum)
        {
        }
    }


}
