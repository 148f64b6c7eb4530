/*
 * A setting with no state of its own: it serializes to an empty Setting element and reads nothing
 * back.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSettingCPUStatus : AtomInputSettingBase
    {
        protected override void DoDeserialize(XElement ele)
        {
            ;
        }

        protected override XElement DoSerialize()
        {
            return new XElement(SegSetting);
        }
    }
}
