using DALMELIO.Core.Utilities;

namespace DALMELIO.Core.Enums
{
    /// <summary>
    /// Debug/Info level records the correct information of the execution process
    /// Warn level recording logic exceptions are also common validation failures, which do not interfere with system operation and can be ignored if necessary
    /// Error level recording some unpredictable exception information.Some key access value failure, such as file load failure, serialization parsing failure
    /// It is not necessary to record system or API exception information, and you need to consider recording again
    /// The designer need to actively write strategies to deal with the built-in exception IO.File or undefined exception
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Debug informations for non-frequent high-level output
        /// </summary>
        [TranslaterDescription("Verbose")]
        Verbose = 0,

        /// <summary>
        /// Debug information for develop
        /// </summary>
        [TranslaterDescription("Debug")]
        Debug = 1,

        /// <summary>
        /// Information for client
        /// </summary>
        [TranslaterDescription("Info")]
        Info = 2,

        /// <summary>
        /// Warnning information
        /// </summary>
        [TranslaterDescription("Warning")]
        Warning = 3,

        /// <summary>
        /// Critical errors
        /// </summary>
        [TranslaterDescription("Error")]
        Error = 4,

        Normal = Verbose,
    }
}
