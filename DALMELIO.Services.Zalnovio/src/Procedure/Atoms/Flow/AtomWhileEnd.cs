/*
 * Marks the end of a while loop and links it to its start atom. Setting Start also sets StartID,
 * and StartID is the only value saved and loaded. Refresh asks the owning flow page for the
 * matching start and either links both atoms to each other or clears both links. Validate fails
 * while no start is linked. The setting class keeps no data and writes an empty setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    [LicenseFlag(VPFeature.FeatureFlow)]
    public class AtomWhileEnd : AtomBase, IAtomWhileEnd
    {
        #region Properties
        public const string SegStartID = "StartID";

        private IAtomWhileStart _start;
        public IAtomWhileStart Start
        {
            get { return _start; }
            set
            {
                _start = value;
                // StartID follows Start, and a null start gives an empty string.
                StartID = _start?.Id ?? string.Empty;
            }
        }

        public string StartID { get; private set; }

        #endregion

        #region Functions
        public override IAtom Clone()
        {
            var atom = new AtomWhileEnd();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomWhileEndSetting();
            Setting = setting;
        }

        public void Refresh()
        {
            // When no owning page is found, the existing links are left unchanged.
            var page = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(this) as FlowPage;

            if (page != null)
            {
                var (start, conn) = page.GetWhileStart(this);

                if (start != null)
                {
                    Start = start;
                    // The start atom gets the back link, so its End and EndID point here.
                    Start.End = this;
                }
                else
                {
                    if (Start != null)
                    {
                        // The old start's back link is cleared before it is dropped, so it does
                        // not keep pointing here.
                        Start.End = null;
                    }
                    Start = null;
                }
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Only the ID is restored; Start stays null until Refresh links it.
            StartID = XmlHelper.GetAttributeValue(ele, SegStartID, string.Empty);
        }

        protected override void DoSerialize(XElement ele)
        {
            ele.SetAttributeValue(SegStartID, StartID);
        }

        public override bool Validate()
        {
            var result = base.Validate();

            // Without a start the result is false whatever the base validation gave.
            if (Start == null)
            {
                AppendBuildMessage("0x00450099", string.Empty, InfoType.Error);
                return false;
            }
            return result;
        }
        #endregion
    }


    public class AtomWhileEndSetting : AtomInputSettingBase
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
