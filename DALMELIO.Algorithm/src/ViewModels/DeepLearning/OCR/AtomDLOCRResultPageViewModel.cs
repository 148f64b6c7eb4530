/*
 * Result page of the OCR tool: when the base class asks for an update, it pulls the recognized
 * text blocks from the AtomDLOCR atom and copies them into OCRResult, which it exposes to the page
 * template named by DataTemplateKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Record;


using DALMELIO.Algorithm.Models.DeepLearning;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.OCR
{
    class AtomDLOCRResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        #region Properties

        public override string DataTemplateKey { get { return "AtomAlgo.Geometry.OCRResultPage.DataTemplate"; } }
        public AtomDLOCRSetting _setting { get; private set; }
        public AtomDLOCR _atom { get; private set; }

      
        public ObservableCollection<TextBlockReal> OCRResult { get; set; } = new ObservableCollection<TextBlockReal>();

        #endregion

        #region Constructor
        public AtomDLOCRResultPageViewModel(
            AtomAlgoSettingViewModelBase parent,
            VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            this._setting = parent.Setting as AtomDLOCRSetting;
            this._atom = parent.Atom as AtomDLOCR;
        }
        #endregion
        #region Event Methods
        /// <summary>
        /// Resolves the atom from Parent if the constructor cast gave null, then reads the result
        /// list synchronously. It replaces OCRResult's contents on the main dispatcher at
        /// background priority. BeginInvoke returns before the clear and add run, so for a moment
        /// the collection still holds the previous blocks.
        /// </summary>
        protected override void UpdateResult()
        {

            if (this._atom == null)
            {
                this._atom = Parent.Atom as AtomDLOCR;
            }
            this._atom.GetResult(out List<TextBlockReal> rets);
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                OCRResult.Clear();
               OCRResult.AddRange(rets);
            }));

        }


        #endregion
    }
}
