/*
 * Selects the step layout from the StepMode of an InnerAtomStep_ViewModel item; both templates are
 * public properties that must be assigned before selection runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// Picks the step layout by StepMode: SingleAtom gives the single layout, MuiltAtom the multi layout.
    /// </summary>
    internal class InnerAtomStepTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Single { get; set; }
        public DataTemplate Mulit { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                InnerAtomStep_ViewModel viewModel = item as InnerAtomStep_ViewModel;
                if (viewModel != null)
                {
                    if (viewModel.StepMode == InnerAtomStepMode.SingleAtom) return this.Single;
                    if (viewModel.StepMode == InnerAtomStepMode.MuiltAtom) return this.Mulit;
                }
                // Reached for items that are not InnerAtomStep_ViewModel and for any StepMode
                // other than SingleAtom or MuiltAtom, so such items get no template.
                return null;
            }
            catch
            {
                return null;
            }
        }
        
    }
}
