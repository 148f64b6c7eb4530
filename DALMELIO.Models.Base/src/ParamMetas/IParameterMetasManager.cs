/*
 * Exposes the RootPath string of a parameter metadata manager.
 */
using System.Collections.Concurrent;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.ParamMetas
{
    public interface IParameterMetasManager
    {
        string RootPath { get; }
    }
}
