/*
 * Makes ServerBase concrete through a parameterless constructor that only calls the base one; it
 * adds no members.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using System.Net.Sockets;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class Server : ServerBase
    {
        public Server() : base()
        { }

    }
}
