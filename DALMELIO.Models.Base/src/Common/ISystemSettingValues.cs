namespace DALMELIO.Models.Base.Common
{
    /// <summary>
    /// Reads system setting values by parameter name.
    /// </summary>
    public interface ISystemSettingValues
    {
        /// <summary>
        /// The value as text; empty when no parameter has the name.
        /// </summary>
        string GetParameterValue(string parameterName);

        /// <summary>
        /// The parameter itself, or null when none has the name.
        /// </summary>
        object GetParameter(string parameterName);
    }
}
