namespace ELLEVEL
{
  public partial class FitLineTool
  {
    /// <summary>
    /// Copy constructor used by Clone: the inputs and display switches are taken over, the result
    /// and the operator are cloned.
    /// </summary>
    public FitLineTool (FitLineTool otherTool) : base (otherTool)
    {
      _InputImage = otherTool._InputImage;
      _LineAResult = otherTool._LineAResult;
      _LineBResult = otherTool._LineBResult;
      _LineCResult = otherTool._LineCResult;
      _LineDResult = otherTool._LineDResult;
      _displayFitLine = otherTool._displayFitLine;
      _displaySegmentLineA = otherTool._displaySegmentLineA;
      _displaySegmentLineB = otherTool._displaySegmentLineB;
      _displaySegmentLineC = otherTool._displaySegmentLineC;
      _displaySegmentLineD = otherTool._displaySegmentLineD;
      if (otherTool._Result != null)
        _Result = (FitLineToolResults)otherTool._Result.Clone ();
      if (otherTool._operator != null)
        _operator = (FitMutiLines)otherTool._operator.Clone ();
    }
  }
}
