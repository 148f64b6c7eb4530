/*
 * Runs tools given by ServiceToolInfo or by executable path and arguments, runs command strings
 * and exposes a provider of third-party tools.
 */
namespace DALMELIO.Models.Base
{
    public interface IServiceToolService
    {
        IThirdToolsProvider ThirdToolsProvider { get; }
        void Execute(ServiceToolInfo serviceToolInfo);
        void Execute(string exeFilePath, string args);

        void RunCmd(string cmd);
    }
}
