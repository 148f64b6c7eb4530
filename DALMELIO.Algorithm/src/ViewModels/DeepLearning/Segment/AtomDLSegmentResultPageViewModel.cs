/*
 * Result page of the segmentation tool: on each update requested by the base class it fetches the
 * SegBlock list from the AtomDLSegment atom and copies it into SegmentResult for the page template
 * named by DataTemplateKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Segment
{
    class AtomDLSegmentResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        #region Properties

        public override string DataTemplateKey { get { return "AtomAlgo.Geometry.SegmentResultPage.DataTemplate"; } }
        public AtomDLSegmentSetting _setting { get; private set; }
        public AtomDLSegment _atom { get; private set; }

      
        public ObservableCollection<SegBlock> SegmentResult { get; set; } = new ObservableCollection<SegBlock>();

        #endregion

        #region Constructor
        public AtomDLSegmentResultPageViewModel(
            AtomAlgoSettingViewModelBase parent,
            VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            this._setting = parent.Setting as AtomDLSegmentSetting;
            this._atom = parent.Atom as AtomDLSegment;
        }
        #endregion
        #region Event Methods
        /// <summary>
        /// Falls back to Parent.Atom when the constructor cast left _atom null, then reads the
        /// blocks synchronously. The swap into SegmentResult is queued on the main dispatcher at
        /// background priority. Because BeginInvoke returns right away, the old blocks stay visible
        /// until the queued clear and add run.
        /// </summary>
        protected override void UpdateResult()
        {

            if (this._atom == null)
            {
                this._atom = Parent.Atom as AtomDLSegment;
            }
            this._atom.GetResult(out List<SegBlock> rets);
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                SegmentResult.Clear();
               SegmentResult.AddRange(rets);
            }));

        }


        #endregion
    }
}
