/*
 * Seeds the default label set for a guide tool: XY, R, OKNG and OKNGString, stacked top to bottom.
 * The first label is pinned at Y 20. Each later label takes GetNextY, which reads the highest Y
 * already in Items, so every label must be added before the next one is placed. With the base row
 * space of 35 they land at 20, 55, 90 and 125. Ids come from the base counter. Each label's
 * Selected is wired to Item_Selected, but no Add events are raised here.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class GuideLabelDisplayManager : InnerLabelDisplayManager
    {
        public GuideLabelDisplayManager(IInnerAtomStep inspectStep, IInnerAtomStep resultStep) : base(inspectStep, resultStep)
        {
            
        }

        public override void Initialize(IAtom parentAtom)
        {
            ParentAtom = parentAtom;
            // The id counter is not reset, so calling Initialize again keeps numbering from where
            // it stood.
            Items.Clear();
            InnerLabelDisplayItem guideLabelXYItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelXYItem.Title = "XY";
            guideLabelXYItem.Mode = LabelDisplayMode.XY;
            // Pinned because GetNextY takes Max over Items, which throws on the empty list.
            guideLabelXYItem.Y = 20;
            guideLabelXYItem.Id = GetNextLabelItemIdIndex();
            guideLabelXYItem.Selected += Item_Selected;
            // Called after Mode and Y are set so the graphic is built for this label's final
            // position.
            guideLabelXYItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelXYItem);
            InnerLabelDisplayItem guideLabelRItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelRItem.Title = "R";
            guideLabelRItem.Mode = LabelDisplayMode.R;
            // Works only because the XY label is already in Items, giving 20 + 35 = 55.
            guideLabelRItem.Y = this.GetNextY();
            guideLabelRItem.Id = GetNextLabelItemIdIndex();
            guideLabelRItem.Selected += Item_Selected;
            guideLabelRItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelRItem);
            InnerLabelDisplayItem guideLabelOKNGItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelOKNGItem.Title = "OKNG";
            guideLabelOKNGItem.Mode = LabelDisplayMode.OKNG;
            guideLabelOKNGItem.Y = this.GetNextY();
            guideLabelOKNGItem.Id = GetNextLabelItemIdIndex();
            guideLabelOKNGItem.Selected += Item_Selected;
            guideLabelOKNGItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelOKNGItem);
            InnerLabelDisplayItem guideLabelOKNGStringItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            guideLabelOKNGStringItem.Title = "OKNGString";
            guideLabelOKNGStringItem.Mode = LabelDisplayMode.OKNGString;
            guideLabelOKNGStringItem.Y = this.GetNextY();
            guideLabelOKNGStringItem.Id = GetNextLabelItemIdIndex();
            guideLabelOKNGStringItem.Selected += Item_Selected;
            guideLabelOKNGStringItem.UpdateCogInteractiveGraphic();
            Items.Add(guideLabelOKNGStringItem);
        }

    }
}
