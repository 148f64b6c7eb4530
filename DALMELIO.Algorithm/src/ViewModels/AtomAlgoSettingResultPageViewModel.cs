/*
 * Result-data page bound to a result record view model. It recomputes its contents once at
 * construction and again whenever the atom ends with `Succeeded` or `Failed`, and it forwards
 * graphic selections from the record. Both hooks do nothing here and are meant to be overridden.
 * `OnClean` removes both subscriptions.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels
{
    public class AtomAlgoSettingResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        public VPRecordViewModel RecordVM { get; private set; }

        public AtomAlgoSettingResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
            RecordVM = resultRecordVM;
            RecordVM.SelectedResultGraphicChanged += RecordVM_SelectedResultGraphicChanged;
            // Requires a non-null parent whose `Atom` is set; the base constructor has already
            // stored `parent` in `Parent`.
            Parent.Atom.StatusChanged += Atom_StatusChanged;
            // This virtual call runs before the body of any derived constructor, so an override
            // sees only that subclass's field initializers, not state set in its constructor body.
            UpdateResult();
        }

        private void Atom_StatusChanged(object sender, System.EventArgs e)
        {
            // Other statuses are ignored, so results are refreshed only once a run has ended.
            if (Parent.Atom.Status == AtomStatus.Succeeded || Parent.Atom.Status == AtomStatus.Failed)
            {
                UpdateResult();
            }
        }

        private void RecordVM_SelectedResultGraphicChanged(VPGeometryViewModel vm)
        {
            OnSelectedPointChanged(vm);
        }

        protected virtual void UpdateResult()
        {
            return;
        }

        protected virtual void OnSelectedPointChanged(VPGeometryViewModel vm)
        {

        }

        protected override void OnClean()
        {
            RecordVM.SelectedResultGraphicChanged -= RecordVM_SelectedResultGraphicChanged;
            Parent.Atom.StatusChanged -= Atom_StatusChanged;
            base.OnClean();
        }

        public override string DataTemplateKey => "AtomAlgo.Setting.DefaultResult.DataTemplate";
    }
}
