/*
 * Shows the guide-line algorithm's result as text. It sets translated titles for the main section
 * and the other-results section. On each result update it asks the parent setting view model's
 * current geometry setting for the two result strings.
 */
using System;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;


namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
 {
    public class AtomGeometryGuideLineResultPageViewModel:AtomGeometryTextResultPageViewModel
    {
        public AtomGeometryGuideLineResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            TitleMain = TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Info");
            TitleOthers = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Others");
        }

        protected override void UpdateResult()
        {
            // If reading the result fails, the error is logged and the previous texts stay on
            // screen.
            try
            {
                // Only a guide-line setting view model as Parent holds the shared _setting to read
                // from; with any other parent nothing is updated.
                if (Parent is AtomGeometryGuideLineSettingViewModel vm)
                {
                        vm._setting.GetCurrentGeometrySetting().GetResultInfo(out string mainResult, out string othersResult);
                        MainResultText = mainResult;
                        OthersResultText = othersResult;
                } 
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }

        }
    }
}
