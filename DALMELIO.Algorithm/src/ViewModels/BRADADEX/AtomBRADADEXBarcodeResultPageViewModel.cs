/*
 * Turns the barcode decoder's output into a numbered table for the result page. UpdateResult reads
 * DecoderResults from the parent's atom, builds one CodeResult per decoded code, and swaps the
 * whole collection into Codes.
 */
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models.BRADADEX;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    public class AtomBRADADEXBarcodeResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        public override string DataTemplateKey { get { return "AtomAlgo.BRADADEXBarcode.ResultPage.DataTemplate"; } }

        public ObservableCollection<CodeResult> Codes { get; set; } = new ObservableCollection<CodeResult>();

        public AtomBRADADEXBarcodeResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent,resultRecordVM)
        {
        }

        protected override void UpdateResult()
        {
            base.UpdateResult();

            ObservableCollection<CodeResult> _cr = new ObservableCollection<CodeResult>();

            var setting = Parent.Atom as AtomBRADADEXBarcode;
            if (setting.DecoderResults != null)
            {
                for (int i = 0; i < setting.DecoderResults.Count; i++)
                {
                    var result = setting.DecoderResults[i];
                    // Sequnce is 1-based for display. The ISO grade comes from CodeResult.pBarCode
                    // at the same index i, so that array must hold at least as many entries as
                    // DecoderResults.
                    CodeResult cr = new CodeResult()
                    {
                        Sequnce = i + 1,
                        CenterX = result.CenterX,
                        CenterY = result.CenterY,
                        Angle = result.CodeAngle,
                        Content = result.CodeContent,
                        ISO = setting.CodeResult.pBarCode[i].iso15416QE.total.grade

                    };
                    _cr.Add(cr);

                }
            }

            // Codes has no change notification of its own, so the finished list is swapped in and
            // announced explicitly. When DecoderResults is null, the page shows an empty list.
            Codes = null;
            Codes = _cr;
            RaisePropertyChanged(nameof(Codes)); 

        }
    }
}
