/*
 * Setting with no options: serialization writes an empty setting element and deserialization reads
 * nothing.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSaveVariableRecipeSetting : AtomInputSettingBase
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
