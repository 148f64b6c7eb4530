/*
 * Settings with no state: loading ignores the element, and saving writes an empty setting element.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIOnlineInputSetting : HMIInputSettingBase
    {
        protected override void DoDeserialize(XElement ele)
        {

        }
        protected override XElement DoSerialize()
        {
            return new XElement(SegSetting);
        }
    }
}
