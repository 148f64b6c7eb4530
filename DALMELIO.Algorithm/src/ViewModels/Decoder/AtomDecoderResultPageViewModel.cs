/*
 * Shows decoded codes from an AtomDecoder on the result page and links the selected code to its
 * drawn graphics. UpdateResult copies the atom's DecoderResults into the bound DecoderResults list
 * on the main dispatcher. Setting SelectedDecoderResult first deselects every result graphic. It
 * then selects the label, rectangle and centre-point graphics of the matching code.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Decoder;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Decoder
{
    public class AtomDecoderResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        #region 属性
        /// <summary>
        /// 算法属性
        /// </summary>
        public AtomSettingDecoder _setting { get; private set; }
        public AtomDecoder _atom { get; private set; }

        public ObservableCollection<DecoderResult> DecoderResults { get; set; } = new ObservableCollection<DecoderResult>();
        DecoderResult selectedDecoderResult;
        public DecoderResult SelectedDecoderResult
        {
            get => selectedDecoderResult;
            set
            {
                selectedDecoderResult = value;
                RecordVM.ResultGraphicsVMs.Foreach(x => x.IsSelected = false);
                if (value != null)
                {
                    // A code's geometry is matched by an ID made of its centre coordinates, "X_Y",
                    // so two codes with the same centre cannot be told apart here. If no geometry
                    // matches, codeResultRect is null and nothing gets selected.
                    var codeResultRect = _atom.CodeResulGoemetrys.FirstOrDefault(x => x.CodeID == $"{value.CenterX}_{value.CenterY}");
                    // Each of the three checks compares one part of the code's geometry with the
                    // graphic's ID, and each graphic that matches is selected.
                    if (codeResultRect != null)
                    foreach (var geometry in RecordVM.ResultGraphicsVMs)
                    {
                        if (value != null && codeResultRect.CodeLabel.ID == geometry.ID)
                        {
                            geometry.IsSelected = true;
                        }
                        if (value != null && codeResultRect.CodeRect.ID == geometry.ID)
                        {
                            geometry.IsSelected = true;
                        }
                        if (value != null && codeResultRect.CodeCenterPoint.ID == geometry.ID)
                        {
                            geometry.IsSelected = true;
                        }
                    }                    
                }
                // Raised on every assignment, including the same value, and only after the
                // graphics are updated.
                this.RaisePropertyChanged();
            }
        }
        #endregion
        public override String DataTemplateKey => "AtomAlgo.Geometry.DecoderResultPage.DataTemplate";
        #region 构造
        public AtomDecoderResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            _setting = parent.Setting as AtomSettingDecoder;
            _atom = parent.Atom as AtomDecoder;
        }
        protected override void UpdateResult()
        {
            // _atom is read again from the parent if it is not set, so the parent's atom must then
            // be an AtomDecoder.
            if (_atom == null) { _atom = this.Parent.Atom as AtomDecoder; }
            // When the atom has no results, the list is left as it was and is not cleared.
            if (_atom.DecoderResults != null)
            {
                //控件线程刷新
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() => 
                {
                    // This runs later on the main thread, so the list is cleared and refilled
                    // after UpdateResult returns. It uses whatever _atom.DecoderResults holds at
                    // that moment.
                    DecoderResults.Clear();
                    foreach (var item in _atom.DecoderResults)
                    {
                        // Each entry is a new DecoderResult holding angle, index and content. Its
                        // centre point takes its space name from the code rectangle.
                        DecoderResults.Add(new DecoderResult()
                        {
                            CodeAngle = item.CodeAngle,
                            Index = item.Index,
                            CodeCenterPoint = new VPPoint(item.CenterX, item.CenterY) { SpaceName = item.CodeRect.SpaceName },
                            CodeContent = item.CodeContent,
                        });                        
                    }
                }));
            }
        }
        #endregion
    }
}
