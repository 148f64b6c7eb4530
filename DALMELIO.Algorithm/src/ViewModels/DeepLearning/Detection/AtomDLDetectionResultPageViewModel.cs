/*
 * Lists the detection atom's result blocks and links the list to the drawn result graphics.
 * UpdateResult fetches the blocks from the atom and refills DetectionResult on the main
 * dispatcher. Setting SelectedBlock highlights the label and rectangle graphics that belong to
 * that block, matched through a key built from the block's center.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Detection
{
    // DIA_Result页面
    internal class AtomDLDetectionResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        // 结果列表
        public ObservableCollection<DetBlock> DetectionResult { get; set; } = new ObservableCollection<DetBlock>();

        private DetBlock selectedBlock;
        public DetBlock SelectedBlock
        {
            get { return selectedBlock; }
            set
            {
                selectedBlock = value;
                // Every graphic is deselected first, so at most the chosen block's graphics stay
                // highlighted, and a null selection just clears them.
                RecordVM.ResultGraphicsVMs.Foreach(x => x.IsSelected = false);
                if (value != null)
                {
                    // Result geometries are keyed by the center rounded to one decimal and joined
                    // by an underscore, so a block centered at 12.34, 56.78 matches CodeID
                    // 12.3_56.8.
                    var seletedRet = _atom.DLDetectionResulGoemetrys.FirstOrDefault(x => { return x.CodeID == value.CenterX.ToString("0.0") + "_" + value.CenterY.ToString("0.0"); });
                    foreach (var item in RecordVM.ResultGraphicsVMs)
                    {
                        if (seletedRet != null && seletedRet.DetectionLabel.ID == item.ID)
                            item.IsSelected = true;
                        if (seletedRet != null && seletedRet.DetectionRect.ID == item.ID)
                            item.IsSelected = true;
                    }
                }
                RaisePropertyChanged();
            }
        }

        public override string DataTemplateKey => "AtomAlgo.Geometry.DetectionResultPage.DataTemplate";
        public AtomDLDetectionSetting _setting { get; private set; }
        public AtomDLDetection _atom { get; private set; }

        public AtomDLDetectionResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            _setting = parent.Setting as AtomDLDetectionSetting;
            _atom = parent.Atom as AtomDLDetection;
        }

        protected override void UpdateResult()
        {
            if (_atom == null)
                _atom = Parent.Atom as AtomDLDetection;

            _atom.GetResult(out List<DetBlock> rets);

            // The clear and refill are queued on the main dispatcher at background priority, so
            // the collection changes there and only after this method has returned.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new System.Action(() =>
            {
                DetectionResult.Clear();
                DetectionResult.AddRange(rets);
            }));
        }
    }
}
