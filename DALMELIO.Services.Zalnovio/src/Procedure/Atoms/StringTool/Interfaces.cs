using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    // Repeat of IParameterItem; the built copy stands in IStringToolItem.cs.
#if false
    public interface IParameterItem : IPropertyData, ISerialize
    {
        /// <summary>
        /// Gives the order of parameters within an operation.
        /// </summary>
        int Sequence { get; set; }
    }
#endif

    public interface IRefParameterItem : IParameterItem, IPropertyData, ISerialize
    {
        /// <summary>
        /// Points to a value produced elsewhere in the procedure rather than holding a fixed value.
        /// </summary>
        RefItemBase RefItem { get; }
    }

    public interface IConvertableParameterItem : IParameterItem, IPropertyData, ISerialize
    {
        /// <summary>
        /// Holds the format rules applied before the value is used.
        /// </summary>
        ConvertableParameterSetting Setting { get; set; }

        IConvertableParameterItem Clone();
    }

    /// <summary>
    /// Parameter set of one string operation; ParametersChanged fires when the Parameters list
    /// changes.
    /// </summary>
    public interface IStringOperationParameter : ISerialize
    {
        NotificationList<IParameterItem> Parameters { get; }

        event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;

        StringOperationResultEnum CheckParametersValid();

        /// <summary>
        /// Checks that referenced items still resolve before the operation runs.
        /// </summary>
        bool ValidateRefItem();

        /// <summary>
        /// Links the parameters back to the operation that uses them.
        /// </summary>
        void SetOwner(IStringOperationItem owner);
    }

    public interface IStringOperationInputParameter : IStringOperationParameter, ISerialize
    {
        /// <summary>
        /// The source string that the operation works on, taken from a referenced value.
        /// </summary>
        RefParameterItem<string> Input { get; }
    }

    public interface IStringOperationItem : ISerialize
    {
        string Id { get; }

        string Name { get; set; }

        int Sequence { get; set; }

        bool IsOutput { get; set; }

        StringOperationMethodEnums Method { get; }

        /// <summary>
        /// Raw result of the last Execute; OutputStringValue gives the same result as text.
        /// </summary>
        object OutputValue { get; }

        string OutputStringValue { get; }

        IStringOperationParameter OperationParameter { get; }

        StringOperationResultEnum Result { get; }

        object Execute();

        object GetParameterValue(IParameterItem parameterItem);

        /// <summary>
        /// Returns the referenced value as it is, before any conversion.
        /// </summary>
        object GetRefParameterOrignalValue(IRefParameterItem refParam);

        object GetConvertableParameterFormatValue(IConvertableParameterItem parameterItem);

        /// <summary>
        /// The copy takes the given sequence so it can sit at a new place in the list.
        /// </summary>
        IStringOperationItem Clone(int squence);

        bool ValidateParametersRefItem();
    }
}
