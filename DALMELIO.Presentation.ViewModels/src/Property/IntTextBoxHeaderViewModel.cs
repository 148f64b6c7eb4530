/*
 * Edits an int through the numeric header with a step of 1 and the full int range. NumberOfDigits
 * is 0 because whole numbers take no decimals.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class IntTextBoxHeaderViewModel : NumbericInputTextBoxHeaderViewModel<int>
    {
        public IntTextBoxHeaderViewModel(string description, Action<int> setAction, Func<int> getAction) :
                base(description, setAction, getAction)
        {
            Increasement = 1; MinValue = int.MinValue; MaxValue = int.MaxValue;
            NumberOfDigits = 0;
        }
    }
}
