/*
 * Defines two atoms and one setting. AtomButton is a signal atom with no setting of its own.
 * AtomGroupStart gets an AtomSettingGroupStart, which reads nothing back and writes only an empty
 * setting element. Each Clone builds a fresh instance and lets DoClone copy the state across.
 */
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomButton : SignalAtomBase
    {

        protected override void CreateSetting()
        {
        }

        public override IAtom Clone()
        {
            AtomButton atom = new AtomButton();
            this.DoClone(atom);
            return atom;
        }

    }

    /// <summary>
    /// AtomGroupStart算子，程序并行处理组的起始算子，多个分支工作流程的最前端算子。
    /// </summary>
    public class AtomGroupStart : AtomBase, IAtomGroupStart
    {

        public override IAtom Clone()
        {
            AtomGroupStart atom = new AtomGroupStart();
            this.DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            // Group-start settings carry no fields, so this instance exists only to give the atom
            // a serializable setting.
            this.Setting = new AtomSettingGroupStart();
        }
    }



    public class AtomSettingGroupStart : AtomInputSettingBase
    {
        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            // The element has no attributes or children, so a round trip keeps nothing beyond the
            // element name.
            return new System.Xml.Linq.XElement(SegSetting);
        }

    }


}
