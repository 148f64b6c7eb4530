using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// Boolean operand of an And/Or step, taken from a reference or an earlier step by name.
    /// </summary>
    public class ConvertableRefParameterItemFilterViewModel : RefParameterItemFilterViewModel
    {
        public ConvertableRefParameterItemFilterViewModel(LogicalOperationItemViewModel parent, IConvertableParameterItem parameterItem)
            : base(parent, (IRefParameterItem)parameterItem)
        {
        }
    }
}
