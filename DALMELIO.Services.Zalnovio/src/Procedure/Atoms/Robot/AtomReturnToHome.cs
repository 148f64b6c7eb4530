/*
 * Provides a return-to-home atom and its setting. Running it returns Pass straight away, and
 * CreateSetting attaches an AtomReturnToHomeSetting whose XML form is an empty SegSetting element
 * and whose deserialization leaves it unchanged.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Robot
{
    public class AtomReturnToHome : AtomBase
    {

        public override IAtom Clone()
        {
            // The new instance gets the base state through DoClone, and this class has nothing
            // further to copy.
            AtomReturnToHome atomGetVersion = new();
            DoClone(atomGetVersion);
            return atomGetVersion;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomReturnToHomeSetting();
        }

        protected override AtomStatus DoRun()
        {
            return AtomStatus.Pass;
        }


    }


    public class AtomReturnToHomeSetting : AtomInputSettingBase
    {

        protected override void DoDeserialize(XElement ele)
        {

        }

        protected override XElement DoSerialize()
        {
            XElement ele = new(SegSetting);

            return ele;
        }

    }
}
