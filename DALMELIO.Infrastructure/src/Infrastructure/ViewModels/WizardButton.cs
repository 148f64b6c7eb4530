/*
 * Describes one wizard button as its type, an optional caption and an optional action to run. All
 * three are fixed once constructed, and Command and Description may be null.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.ViewModels
{
    public class WizardButton
    {
        public WizardButtonEnum ButtonType { get; private set; }
        public string Description { get; private set; }
        public Action Command { get; private set; }

        public WizardButton(WizardButtonEnum buttonType, Action command = null, string description = null)
        {
            ButtonType = buttonType;
            Description = description;
            Command = command; 
        }
    }
}
