/*
 * Adds nothing to FitParameterBase and serves as the input type of FitCircleTool.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle
{
    public class FitCircleParameter : FitParameterBase
    {

    }
}
