/*
 * Wraps an HDisplayObjectRefItem so it can be edited. ItemDescription and Color read and write the
 * model directly and raise no change notification. A reference control view model is built over
 * the item's RefObjectItem with the given atom and input setting. OnClean cleans that child view
 * model after the base cleanup.
 */
using DALMELIO.HalconTools.Models;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Core;
using DALMELIO.Models.Base;
namespace DALMELIO.HalconTools.ViewModels.HalconRecordCreator
{
    public class HDisplayObjectRefItemViewMode : ViewModel
    {
        public readonly HDisplayObjectRefItem MyObjItem;

        public string ItemDescription { get => MyObjItem.Description; set => MyObjItem.Description = value; }
        public string Color { get => MyObjItem.Color; set => MyObjItem.Color = value; }
        public AtomRefItemControlViewModel RefObjectItemViewModel { get; set; }
        public HDisplayObjectRefItemViewMode(HDisplayObjectRefItem objItem, IAtom atom, IAtomInputSetting settig)
        {
            MyObjItem = objItem;
            // The reference control edits MyObjItem.RefObjectItem in place, so a reference chosen
            // in the UI is stored on the wrapped model.
            RefObjectItemViewModel = new AtomRefItemControlViewModel(atom, settig, MyObjItem.RefObjectItem, null) { Description = "Atom.Algorithm2D.ImageSource" };
        }


        protected override void OnClean()
        {
            base.OnClean();
            RefObjectItemViewModel.Clean();
        }

    }
}
