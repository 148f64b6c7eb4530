/*
 * Shows the result of a geometry-distance run as two text blocks, a main result and a text for
 * errors and other details. When the base page asks for a refresh through UpdateResult, it reads
 * the current geometry setting from the owning distance setting view model and copies that
 * setting's result string and error info into the two bound text properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class AtomGeometryDistanceResultPageViewModel : AtomGeometryTextResultPageViewModel
    {
        /// <summary>
        /// The titles are translated once, at construction; the text bodies stay empty until
        /// UpdateResult fills them.
        /// </summary>
        public AtomGeometryDistanceResultPageViewModel(AtomAlgoSettingViewModelBase parent, DALMELIO.Presentation.ViewModels.Record.VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            TitleMain = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Distance");
            TitleOthers = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Others");
        }

        protected override void UpdateResult()
        {
            try
            {
                // If the parent is not a distance setting view model, the cast gives null and both
                // texts keep their previous values.
                var vm = this.Parent as AtomGeometryDistanceSettingViewModel;
                if (vm != null)
                {
                    vm._setting.GetCurrentGeometrySetting().GetResultInfo(out var resultString, out var errorInfo);
                    this.MainResultText = resultString;
                    this.OthersResultText = errorInfo;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while reading the result is logged and swallowed, so the
                // caller carries on and the texts keep their last values.
                Core.Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
