/*
 * Wraps one MathFunction member with its display name and the text to insert, both read from its
 * MathFunctionAttribute or falling back to the member name.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using DALMELIO.Infrastructure.ViewModels;

    public class FunctionViewModel : ViewModel
    {
        public FunctionViewModel(MathFunction function)
        {
            this.MathFunction = function;
            this.Name = function.GetMethodName();
            this.Completion = function.GetCompletion();
        }

        public string Name { get; private set; }

        public string Completion { get; private set; }

        public MathFunction MathFunction { get; private set; }
    }
}
