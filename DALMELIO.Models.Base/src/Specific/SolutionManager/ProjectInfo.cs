using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific.SolutionManager
{
    /// <summary>
    /// A project on disk: its folder, its project file, its preview image and when it was last
    /// opened.
    /// </summary>
    public class ProjectInfo : BaseInfo
    {
        public string FolderPath { get; set; }

        public string ZalnovioFilePath { get; set; }

        public string ImagePath { get; set; }

        public DateTime LastDateTime { get; set; }
    }

    /// <summary>
    /// A folder of projects shown as one group.
    /// </summary>
    public class ProjectGroupInfo : BaseInfo
    {
        public string FolderPath { get; set; }

        public string ImagePath { get; set; }

        public IList<ProjectInfo> Projects { get; } = new List<ProjectInfo>();
    }

    /// <summary>
    /// A kind of template with its groups of template projects.
    /// </summary>
    public class TemplateInfo : BaseInfo
    {
        public TemplateType Type { get; set; }

        public IList<ProjectGroupInfo> ProjectGroups { get; } = new List<ProjectGroupInfo>();
    }
}
