using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// One selectable string method with its text key and icon, as the logical and collection
    /// tools have.
    /// </summary>
    public class StringToolMethodViewModel : ElementViewModel<StringOperationMethodEnums>, IIconHost
    {
        private object _icon;

        public StringToolMethodViewModel(StringOperationMethodEnums method)
        {
            Value = method;
            Description = string.Format("StringTool.Method.{0}", method);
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

        private static IconEnum GetIcon(StringOperationMethodEnums method)
        {
            return method switch
            {
                StringOperationMethodEnums.Combine => IconEnum.StringToolCombine,
                StringOperationMethodEnums.Split => IconEnum.StringToolSplit,
                StringOperationMethodEnums.Replace => IconEnum.StringToolReplace,
                StringOperationMethodEnums.Case => IconEnum.StringToolCase,
                StringOperationMethodEnums.Trim => IconEnum.StringToolTrim,
                StringOperationMethodEnums.Remove => IconEnum.StringToolRemove,
                StringOperationMethodEnums.SubString => IconEnum.StringToolSubString,
                StringOperationMethodEnums.Insert => IconEnum.StringToolInsert,
                StringOperationMethodEnums.Find => IconEnum.StringToolFind,
                StringOperationMethodEnums.GetLength => IconEnum.StringToolGetLength,
                _ => IconEnum.None,
            };
        }
    }
}
