/*
 * Settings with no values of their own: loading ignores the element, and saving writes an empty
 * element named by the base's SegSetting.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIRunRuttonInputSettingBase : HMIInputSettingBase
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
