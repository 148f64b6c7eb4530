/*
 * Adds nothing to FitParameterBase and serves as the input type of FitLineTool.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine
{
    public class FitLineParameter : FitParameterBase
    {

    }
}
