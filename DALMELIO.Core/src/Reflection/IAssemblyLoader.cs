using System.Reflection;

namespace DALMELIO.Core.Reflection
{
    /// <summary>
    /// Loads an assembly from a file path; VPAssembly uses the one given to Initialize.
    /// </summary>
    public interface IAssemblyLoader
    {
        Assembly Load(string assemblyPath);
    }
}
