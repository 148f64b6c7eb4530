using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// The open project: loads, saves, starts and stops it and reports its running status.
    /// </summary>
    public interface IZalnovioService
    {
        event EventHandler StatusChanged;

        event EventHandler ZalnovioFolderChanged;

        event EventHandler ZalnovioSaving;

        event EventHandler ZalnovioLoaded;

        RunningStatus Status { get; }

        bool QuestionSaveBeforRun { get; }

        string WorkFolder { get; set; }

        /// <summary>
        /// Folder of the open project file; empty when none is open.
        /// </summary>
        string ZalnovioFolder { get; }

        string ZalnovioFilePath { get; }

        IZalnovioExternConfig ExternConfig { get; set; }

        /// <summary>
        /// Paths of the project files being opened.
        /// </summary>
        List<string> OpenningZalnovio { get; set; }

        bool BackUpEnabled { get; set; }

        bool IsLoaded { get; }

        /// <summary>
        /// Whether the project may be saved now.
        /// </summary>
        bool SaveValid { get; }

        /// <summary>
        /// Problems found while saving, by the name of the item concerned.
        /// </summary>
        Dictionary<string, string> SaveFileCheckErrorMessages { get; }

        void Save(string zalnovioFilePath);

        /// <summary>
        /// Saves only the part of the project that belongs to the feature.
        /// </summary>
        void Save(FeatureType featureType);

        /// <summary>
        /// Checks and unpacks the project file; Load then reads it. False when it cannot be
        /// opened.
        /// </summary>
        bool PreLoad(string zalnovioFilePath);

        void Load();

        void LoadBlank(string folder);

        void Start();

        void Stop();

        void Close(bool closeMainWindow);
    }
}
