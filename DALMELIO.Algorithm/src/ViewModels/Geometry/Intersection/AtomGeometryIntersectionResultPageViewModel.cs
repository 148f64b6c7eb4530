/*
 * Result page for the geometry intersection atom. Its titles are translated once in the
 * constructor, and UpdateResult pulls both texts from the parent dialog's current intersection
 * setting.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class AtomGeometryIntersectionResultPageViewModel : AtomGeometryTextResultPageViewModel
    {
        public AtomGeometryIntersectionResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            TitleMain = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Intersections");
            TitleOthers = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Others");
        }
        protected override void UpdateResult()
        {
            // If the parent is another dialog type, nothing is updated and the texts keep their
            // previous values.
            var vm = Parent as AtomGeometryIntersectionSettingViewModel;
            if (vm != null)
            {
                // GetResultInfo returns two strings through out parameters: the first fills the
                // main block and the second fills the others block.
                vm._setting.GetCurrentGeometrySetting().GetResultInfo(out string resultStr, out string subStr);
                MainResultText = resultStr;
                OthersResultText = subStr;
            }
        }
    }
}
