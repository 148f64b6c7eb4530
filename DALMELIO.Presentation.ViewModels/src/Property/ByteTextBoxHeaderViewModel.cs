/*
 * Edits a byte through the numeric header with a step of 1 and the full 0 to 255 range.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class ByteTextBoxHeaderViewModel : NumbericInputTextBoxHeaderViewModel<byte>
    {
        public ByteTextBoxHeaderViewModel(string description, Action<byte> setAction, Func<byte> getAction) :
                base(description, setAction, getAction)
        {
            Increasement = 1; MinValue = 0; MaxValue = byte.MaxValue;
        }
    }
}
