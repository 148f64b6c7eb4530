/*
 * Defines a robot position atom that reports Pass on every run without reading any input. Its
 * setting is nested inside the class and stores nothing: it writes an empty element named by
 * SegSetting and ignores the element it is given.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Robot
{
    public class AtomGetPosition : AtomBase
    {

        public override IAtom Clone()
        {
            AtomGetPosition atomGetVersion = new();
            DoClone(atomGetVersion);
            return atomGetVersion;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomGetPositionSetting();
        }

        protected override AtomStatus DoRun()
        {
            return AtomStatus.Pass;
        }

        public class AtomGetPositionSetting : AtomInputSettingBase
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
}
