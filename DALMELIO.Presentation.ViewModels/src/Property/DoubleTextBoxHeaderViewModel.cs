/*
 * Edits a double through the numeric header with a step of 1 and bounds spanning the whole double
 * range.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class DoubleTextBoxHeaderViewModel : NumbericInputTextBoxHeaderViewModel<double>
    {
        public DoubleTextBoxHeaderViewModel(string description, Action<double> setAction, Func<double> getAction) :
                base(description, setAction, getAction)
        {
            Increasement = 1; MinValue = double.MinValue; MaxValue = double.MaxValue;
        }
    }
}
