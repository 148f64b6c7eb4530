/*
 * Shows the text result of the geometry creation step. The constructor sets the two translated
 * titles, and UpdateResult copies the main and secondary strings reported by the parent's current
 * geometry setting into MainResultText and OthersResultText.
 */
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public class AtomGeometryCreationResultPageViewModel : AtomGeometryTextResultPageViewModel
    {
        #region Constructor
        public AtomGeometryCreationResultPageViewModel(
            AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            :base(parent, resultRecordVM)
        {
            TitleMain = TranslateHelper.Translate("Atom.Algorithm2D.GeometryCreation.Result", true);
            TitleOthers = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Others", true);
        }


        #endregion



        #region Methods

        protected override void UpdateResult()
        {
            // This runs only when Parent is the creation setting view model; any other parent
            // leaves both texts as they were.
            if (Parent is AtomGeometryCreationSettingViewModel parent)
            {
                parent._setting.GetCurrenteometrySetting().GetResultInfo(out string mainResult, out string othersResult);
                this.MainResultText = mainResult;
                this.OthersResultText = othersResult;
            }
        }

        #endregion
    }
}
