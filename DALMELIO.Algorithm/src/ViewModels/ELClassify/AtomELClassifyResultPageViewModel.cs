/*
 * Shows the category name and score of the classification result as two read-only header items,
 * and refreshes both whenever the atom's status reaches Passed or Failed. The constructor
 * subscribes to the atom's StatusChanged event. OnClean removes that subscription, cleans both
 * items and drops the atom reference, so nothing may use this page after OnClean.
 */
using System;
using System.Windows;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    public class AtomELClassifyResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        AtomELClassify _atom;

        public AtomELClassifyResultPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            VMType = AlgoPageViewModelType.ResultData;

            Description = "Atom.ELClassify.ResultPage";

            // The parent's atom must be an AtomELClassify. With any other type the cast gives null
            // and the subscription on the next line throws.
            _atom = parent.Atom as AtomELClassify;

            _atom.StatusChanged += _atom_StatusChanged;

            // The setter lambdas do nothing. The getters read the atom's current result each time
            // they run and give null while no ELClassifyResult is set.
            CategoryNameVM = new TextBlockHeaderViewModel("Atom.ELClassify.ResultPage.CategoryName", v => { },
                () => (_atom.Result as ELClassifyResult)?.Name);
            CategoryScoreVM = new TextBlockHeaderViewModel("Atom.ELClassify.ResultPage.CategoryScore", v => { },
                () => (_atom.Result as ELClassifyResult)?.Score.ToString());
        }

        public override string DataTemplateKey => "AtomAlgo.ELClassify.ResultPage.DataTemplate";

        public TextBlockHeaderViewModel CategoryNameVM { get; set; }
        public TextBlockHeaderViewModel CategoryScoreVM { get; set; }

        #region Override

        protected override void OnClean()
        {
            base.OnClean();

            _atom.StatusChanged -= _atom_StatusChanged;

            CategoryNameVM.Clean();
            CategoryScoreVM.Clean();
            _atom = null;
        }
        #endregion
        #region Event Handler
        private void _atom_StatusChanged(object sender, EventArgs e)
        {
            // Other statuses leave the shown values as they were. Only a finished run, passed or
            // failed, makes both items re-read the result.
            if (_atom.Status == AtomStatus.Passed || _atom.Status == AtomStatus.Failed)
                UpdateResult();
        }
        #endregion

        #region Method
        private void UpdateResult()
        {
            CategoryNameVM.RaiseValue();
            CategoryScoreVM.RaiseValue();
        }
        #endregion
    }
}
