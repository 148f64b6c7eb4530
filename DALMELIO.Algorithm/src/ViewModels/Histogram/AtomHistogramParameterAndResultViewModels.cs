/*
 * Setting pages for a histogram atom: one page holds the HistogramParameter to edit, and the other
 * shows the atom's HistogramResult. The result page reads the atom's Result in UpdateResult and
 * raises a notification for each statistic and for the bin list, so the view re-reads them.
 * HistogramItems builds a fresh list on every read, with one entry per histogram bin.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Algorithm.Wrapper.Tool.Histogram;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Histogram
{
    public class AtomHistogramParameterViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// The description and the page type are fixed keys that identify this page to the settings
        /// window.
        /// </summary>
        public AtomHistogramParameterViewModel(AtomAlgoSettingViewModelBase parent, HistogramParameter parameter) :base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Parameter = parameter;
        }

        /// <summary>
        /// The key that selects the view template for this page.
        /// </summary>
        public override string DataTemplateKey => "AtomAlgo.Histogram.ParameterPage.DataTemplate";

        public HistogramParameter Parameter { get; private set; }
    }

    public class AtomHistogramResultViewModel : AtomAlgoSettingResultPageViewModel
    {
        public AtomHistogramResultViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
        }

        public override string DataTemplateKey => "AtomAlgo.Histogram.ResultPage.DataTemplate";

        /// <summary>
        /// Stays null until UpdateResult assigns it, and is replaced on every later update.
        /// </summary>
        public HistogramResult Result { get; private set; }

        /// <summary>
        /// The statistics read through Result directly, so their values come from the last
        /// UpdateResult.
        /// </summary>
        public int MinValue => Result.MinValue;

        public int MaxValue => Result.MaxValue;

        public int MiddleGray => Result.MiddleGray;

        public double MeanGray => Result.MeanGray;

        public double Variance => Result.Variance;

        public double StandardDeviation => Result.StandardDeviation;

        public List<SingleHistogramResultItem> HistogramItems
        {
            get 
            {
                // With no result, the list is null rather than empty.
                if (Result == null)
                {
                    return null;
                }

                var items = new List<SingleHistogramResultItem>();
                // Pairs each bin's count with its ratio at the same index. For example, a
                // HistogramSize of 256 gives 256 entries with indices 0 through 255.
                for (int i = 0; i < Result.HistogramSize; i++)
                {
                    items.Add(new SingleHistogramResultItem(i, Result.Histogram[i], Result.RatioHistogram[i]));
                }

                return items;
            }
        }

        protected override void UpdateResult()
        {
            // The "as" casts leave Result null if the atom's result is of another type.
            Result = (Parent.Atom as AtomAlgoBase).Result as HistogramResult;

            this.RaisePropertyChanged(nameof(MinValue));
            this.RaisePropertyChanged(nameof(MaxValue));
            this.RaisePropertyChanged(nameof(MiddleGray));
            this.RaisePropertyChanged(nameof(MeanGray));
            this.RaisePropertyChanged(nameof(Variance));
            this.RaisePropertyChanged(nameof(StandardDeviation));

            // This notification makes the view rebuild the bin list from the new Result.
            this.RaisePropertyChanged(nameof(HistogramItems));
        }

        /// <summary>
        /// One histogram bin as shown in the result list: its index, its pixel count and its ratio.
        /// </summary>
        public class SingleHistogramResultItem
        {
            public SingleHistogramResultItem(int index, int count, double ratio)
            {
                Index = index;
                Count = count;
                Ratio = ratio;
            }

            public int Index { get; set; }
            public int Count { get; set; }
            public double Ratio { get; set; }
        }
    }
}
