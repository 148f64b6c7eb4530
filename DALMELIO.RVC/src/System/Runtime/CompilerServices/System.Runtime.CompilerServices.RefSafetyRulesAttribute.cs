using System;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    #region 兼容低版本编译器
    /// <summary>
    /// Applies once per module and is not inherited, matching the attribute it stands in for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Keeps the language version number given when the module is marked.
        /// </summary>
        public RefSafetyRulesAttribute(int version) => this.Version = version;
        //
        // 摘要:
        //     Gets the language version with which the APIs were compiled.
        public int Version { get; }
    }
    #endregion
}
