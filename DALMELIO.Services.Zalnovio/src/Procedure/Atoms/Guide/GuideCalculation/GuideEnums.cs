/*
 * Option enums for guide calculation: shaft and gantry handling, absolute or relative coordinates,
 * guide mode, calculation source, rotation direction and rotation range, and limit comparison
 * operators. No member has an explicit value, so each enum's first member is 0 and is its default
 * value.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    public enum ShaftMode
    {
        None,

        /// <summary>
        /// 机械轴，Robot坐标系
        /// </summary>
        Machinery,

        /// <summary>
        /// 龙门轴，假X/Y坐标系
        /// </summary>
        Gantry
    }

    /// <summary>
    /// Picks which gantry axis, X or Y, is output alongside the machinery result; None is 0.
    /// </summary>
    public enum GantryMode
    {
        None,

        /// <summary>
        /// 龙门X与机械轴计算的X一起输出
        /// </summary>
        X,

        /// <summary>
        /// 龙门Y与机械轴计算的Y一起输出
        /// </summary>
        Y
    }

    /// <summary>
    /// 坐标位置
    /// </summary>
    public enum CoordinateLocation
    {
        /// <summary>
        /// 绝对坐标
        /// </summary>
        Absolute,

        /// <summary>
        /// 相对坐标
        /// </summary>
        Relative
    }

    /// <summary>
    /// 引导模式
    /// </summary>
    public enum GuideMode
    {
        /// <summary>
        /// None (0) is the default. The other four (1–4) carry the same names as the mode groups in
        /// CalculatePointMode's notes.
        /// </summary>
        None,
        Grab,
        Assemble,
        Correct,
        MoveGrab
    }

    /// <summary>
    /// 计算方式
    /// </summary>
    public enum SourceMode
    {
        /// <summary>
        /// Simple is 0 and therefore the default calculation source.
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Data.SourceMode.Simple")]
        Simple,

        [TranslaterDescription("Atom.GuideCalculation.Data.SourceMode.Common")]
        Common
    }

    /// <summary>
    /// 旋转方向
    /// </summary>
    public enum RotateDirection
    {
        /// <summary>
        /// CW is 0 and therefore the default rotation direction.
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Data.RotateDirection.CW")]
        CW,

        [TranslaterDescription("Atom.GuideCalculation.Data.RotateDirection.CCW")]
        CCW
    }

    /// <summary>
    /// 旋转计算方式
    /// </summary>
    public enum RotationMode
    {
        /// <summary>
        /// None is 0, followed by CWCircle, CCWCircle and HalfCircle as 1–3.
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Data.RotationMode.None")]
        None,

        [TranslaterDescription("Atom.GuideCalculation.Data.RotationMode.CWCircle")]
        CWCircle,

        [TranslaterDescription("Atom.GuideCalculation.Data.RotationMode.CCWCircle")]
        CCWCircle,

        [TranslaterDescription("Atom.GuideCalculation.Data.RotationMode.HalfCircle")]
        HalfCircle
    }

    /// <summary>
    /// 对比方式
    /// </summary>
    public enum LimitOperator
    {
        /// <summary>
        /// None (0) means no operator is chosen. The six comparisons follow as 1–6 in the order GT,
        /// GE, LT, LE, EQ, NE.
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.None")]
        None,

        /// <summary>
        /// "&gt;"
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.GT")]
        GT,

        /// <summary>
        /// "&gt;="
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.GE")]
        GE,

        /// <summary>
        /// "&lt;"
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.LT")]
        LT,

        /// <summary>
        /// "&lt;="
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.LE")]
        LE,

        /// <summary>
        /// "=="
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.EQ")]
        EQ,

        /// <summary>
        /// "!="
        /// </summary>
        [TranslaterDescription("Atom.GuideCalculation.Limit.Operator.NE")]
        NE
    }
}
