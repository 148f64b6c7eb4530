/*
 * Seeds the default labels for an inspect tool: OKNG pinned at Y 20, then OKNGString one row below
 * at 55 with the base spacing. Each label takes a fresh id from the base counter and is wired to
 * Item_Selected; no Add events are raised.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InspectLabelDisplayManager:InnerLabelDisplayManager
    {
        public InspectLabelDisplayManager(IInnerAtomStep inspectStep, IInnerAtomStep resultStep) : base(inspectStep, resultStep)
        {
        }
        public override void Initialize(IAtom parentAtom)
        {
            ParentAtom = parentAtom;
            // The id counter is not reset, so calling this again continues numbering.
            Items.Clear();
            InnerLabelDisplayItem guideLabelOKNGItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelOKNGItem.Title = "OKNG";
            guideLabelOKNGItem.Mode = LabelDisplayMode.OKNG;
            // Pinned because GetNextY throws on the empty list.
            guideLabelOKNGItem.Y = 20;
            guideLabelOKNGItem.Id = GetNextLabelItemIdIndex();
            guideLabelOKNGItem.Selected += Item_Selected;
            guideLabelOKNGItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelOKNGItem);
            InnerLabelDisplayItem guideLabelOKNGStringItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelOKNGStringItem.Title = "OKNGString";
            guideLabelOKNGStringItem.Mode = LabelDisplayMode.OKNGString;
            // Reads the OKNG label just added, so this gives 20 + 35 = 55.
            guideLabelOKNGStringItem.Y = this.GetNextY();
            guideLabelOKNGStringItem.Id = GetNextLabelItemIdIndex();
            guideLabelOKNGStringItem.Selected += Item_Selected;
            guideLabelOKNGStringItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelOKNGStringItem);
        }
    }
}
