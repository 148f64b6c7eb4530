/*
 * Gathers the enums used by the string tool: operation results, name check results, case mode,
 * operation type, find direction and trim mode. Members have no explicit values, so each enum
 * counts from zero in declaration order.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    #region String 工具枚举

    /// <summary>
    /// 字符串结果
    /// </summary>
    public enum StringOperationResultEnum
    {
        /// <summary>
        /// OK is 0, the default value of the enum, so a result that was never set reads as OK.
        /// </summary>
        [TranslaterDescriptionAttribute("StringOperationResult.OK")]
        OK,
        [TranslaterDescriptionAttribute("StringOperationResult.Failed")]
        Failed,
        [TranslaterDescriptionAttribute("StringOperationResult.InputInValid")]
        InputInValid,
        [TranslaterDescriptionAttribute("StringOperationResult.ParameterInvalid")]
        ParameterInvalid,

        [TranslaterDescriptionAttribute("StringOperationResult.IndexInValid")]
        IndexInValid,
        [TranslaterDescriptionAttribute("StringOperationResult.LengthInValid")]
        LengthInValid,
    }

    /// <summary>
    /// 字符串名称合法性检查结果
    /// </summary>
    public enum NameValidResultEnum
    {
        /// <summary>
        /// Ok is 0 and is therefore the enum's default value.
        /// </summary>
        [TranslaterDescriptionAttribute("StringTool.CheckName.OK")]
        Ok,
        [TranslaterDescriptionAttribute("StringTool.CheckName.NotEmpty")]
        NotEmpty,
        [TranslaterDescriptionAttribute("StringTool.CheckName.NotOnlyPrefix")]
        NotOnlyPrefix,
        [TranslaterDescriptionAttribute("StringTool.CheckName.NotStartWithPrefix")]
        NotStartWithPrefix,
        [TranslaterDescriptionAttribute("StringTool.CheckName.NotDuplicate")]
        NotDuplicate,

    }

    /// <summary>
    /// 字符串操作大小写
    /// </summary>
    public enum StringCaseEnums
    {
        ToUpper,
        ToLower,
    }

    /// <summary>
    /// 字符串操作类型
    /// </summary>
    public enum StringOperationMethodEnums
    {
        /// <summary>
        /// These are ten operation kinds, from Combine = 0 through GetLength = 9. Adding one in the
        /// middle renumbers every member after it.
        /// </summary>
        Combine,
        Split,
        Replace,
        Case,
        Trim,
        Remove,
        SubString,
        Insert,
        Find,
        GetLength,
    }

    /// <summary>
    /// 字符串查找类型
    /// </summary>
    public enum StringFindEnums
    {
        /// <summary>
        /// First is 0, so a find direction that was never set means First.
        /// </summary>
        First,
        Last,
    }

    /// <summary>
    /// 字符串清除类型
    /// </summary>
    public enum StringTrimEnums
    {
        Start,
        End,
        All,
        StartAndEnd,
        UnprintableChars,
    }

    #endregion
}
