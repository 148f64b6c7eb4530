/*
 * Shows the latest result of a color-match atom as bindable values: matched color name, score,
 * confidence score, an ARGB hex color, a formatted average color and per-region results. The
 * constructor reads the atom's current result once and subscribes to its StatusChanged event, so
 * UpdateResult runs again whenever the atom reaches Completed or Failed. OnClean unsubscribes and
 * drops the atom and result. The properties are plain auto-properties, so UpdateResult raises
 * PropertyChanged for each one after it has filled them all in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorMatch
{
    public class AtomColorMatchResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        #region - Private Members -

        private ColorMatchResult _result;
        private AtomColorMatch _atom;

        #endregion
        #region - Public Properties -

        public override string DataTemplateKey
        {
            get
            {
                return "AtomAlgo.ColorMatch.ResultPage.DataTemplate";
            }
        }
        public string ColorName
        {
            get;set;
        }
        public float Score
        {
            get; set;
        }

        public float ConfidenceScore
        {
            get;set;
        }

        public string Color
        {
            get; set;
        }

        public string AverageColorValue { get; set; }

        public ObservableCollection<ColorMatchRegionResult> RegionResults
        {
            get;set;
        }
        #endregion
        #region - Ctors -
        public AtomColorMatchResultPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            this.Description = "Atom.Algorithm2D.ResultData";
            _atom = parent.Atom as AtomColorMatch;
            _result = _atom.Result as ColorMatchResult;
            UpdateResult();
            // Subscribed only after the first UpdateResult. OnClean must detach this handler, or
            // the atom keeps a reference to this page and keeps invoking the handler.
            _atom.StatusChanged += Atom_StatusChanged;
        }
        protected override void OnClean()
        {
            base.OnClean();
            _atom.StatusChanged -= Atom_StatusChanged;
            _result = null;
            _atom = null;
        }
        #endregion
        #region - Private Methods -

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            // Other statuses are ignored and only Completed and Failed trigger a refresh. A Failed
            // run still reads whatever Result the atom holds.
            if (_atom.Status == AtomStatus.Completed || _atom.Status == AtomStatus.Failed)
            {
                UpdateResult();
            }
        }

        private void UpdateResult()
        {
            // With no result yet, every property keeps its previous value and no change
            // notification is raised.
            if (_atom.Result == null)
            {
                return;
            }
            _result = _atom.Result as ColorMatchResult;
            this.ColorName = _result.ColorName;
            this.Score = _result.Score;
            this.ConfidenceScore = _result.ConfidenceScore;
            // Builds an opaque #AARRGGBB string with channel 2 as red and channel 0 as blue. Each
            // value is truncated to int and padded to two hex digits, so RGB2=255, RGB1=10.7 and
            // RGB0=0 give #FFFF0A00.
            this.Color = "#FF"
                            + ((int)_result.RGB2).ToString("X").PadLeft(2, '0')
                            + ((int)_result.RGB1).ToString("X").PadLeft(2, '0')
                            + ((int)_result.RGB0).ToString("X").PadLeft(2, '0');
            // The setting's region parameter is found by matching its display name to the result's
            // ColorName. The first match wins, and its ColorMode picks the format of the average
            // value.
            var parameter = _atom.Setting.Parameters.FirstOrDefault(p => p.RegionParameter.DisplayName == ColorName);
            // With no matching parameter the text is blanked. A ColorMode that is neither HSI nor
            // RGB leaves the previous text in place.
            if (parameter == null)
            {
                AverageColorValue = string.Empty;

            }
            else if (parameter.ColorMode == ColorMode.HSI)
            {
                // Each HSI channel is printed with two decimals, so 3.14159 becomes 3.14.
                AverageColorValue = "HSI ( " + _result.HSI0.ToString("f2") + "," + _result.HSI1.ToString("f2") + "," + _result.HSI2.ToString("f2") + " )";

            }
            else if (parameter.ColorMode == ColorMode.RGB)
            {
                // Printed in R,G,B order as truncated integers, so channel 2 comes first.
                AverageColorValue = string.Format("RGB ( {0},{1},{2} )", (int)_result.RGB2, (int)_result.RGB1, (int)_result.RGB0);

            }

            // A new collection replaces the old one, so the single RegionResults notification
            // below rebinds the list. Each region gets the same ARGB formatting as the overall
            // color.
            var results = new ObservableCollection<ColorMatchRegionResult>();
            results.AddRange(_result.RegionResults);
            results.Foreach(p =>
            {
                p.Color = "#FF"
                            + ((int)p.RGB2).ToString("X").PadLeft(2, '0')
                            + ((int)p.RGB1).ToString("X").PadLeft(2, '0')
                            + ((int)p.RGB0).ToString("X").PadLeft(2, '0');
            });
            RegionResults = results;
            // Raised only after every value is set, so a binding reading any one property sees the
            // complete new result.
            RaisePropertyChanged(nameof(Color));
            RaisePropertyChanged(nameof(ColorName));
            RaisePropertyChanged(nameof(Score));
            RaisePropertyChanged(nameof(ConfidenceScore));
            RaisePropertyChanged(nameof(RegionResults));
            RaisePropertyChanged(nameof(AverageColorValue));

        }
        #endregion
    }
}
