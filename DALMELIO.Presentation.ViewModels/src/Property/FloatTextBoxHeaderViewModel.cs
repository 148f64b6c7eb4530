/*
 * Edits a float through the numeric header with a step of 1 and bounds spanning the whole float
 * range.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class FloatTextBoxHeaderViewModel : NumbericInputTextBoxHeaderViewModel<float>
    {
        public FloatTextBoxHeaderViewModel(string description, Action<float> setAction, Func<float> getAction) :
                base(description, setAction, getAction)
        {
            Increasement = 1; MinValue = float.MinValue; MaxValue = float.MaxValue;
        }
    }
}
