/*
 * Keeps a list of recent projects, adds an entry from a file path, persists the list with Save and
 * raises HistoryChanged.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISolutionHistory
    {
        IList<ProjectInfo> LatestHistoryProjects { get; }

        event EventHandler HistoryChanged;

        void Save();

        void Add(string zalnovioFilePath);
    }
}
