/*
 * Edits a ushort through the numeric header with a step of 1 and the full 0 to 65535 range.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class UshortTextBoxHeaderViewModel : NumbericInputTextBoxHeaderViewModel<ushort>
    {
        public UshortTextBoxHeaderViewModel(string description, Action<ushort> setAction, Func<ushort> getAction) :
                base(description, setAction, getAction)
        {
            Increasement = 1; MinValue = 0; MaxValue = ushort.MaxValue;
        }
    }
}
