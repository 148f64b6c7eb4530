namespace BelreTra.Common
{
    /// <summary>
    /// Operator-level results of the BradadexOperatorSet string options. A name the operator does
    /// not know is reported with the library's input-control-value code, so the native error text
    /// for that code describes it.
    /// </summary>
    public enum EBradadexResult
    {
        BRADADEX_BADPARAM_NAME = (int)ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE,
    }

    /// <summary>
    /// Value the library reports for the BRADADEX_SYS_TYPE_CLOCKWISE system parameter when angles
    /// run clockwise (the TRUE value of EBradadexSysValueType).
    /// </summary>
    public enum EBradadexSysClockwise
    {
        BRADADEX_SYS_CLOCKWISE_CLOCKWISE = (int)Params.EBradadexSysValueType.BRADADEX_SYS_TRUE,
    }
}
