/*
 * Option enums for saving images: how file names are built, whether saving is synchronous,
 * asynchronous or in speed mode, whether all images or the OKNG option is used, and when colour
 * range adaptation runs. Every value is explicit and each enum starts at 0, so each enum defaults
 * to its first member.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// 文件名算法类型
    /// </summary>
    public enum FileNameMode
    {
        [TranslaterDescription("Atom.SaveImage.Manual")]
        Manual = 0,           // 人工编辑

        [TranslaterDescription("Atom.SaveImage.Date")]
        Date = 1              // 日期
    }

    /// <summary>
    /// 保存方式
    /// </summary>
    public enum StorageModeType
    {
        [TranslaterDescription("Atom.SaveImage.Sync")]
        Sync = 0,              // 同步保存

        [TranslaterDescription("Atom.SaveImage.Async")]
        Async = 1,             // 异步保存

        [TranslaterDescription("Atom.SaveImage.Speed")]
        Speed = 2              // 极速保存
    }

    /// <summary>
    /// 保存模式
    /// </summary>
    public enum SaveMode
    {
        [TranslaterDescription("Atom.SaveImage.SaveAll")]
        All = 0,  // 保存所有图片

        [TranslaterDescription("Atom.SaveImage.SaveOKNG")]
        OKNG = 1  // 保存OKNG
    }

    /// <summary>
    /// 颜色后处理算法模式
    /// </summary>
    public enum ColorRangeSelfAdaptionMode
    {
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.Manual")]
        Manual = 0,           // 手动

        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.EveryTime")]
        EveryTime = 1,        // 每次执行

        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.OnlyFirst")]
        OnlyFirst = 2,        // 仅首次执行

        /// <summary>
        /// None is 3, not 0, so the default ColorRangeSelfAdaptionMode is Manual.
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.None")]
        None = 3              // 不启用
    }
}
