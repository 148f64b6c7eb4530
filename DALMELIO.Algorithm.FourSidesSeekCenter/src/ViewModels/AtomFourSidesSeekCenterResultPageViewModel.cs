/*
 * Result page that shows the center text and the other result text for the atom under translated
 * titles. UpdateResult pulls both strings from the parent's setting and blanks them when
 * runSuccess is false. Any exception is written to the log instead of being thrown.
 */
using System;
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.ViewModels.Geometry;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    public class AtomFourSidesSeekCenterResultPageViewModel : AtomGeometryTextResultPageViewModel
    {
        public AtomFourSidesSeekCenterResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            this.VMType = AlgoPageViewModelType.RelultParam;
            TitleMain = TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.Center");
            TitleOthers = TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.Others");
        }

        protected override void UpdateResult()
        {
            try
            {
                // If the parent is not the four-sides settings view model, both texts keep their
                // previous values.
                var viewModel = this.Parent as AtomFourSidesSeekCenterSettingViewModel;
                if (viewModel != null)
                {
                    // GetResultInfo is called even after a failed run; its strings are then
                    // discarded in favour of empty text.
                    viewModel._setting.GetResultInfo(out string resultMain, out string resultOthers);
                    MainResultText = viewModel._setting.runSuccess ? resultMain : "";
                    OthersResultText = viewModel._setting.runSuccess ? resultOthers : "";
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }
    }
}
