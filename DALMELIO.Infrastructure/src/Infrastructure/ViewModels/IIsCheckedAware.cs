/*
 * Declares a settable IsChecked flag, paired with IsCheckedChanged to signal when it changes.
 */
using System;

namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IIsCheckedAware
    {
        event EventHandler IsCheckedChanged;
        bool IsChecked { get; set; }
    }
}
