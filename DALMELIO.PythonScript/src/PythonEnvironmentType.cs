using DALMELIO.Core.Utilities;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// Python环境类型枚举
    /// </summary>
    public enum PythonEnvironmentType
    {
        /// <summary>
        /// 内置环境 - 使用程序自带的Python
        /// </summary>
        [TranslaterDescription("Atom.PythonScript.BuiltIn")]
        BuiltIn = 0,

        /// <summary>
        /// 工程环境 - 使用当前工程配置的Python
        /// </summary>
        [TranslaterDescription("Atom.PythonScript.Project")]
        Project = 1,

        /// <summary>
        /// 自定义环境 - 使用用户外部配置的Python
        /// </summary>
        [TranslaterDescription("Atom.PythonScript.Custom")]
        Custom = 2
    }
}
