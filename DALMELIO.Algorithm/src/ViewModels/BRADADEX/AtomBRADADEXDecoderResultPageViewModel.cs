/*
 * Shows the decoder's results as a table after a run. UpdateResult walks the decoder atom's
 * DecoderResults and pairs each entry, by index, with the ISO and DPM quality grades held in
 * CodeResult.pDataCode. It then publishes a fresh collection through Codes for the bound view.
 */
namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    using System.Collections.ObjectModel;
    using DALMELIO.Algorithm.Models.BRADADEX;
    using DALMELIO.Presentation.ViewModels.AtomSetting;
    using DALMELIO.Presentation.ViewModels.Record;
    using DALMELIO.Services.Zalnovio;

    /// <summary>
    /// 算法 CodeRead 全局结果页面。
    /// </summary>
    public class AtomBRADADEXDecoderResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        public override string DataTemplateKey
        {
            get { return "AtomAlgo.BRADADEXDecoder.ResultPage.DataTemplate"; }
        }

        /// <summary>
        /// Starts empty, so the view has a collection to bind to before the first run.
        /// </summary>
        private ObservableCollection<CodeResult> _codes = new ObservableCollection<CodeResult>();

        /// <summary>
        /// 初始化 <see cref="AtomBRADADEXDecoderResultPageViewModel"/> 类的新实例。
        /// </summary>
        /// <param name="parent">算法设置窗口虚拟机。</param>
        /// <param name="resultRecordVM">算法诊断工具结果虚拟机。</param>
        public AtomBRADADEXDecoderResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
        }

        public ObservableCollection<CodeResult> Codes
        {
            get { return this._codes; }
            set
            {
                // Reference comparison: a new collection instance raises Codes, while the same
                // instance does not.
                if (this._codes != value)
                {
                    this._codes = value;
                    this.RaisePropertyChanged("Codes");
                }
            }
        }

        /// <summary>
        /// 运行完成后更新结果。
        /// </summary>
        protected override void UpdateResult()
        {
            // The base update runs first. Then the rows are built into a new collection that
            // replaces the old one in a single assignment, so the view gets one change
            // notification instead of one per row.
            base.UpdateResult();
            var codes = new ObservableCollection<CodeResult>();

            AtomBRADADEXDecoder decoder = this.Parent.Atom as AtomBRADADEXDecoder;

            // With no DecoderResults, the empty collection is still assigned, which clears rows
            // left from a previous run.
            if(decoder.DecoderResults != null)
            {
                for (int i = 0; i < decoder.DecoderResults.Count; i++)
                {
                    Wrapper.Tool.IDDecoder.DecoderResult decoderResult = decoder.DecoderResults[i];

                    // Sequnce is 1-based for display. The grades are read from pDataCode at the
                    // same index i, so that array needs at least as many entries as
                    // DecoderResults.
                    CodeResult item = new CodeResult
                    {
                        Sequnce = i + 1,
                        CenterX = decoderResult.CenterX,
                        CenterY = decoderResult.CenterY,
                        Angle = decoderResult.CodeAngle,
                        Content = decoderResult.CodeContent,
                        ISO = decoder.CodeResult.pDataCode[i].iso15415QE.total.grade,
                        DMP = decoder.CodeResult.pDataCode[i].dpmQE.total.grade
                    };
                    codes.Add(item);
                }
            }

            this.Codes = codes;
        }
    }

    /// <summary>
    /// Plain row data with no change notification; rows are replaced as a whole rather than edited
    /// in place.
    /// </summary>
    public class CodeResult 
    {
        public int Sequnce { get; set; }

        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Angle { get; set; }
        public string Content { get; set; }
        public char ISO { get; set; }
        public char DMP { get; set; }
    }




}
