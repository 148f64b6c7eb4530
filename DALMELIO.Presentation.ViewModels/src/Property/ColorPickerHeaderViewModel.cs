/*
 * String header control whose value is read and written through the getter and setter delegates it
 * is given.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property;

public class ColorPickerHeaderViewModel : HeaderControlViewModel<string>
{
    public ColorPickerHeaderViewModel(string description, Action<string> setAction, Func<string> getAction)
        : base(description, setAction, getAction)
    {
    }
}
