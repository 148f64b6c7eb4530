using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// A parameter of an And/Or step chosen from a fixed list of constant strings; the chosen
    /// value is stored on the parameter. The stored value is preselected, else the first entry.
    /// </summary>
    public class ConstStringChoiceParameterItemViewModel : ParameterItemViewModelBase
    {
        public ConstStringChoiceParameterItemViewModel(LogicalOperationItemViewModel parent, ConstStringParameter parameterItem, IList<ConstStringValueInfo> constValues)
            : base(parent, parameterItem)
        {
            Choices = new CollectionViewModel<ConstStringValueViewModel>("Choice");
            var constList = constValues.Select(x => new ConstStringValueViewModel(x)).ToList();
            Choices.AddRange(constList);
            Choices.SelectedItem = constList.FirstOrDefault(x => x.Value == parameterItem.Value?.ToString()) ?? constList.FirstOrDefault();
            Choices.SelectedItemChanged += OnChoicesSelectedItemChanged;
        }

        public CollectionViewModel<ConstStringValueViewModel> Choices { get; }

        private void OnChoicesSelectedItemChanged(object sender, System.EventArgs e)
        {
            if (Choices.SelectedItem != null)
            {
                ParameterItem.Value = Choices.SelectedItem.Value;
            }
        }

        protected override void OnClean()
        {
            Choices.SelectedItemChanged -= OnChoicesSelectedItemChanged;
            Choices.Clear();
            base.OnClean();
        }
    }
}
