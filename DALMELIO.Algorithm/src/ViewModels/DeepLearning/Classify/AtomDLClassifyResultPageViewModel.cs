/*
 * Shows a classification result as two text lines, the class name and its score, under translated
 * titles set once at construction. UpdateResult pulls both values from the classify atom each time
 * it runs.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.ViewModels.Geometry;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Classify
{
    // DLClassify_Result页面
    class AtomDLClassifyResultPageViewModel : AtomGeometryTextResultPageViewModel
    {
        public AtomDLClassifySetting _setting { get; private set; }
        public AtomDLClassify _atom { get; private set; }

        public AtomDLClassifyResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            // Both casts yield null if the parent holds another setting or atom type; only _atom
            // is checked again later.
            _setting = parent.Setting as AtomDLClassifySetting;
            _atom = parent.Atom as AtomDLClassify;
            TitleMain = TranslateHelper.Translate("Atom.Algorithm2D.DLClassify.TypeName");
            TitleOthers = TranslateHelper.Translate("Atom.Algorithm2D.DLClassify.Score");
        }

        protected override void UpdateResult()
        {
            // Falls back to the parent's current atom when none was captured at construction.
            if (_atom == null)
                _atom = Parent.Atom as AtomDLClassify;

            _atom.GetResult(out string Type, out double score);

            MainResultText = Type;
            // N3 gives three decimals, so a score of 0.98765 shows as 0.988.
            OthersResultText = score.ToString("N3");
            
        }      
    }
}
