namespace ELLEVEL
{
    public partial class FindLineMinMaxPointTool
    {
        /// <summary>
        /// Copy constructor used by Clone: the inputs, display switches and result are taken over,
        /// the operator is cloned.
        /// </summary>
        public FindLineMinMaxPointTool(FindLineMinMaxPointTool otherTool)
            : base(otherTool)
        {
            _InputImage = otherTool._InputImage;
            _LineResult = otherTool._LineResult;
            _displayUsedPoint = otherTool._displayUsedPoint;
            _displayMinPoint = otherTool._displayMinPoint;
            _displayMaxPoint = otherTool._displayMaxPoint;
            _Result = otherTool._Result;
            if (otherTool._operator != null)
            {
                _operator = (FindMinMaxPoints)otherTool._operator.Clone();
            }
        }
    }
}
