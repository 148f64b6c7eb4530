/*
 * Setting object for the fake device, holding the parsed source XML that FakeDevice stores and
 * returns on save.
 */
using System.Xml.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Fake
{
    public class FakeDeviceSetting : DeviceInputSettingBase
    {
        public XElement SourceXml { get; set; }

        public string ErrorMsg { get; set; }

        public FakeDeviceSetting()
        {

        }

        /// <summary>
        /// Reads and writes nothing of its own; DoSerialize returns null, so all persistence goes
        /// through SourceXml.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
        }

        protected override XElement DoSerialize()
        {
            return null;
        }


    }
}
