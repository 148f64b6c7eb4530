using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// One selectable logical method with its text key and icon.
    /// </summary>
    public class LogicalToolMethodViewModel : ElementViewModel<LogicalOperationMethodEnums>, IIconHost
    {
        private object _icon;

        public LogicalToolMethodViewModel(LogicalOperationMethodEnums method)
        {
            Value = method;
            // The text key is built from the enum name, so renaming an enum member needs a
            // matching resource key.
            Description = string.Format("Atom.LogicalTool.Method.{0}", method);
            Icon = GetIcon(method);
        }

        public object Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }

        private static IconEnum GetIcon(LogicalOperationMethodEnums method)
        {
            switch (method)
            {
                case LogicalOperationMethodEnums.NumericCompare:
                    return IconEnum.LogicalNumCompare;
                case LogicalOperationMethodEnums.StringCompare:
                    return IconEnum.LogicalStringCompare;
#if false // the engine's LogicalOperationMethodEnums has no ParameterCheck method
                case LogicalOperationMethodEnums.ParameterCheck:
                    return IconEnum.LogicalParameterCheck;
#endif
                case LogicalOperationMethodEnums.OR:
                    return IconEnum.LogicalOr;
                case LogicalOperationMethodEnums.XOR:
                    return IconEnum.LogicalXOR;
                case LogicalOperationMethodEnums.And:
                    return IconEnum.LogicalAnd;
                // Methods without an icon of their own show none.
                default:
                    return IconEnum.None;
            }
        }
    }
}
