namespace ELLEVEL
{
    public partial class FindCircleMinMaxPointTool
    {
        /// <summary>
        /// Copy constructor used by Clone: the inputs, display switches and result are taken over,
        /// the operator is cloned.
        /// </summary>
        public FindCircleMinMaxPointTool(FindCircleMinMaxPointTool otherTool)
            : base(otherTool)
        {
            _InputImage = otherTool._InputImage;
            _CircleResult = otherTool._CircleResult;
            _displayUsedPoint = otherTool._displayUsedPoint;
            _displayMinPoint = otherTool._displayMinPoint;
            _displayMaxPoint = otherTool._displayMaxPoint;
            _Result = otherTool._Result;
            if (otherTool._operator != null)
            {
                _operator = (FindCircleMinMaxPoints)otherTool._operator.Clone();
            }
        }
    }
}
