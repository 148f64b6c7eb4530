/*
 * Hosts the view model for the label display manager of a glue display atom and redraws the atom's
 * interactive graphics whenever a label item changes.
 */
using System;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_GlueDisplay_ViewModel : InnerAtomViewModelBase
    {
        public InnerAtom_GlueDisplay_ViewModel(InnerAtom_GlueDisplayBase atom) : base(atom)
        {
            ManagerVM = new InnerLabelDisplayManager_ViewModel((atom.Setting as InnerAtomSetting_GlueDisplayBase).LabelDisplayManager);
            // Every label item change redraws the display through UpdateDisplay.
            ManagerVM.LabelDisplayItemChanged += ManagerVM_LabelDisplayItemChanged;
        }

        public InnerLabelDisplayManager_ViewModel ManagerVM { get; }

        private void ManagerVM_LabelDisplayItemChanged(object sender, EventArgs e)
        {
            UpdateDisplay();
        }

        /// <summary>
        /// The handler is removed before the manager is cleaned, so no redraw can fire once cleanup
        /// has run.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            ManagerVM.LabelDisplayItemChanged -= ManagerVM_LabelDisplayItemChanged;
            ManagerVM.Clean();
        }

        /// <summary>
        /// Removes both graphic sets and then draws the interactive graphics. The image is not
        /// touched, so only the overlays change.
        /// </summary>
        public override void UpdateDisplay()
        {
            var glueAtom = Atom as InnerAtom_GlueDisplayBase;
            glueAtom.TriggerToRemoveGraphic(glueAtom, false);
            glueAtom.TriggerToRemoveGraphic(glueAtom, true);
            glueAtom.TriggerToUpdateGraphic(glueAtom, glueAtom.GetInteractiveGraphics());
        }
    }
}
