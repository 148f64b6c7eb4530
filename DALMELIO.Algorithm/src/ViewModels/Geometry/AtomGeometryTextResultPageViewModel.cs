/*
 * Abstract result page that shows geometry results as two titled text blocks, one for the main
 * result and one for the rest. Subclasses set the two titles and fill the texts in their result
 * update.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Geometry
{
    public abstract class AtomGeometryTextResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        public override string DataTemplateKey => "AtomAlgo.Geometry.TextResultPage.DataTemplate";

        /// <summary>
        /// The titles raise no change notification, so a value set after the view has bound to it
        /// is not pushed to the view.
        /// </summary>
        public string TitleMain { get; set; }
        public string TitleOthers { get; set; }
        private string mainResultText;

        public string MainResultText
        {
            get { return mainResultText; }
            // Raising PropertyChanged here lets a subclass just assign the text and have the view
            // refresh.
            set { mainResultText = value; this.RaisePropertyChanged(nameof(MainResultText)); }
        }

        private string othersResultText;

        public string OthersResultText
        {
            get { return othersResultText; }
            set { othersResultText = value; this.RaisePropertyChanged(nameof(OthersResultText)); }
        }


        public AtomGeometryTextResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
        }


    }
}
