/*
 * Declares a settable IsActive flag with an event that signals when it changes.
 */
using System;

namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IActiveAware
    {
        event EventHandler IsActiveChanged;
        bool IsActive { get; set; }
    }
}
