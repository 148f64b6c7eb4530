/*
 * Checks an atom's reference items for a guide mode and returns a bool.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// 提供引导模式输入参数的校验
    /// </summary>
    internal interface IValidate
    {
        bool ValidateRefItems(AtomBase atom);
    }
}
