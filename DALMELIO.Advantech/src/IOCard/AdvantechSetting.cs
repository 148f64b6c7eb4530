using DALMELIO.Core.Utilities;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// 访问模式
    /// </summary>
    public enum AccessModeEnum
    {
        /// <summary>
        /// 只读模式，创建任何用户操作，其他线程和控制共享访问权限
        /// </summary>
        [TranslaterDescription("Advantech.AccessMode.ModeRead")]
        ModeRead,

        /// <summary>
        /// 写模式，当前线程或控制程序访问设备
        /// </summary>
        [TranslaterDescription("Advantech.AccessMode.ModeWrite")]
        ModeWrite,

        /// <summary>
        /// 写模式，当前线程或控制程序重新配置设备
        /// </summary>
        [TranslaterDescription("Advantech.AccessMode.ModeWriteWithReset")]
        ModeWriteWithReset,

        /// <summary>
        /// 写模式，当前线程和控制程序都能访问设备
        /// </summary>
        [TranslaterDescription("Advantech.AccessMode.ModeWriteShared")]
        ModeWriteShared,
    }

    /// <summary>
    /// 模块索引枚举
    /// </summary>
    public enum ModuleIndexEnum
    {
        /// <summary>
        /// 索引 0
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index0")]
        Index0,

        /// <summary>
        /// 索引 1
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index1")]
        Index1,

        /// <summary>
        /// 索引 2
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index2")]
        Index2,

        /// <summary>
        /// 索引 3
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index3")]
        Index3,

        /// <summary>
        /// 索引 4
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index4")]
        Index4,

        /// <summary>
        /// 索引 5
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index5")]
        Index5,

        /// <summary>
        /// 索引 6
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index6")]
        Index6,

        /// <summary>
        /// 索引 7
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index7")]
        Index7,

        /// <summary>
        /// 索引 8
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index8")]
        Index8,

        /// <summary>
        /// 索引 9
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index9")]
        Index9,

        /// <summary>
        /// 索引 10
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index10")]
        Index10,

        /// <summary>
        /// 索引 11
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index11")]
        Index11,

        /// <summary>
        /// 索引 12
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index12")]
        Index12,

        /// <summary>
        /// 索引 13
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index13")]
        Index13,

        /// <summary>
        /// 索引 14
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index14")]
        Index14,

        /// <summary>
        /// 索引 15
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Index15")]
        Index15,

        /// <summary>
        /// 其他索引
        /// </summary>
        [TranslaterDescription("Advantech.ModuleIndex.Asterisk")]
        Asterisk = 10000,
    }
}
