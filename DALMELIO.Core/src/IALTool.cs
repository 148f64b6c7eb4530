using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// An algorithm tool that an atom creates and disposes; each atom knows its tool's own type.
    /// </summary>
    public interface IALTool : IDisposable
    {
    }
}
