using System;

namespace DALMELIO.Models.Base.Specific.GlobalSignal
{
    /// <summary>
    /// A signal for the whole solution, such as going online or switching a recipe.
    /// </summary>
    public interface IGlobalSignal
    {
        /// <summary>
        /// Raised when the signal has taken effect.
        /// </summary>
        event EventHandler Triggered;

        /// <summary>
        /// Applies the signal; false when it could not.
        /// </summary>
        bool Trigger();
    }
}
