/*
 * Abstract atom base exposing a native-pointer tool handle that only this class can set.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public abstract class AtomAlgorithm2DBase : AtomBase, IAtomAlgorithm2D
    {
        public IntPtr ToolHandle { get; private set; }
    }
}
