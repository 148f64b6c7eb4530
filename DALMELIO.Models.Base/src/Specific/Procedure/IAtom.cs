using System;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// One step of a flow page: placed on the diagram through its display cell, configured
    /// through its Setting, and run by the flow.
    /// </summary>
    public interface IAtom : IRunAtom, IDisplayElement, IDiagramDesignItem, ISerialize, IImportExport, ILicenseData
    {
        string Id { get; }

        string Name { get; }

        /// <summary>
        /// The name shown for the step; CustomizedName, when set, is the name the user gave it.
        /// </summary>
        string DisplayName { get; }

        string CustomizedName { get; set; }

        event EventHandler<ValueChangedEventArgs<string>> DisplayNameChanged;

        /// <summary>
        /// Position of the step in its flow page.
        /// </summary>
        int Sequence { get; set; }

        /// <summary>
        /// Name under which the step writes its log entries.
        /// </summary>
        string Owner { get; set; }

        ToolInfo Tool { get; set; }

        IAtomInputSetting Setting { get; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// Whether the flow stops when this step fails.
        /// </summary>
        bool IsInteruptIfFailed { get; set; }

        /// <summary>
        /// Index of the background colour shown on the diagram, -1 for none.
        /// </summary>
        int BackgroundEnum { get; set; }

        event EventHandler<ValueChangedEventArgs<int>> BackgroundEnumChanged;

        /// <summary>
        /// Checks the setting and records what is wrong; returns whether the step can run.
        /// </summary>
        bool Validate();

        void CleanValidateResult();

        IAtom Clone();

        /// <summary>
        /// Called after the step is added to, or removed from, its flow page.
        /// </summary>
        void OnAdded();

        void OnDeleted();
    }
}
