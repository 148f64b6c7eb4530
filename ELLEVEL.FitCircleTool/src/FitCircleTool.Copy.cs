namespace ELLEVEL
{
    public partial class FitCircleTool
    {
        /// <summary>
        /// Copy constructor used by Clone: the inputs and display switches are taken over (image and
        /// circle results are shared), result and operator are cloned.
        /// </summary>
        public FitCircleTool(FitCircleTool otherTool)
            : base(otherTool)
        {
            _InputImage = otherTool._InputImage;
            _CircleAResult = otherTool._CircleAResult;
            _CircleBResult = otherTool._CircleBResult;
            _CircleCResult = otherTool._CircleCResult;
            _CircleDResult = otherTool._CircleDResult;
            _displayFitCircle = otherTool._displayFitCircle;
            _displayCircleA = otherTool._displayCircleA;
            _displayCircleB = otherTool._displayCircleB;
            _displayCircleC = otherTool._displayCircleC;
            _displayCircleD = otherTool._displayCircleD;
            if (otherTool._Result != null)
                _Result = (FitCircleToolResults)otherTool._Result.Clone();
            if (otherTool._operator != null)
                _operator = (FitMutiCircles)otherTool._operator.Clone();
        }
    }
}
