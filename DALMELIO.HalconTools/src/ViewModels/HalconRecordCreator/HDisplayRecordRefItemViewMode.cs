/*
 * Wraps an HDisplayRecordRefItem so it can be edited. ItemDescription passes straight through to
 * the model with no change notification. A reference control view model is built over the item's
 * RefRecordItem with the given atom and input setting. OnClean also cleans that child view model.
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
    public class HDisplayRecordRefItemViewMode : ViewModel
    {
        public readonly HDisplayRecordRefItem MyRecordItem;
      
        public string ItemDescription { get=>MyRecordItem.Description; set=> MyRecordItem.Description = value; }     
        public AtomRefItemControlViewModel RefRecordItemViewModel { get; set; }
        public HDisplayRecordRefItemViewMode(HDisplayRecordRefItem recordItem,IAtom atom, IAtomInputSetting settig)
        {
            MyRecordItem = recordItem;        
            // The reference control edits MyRecordItem.RefRecordItem in place, so a reference
            // chosen in the UI lands on the wrapped model.
            RefRecordItemViewModel = new AtomRefItemControlViewModel(atom, settig, MyRecordItem.RefRecordItem, null) { Description = "Atom.Algorithm2D.ImageSource" };
        }
        protected override void OnClean()
        {
            base.OnClean();
            RefRecordItemViewModel.Clean();
        }

    }

    
}
