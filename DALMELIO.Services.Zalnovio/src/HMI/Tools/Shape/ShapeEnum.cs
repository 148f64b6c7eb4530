/*
 * Shapes offered by the HMI shape tool, each with a translation key. Values run 0–4 in declaration
 * order.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Shape
{
    public enum ShapeEnum
    {
        [TranslaterDescription("HMI.Shape.Square")]
        Square,

        [TranslaterDescription("HMI.Shape.Trapezoid")]
        Trapezoid,

        [TranslaterDescription("HMI.Shape.Circle")]
        Circle,

        [TranslaterDescription("HMI.Shape.Triangle")]
        Triangle,

        /// <summary>
        /// Second triangle variant, value 4, with its own key.
        /// </summary>
        [TranslaterDescription("HMI.Shape.Triangle2")]
        Triangle2
    }
}
