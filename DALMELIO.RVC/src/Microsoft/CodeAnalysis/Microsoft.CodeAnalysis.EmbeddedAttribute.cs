/*
 * Declares an empty, sealed, internal attribute class with only a parameterless constructor.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    #region 兼容低版本编译器
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute() { }
    }
    #endregion
}
