/*
 * Chooses whether logging covers .NET code, native code, or both.
 */
using System.Reflection;

namespace DALMELIO.Core
{
    [Obfuscation(Exclude = true)]
    public enum LogType
    {
        Both,
        DotNet,
        Native
    }
}
