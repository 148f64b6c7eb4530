/*
 * Opens and closes solutions: blank, template, sample and glue-wizard template projects, or a
 * project by info or file path, with history, samples, templates and a temp folder exposed.
 */
using System.Collections.Generic;

using DALMELIO.Models.Base.Specific.GlueWizard;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISolutionManagerService
    {
        string TempSolutionFolder { get; }

        string BlankProjectPolder { get; }

        ISolutionHistory SolutionHistory { get; }

        ISolutionSampleProvider SolutionSampleProvider { get; }

        IList<TemplateInfo> Templates { get; }

        void Reload();

        void OpenBlankProject();

        bool OpenTemplateProject(ProjectInfo templateProjectInfo);

        bool OpenSampleProject(ProjectInfo sampleProjectInfo);

        bool Open(ProjectInfo projectInfo);

        string PreOpenGlueWizardTemplateProject(IGlueWizardConfig glueWizardConfig);

        /// <summary>
        /// Takes no arguments, so it has no way to receive a config except through state left by an
        /// earlier call such as PreOpenGlueWizardTemplateProject.
        /// </summary>
        void OpenGlueWizardTemplateProject();

        void Close(bool needReleaseLocker, bool closeMainWindow);

        bool Open(string zalnovioFilePath);

        bool AddTemplate(ProjectInfo info);
    }
}
