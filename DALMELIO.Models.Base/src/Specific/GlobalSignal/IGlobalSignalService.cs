using System;
using System.Collections.Generic;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base.Specific.GlobalSignal
{
    /// <summary>
    /// Passes global signals on to their listeners, holds the online status, and makes recipe
    /// switches wait until every module has finished.
    /// </summary>
    public interface IGlobalSignalService
    {
        /// <summary>
        /// Raised after a signal has been triggered.
        /// </summary>
        event NotifyEventHandler<IGlobalSignal> SignalTriggered;

        OnLineStatus OnLineStatus { get; }

        void UpdateOnLineStatus(OnLineStatus status);

        /// <summary>
        /// Prepares a recipe switch of the template; false when the template is unknown.
        /// </summary>
        bool PreSwitchRecipe(string recipeTemplateId);

        bool SignalTrigger(IGlobalSignal signal);

        bool RecipeInstanceChanged(IGlobalSignal signal);

        /// <summary>
        /// Copies the online status onto the signal atoms of the main page.
        /// </summary>
        void UpdateSignalOnLineStatus();

        void Load();

        /// <summary>
        /// Keeps objects to dispose of once the switch of the recipe template is done.
        /// </summary>
        void AddToDisposeDic(string templateID, IList<IDisposable> disposables);
    }
}
