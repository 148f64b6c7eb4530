/*
 * Tracks help keys for the main view, the module and the toolbox plus a title, each with its own
 * string event, and maps a key to a URI or a sample path.
 */
using System;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Models.Base.Specific
{
    public interface IHelpTopicService : IResetService
    {
        event EventHandler<string> MainHelpTopicChanged;

        event EventHandler<string> ModuleHelpTopicChanged;

        event EventHandler<string> ToolBoxHelpTopicChanged;

        event EventHandler<string> TitleChanged;

        string GetUri(string key);

        string GetSamplePath(string key);

        void SetMainHelpTopic(string key);

        void SetModuleHelpTopic(string key);

        void SetToolBoxHelpTopic(string key);

        void SetTitle(string key);
        void Initialize();
    }
}
