namespace ELLEVEL
{
    public partial class MapPointsTool
    {
        /// <summary>
        /// Copy constructor used by Clone: the inputs, spaces and display switches are taken over
        /// (the input image is shared), result and operator are cloned.
        /// </summary>
        public MapPointsTool(MapPointsTool otherTool)
            : base(otherTool)
        {
            _inputImage = otherTool._inputImage;
            _inputPointsX = otherTool._inputPointsX;
            _inputPointsY = otherTool._inputPointsY;
            _singleInputPointX = otherTool._singleInputPointX;
            _singleInputPointY = otherTool._singleInputPointY;
            _templateBaseX = otherTool._templateBaseX;
            _templateBaseY = otherTool._templateBaseY;
            _templateBaseR = otherTool._templateBaseR;
            _targetBaseX = otherTool._targetBaseX;
            _targetBaseY = otherTool._targetBaseY;
            _targetBaseR = otherTool._targetBaseR;
            _displayMappedPointSet = otherTool._displayMappedPointSet;
            _displayMappedSinglePoint = otherTool._displayMappedSinglePoint;
            _baseSpace = otherTool._baseSpace;
            _outputSpace = otherTool._outputSpace;
            _changeCoordinate = otherTool._changeCoordinate;
            if (otherTool._result != null)
                _result = (MapPoints_Results)otherTool._result.Clone();
            if (otherTool._operator != null)
                _operator = (MapPoints_Process)otherTool._operator.Clone();
        }
    }
}
