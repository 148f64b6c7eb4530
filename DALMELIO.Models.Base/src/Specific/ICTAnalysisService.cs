/*
 * ICTAnalysisInfo forms a tree through Children, each node holding a name, display name, time used
 * and selection flag. The service takes timings by name through Add, exposes the process items,
 * takes a set-only dictionary of selected items and raises Changed.
 */
using System;
using DALMELIO.Core.Interfaces;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    public interface ICTAnalysisInfo
    {
        string Name { get; set; }
        string DisplayName { get; set; }
        double TimeUsed { get; set; }
        bool Selected { get; set; }
        IList<ICTAnalysisInfo> Children { get; set; }
    }

    public interface ICTAnalysisService : IResetService
    {
        event EventHandler<ICTAnalysisInfo> Changed;
        void Add(string name, double timeUsed);
        IList<ICTAnalysisInfo> GetProcessItems { get; }
        IDictionary<string, ICTAnalysisInfo> SelectedItems { set; }
        bool Valid { get; set; }
    }
}
