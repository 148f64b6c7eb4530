/*
 * Hooks called with a ParameterBase around a value change; ValueChanging returns a bool.
 */
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.Modes
{
    public interface IValueChangeHandler
    {
        bool ValueChanging(ParameterBase parameter);
        void ValueChanged(ParameterBase parameter);
    }
}
