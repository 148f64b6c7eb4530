/*
 * Carries one run's output: the mapped point set as comma-joined X and Y strings, the mapped
 * single point, and a message that is empty on success. The operator fills it through the setters,
 * and the tool stores it as Result and reads it to draw markers. Cloning copies all five values.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using System;
using System.Diagnostics;

namespace ELLEVEL
{
    /// <summary>
    /// 结果参数
    /// </summary>
    [Serializable()]
    public class MapPoints_Results : CogSerializableObjectBase, ICloneable
    {
        
    /// <summary>
    /// Mapped X values joined by commas in input order, such as "11,12"; null until the operator
    /// sets them, as after a license failure.
    /// </summary>
    private string _outputPointsX;

    private string _outputPointsY;

    private double _singleOutputPointX;

    private double _singleOutputPointY;

    /// <summary>
    /// Empty on success; any other text makes the tool's run an Error.
    /// </summary>
    private string _msg;
    public MapPoints_Results() : base()
    {
    }

    public MapPoints_Results(MapPoints_Results other)
    {
        _outputPointsX = other._outputPointsX;
        _outputPointsY = other._outputPointsY;
        _singleOutputPointX = other._singleOutputPointX;
        _singleOutputPointY = other._singleOutputPointY;
        _msg = other._msg;
    }

    /// <summary>
    /// Fills all five values at once, whereas Execute creates an empty result and sets its
    /// properties one by one.
    /// </summary>
    public MapPoints_Results(string xs, string ys, double x, double y, string message) : base()
    {
        _outputPointsX = xs;
        _outputPointsY = ys;
        _singleOutputPointX = x;
        _singleOutputPointY = y;
        _msg = message;
    }

    // Cortex - Serialization Constructor
    private MapPoints_Results(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    public string PointXs
    {
        [DebuggerStepThrough()]
        get
        {
            return _outputPointsX;
        }
        [DebuggerStepThrough()]
        set
        {
            _outputPointsX = value;
        }
    }

    public string PointYs
    {
        [DebuggerStepThrough()]
        get
        {
            return _outputPointsY;
        }
        [DebuggerStepThrough()]
        set
        {
            _outputPointsY = value;
        }
    }

    public double SingleOutputPointX
    {
        [DebuggerStepThrough()]
        get
        {
            return _singleOutputPointX;
        }
        [DebuggerStepThrough()]
        set
        {
            _singleOutputPointX = value;
        }
    }

    public double SingleOutputPointY
    {
        [DebuggerStepThrough()]
        get
        {
            return _singleOutputPointY;
        }
        [DebuggerStepThrough()]
        set
        {
            _singleOutputPointY = value;
        }
    }

    public string Message
    {
        [DebuggerStepThrough()]
        get
        {
            return _msg;
        }
        [DebuggerStepThrough()]
        set
        {
            _msg = value;
        }
    }

    // ICloneable Members
    public object Clone()
    {
        // Clone goes through the copy constructor, so the copy shares nothing with this object
        // beyond the strings, which cannot be modified.
        return new MapPoints_Results(this);
    }
    }

}
