using Cognex.VisionPro;

namespace ELLEVEL
{
    public partial class AngleBisectorTool
    {
        /// <summary>
        /// Copy constructor used by Clone: the tool's own lines are copied, the input image is
        /// shared, and result and operator are cloned.
        /// </summary>
        public AngleBisectorTool(AngleBisectorTool otherTool)
            : base(otherTool)
        {
            _InputImage = otherTool._InputImage;
            if (otherTool._LineA != null)
                _LineA = otherTool._LineA.Copy(CogCopyShapeConstants.All);
            if (otherTool._LineB != null)
                _LineB = otherTool._LineB.Copy(CogCopyShapeConstants.All);
            _displayLineA = otherTool._displayLineA;
            _displayLineB = otherTool._displayLineB;
            _displayAngleBisectorLine = otherTool._displayAngleBisectorLine;
            _displayVerticalAngleBisectorLine = otherTool._displayVerticalAngleBisectorLine;
            if (otherTool._Result != null)
                _Result = (AngleBisectorToolResults)otherTool._Result.Clone();
            if (otherTool._operator != null)
                _operator = (SegmentAvgLines)otherTool._operator.Clone();
        }
    }
}
