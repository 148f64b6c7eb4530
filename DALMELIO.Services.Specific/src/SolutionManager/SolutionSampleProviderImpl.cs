using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Specific.SolutionManager
{
    /// <summary>
    /// The sample projects in the Samples folder beside the program's folder, read from its
    /// SampleConfig.xml in the same Group/Item form as the template config. Loaded on
    /// PostInitialize; a missing config gives no groups.
    /// </summary>
    public class SolutionSampleProviderImpl : ISolutionSampleProvider, IPostInitialize
    {
        private readonly string _sampleFolder;
        private readonly string _sampleConfigFilePath;

        public IList<ProjectGroupInfo> ProjectGroups { get; } = new List<ProjectGroupInfo>();

        public SolutionSampleProviderImpl()
        {
            string sampleFolderName = ResourceManager.GetValue<string>("Path", "SampleFolder", @"../Samples");
            _sampleFolder = Path.Combine(ServiceManager.RootPath, sampleFolderName);
            _sampleConfigFilePath = Path.Combine(_sampleFolder, "SampleConfig.xml");
        }

        void IPostInitialize.PostInitialize()
        {
            ProjectGroups.Clear();
            if (!VPFile.Exists(_sampleConfigFilePath))
            {
                return;
            }

            var doc = VPXDocument.LoadXDocument(_sampleConfigFilePath);
            foreach (var groupElement in doc.Root.Elements("Group"))
            {
                var group = SolutionManagerService.LoadProjectGroup(_sampleFolder, groupElement);
                if (group != null)
                {
                    ProjectGroups.Add(group);
                }
            }
        }
    }
}
