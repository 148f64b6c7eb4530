/*
 * Holds the outcome of one conversion run: the folded degree and a status message, where an empty
 * message means success. The copy constructor and Clone copy both fields, which RadToDegTool
 * relies on when it copies a tool.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL;

[Serializable]
public class RadToDegToolResults : CogSerializableObjectBase, ICloneable
{
	private double _outputDegree;

	private string _msg;

	public double Degree
	{
		get
		{
			return _outputDegree;
		}
		set
		{
			_outputDegree = value;
		}
	}

	public string Message
	{
		get
		{
			return _msg;
		}
		set
		{
			_msg = value;
		}
	}

	public RadToDegToolResults()
	{
	}

	public RadToDegToolResults(RadToDegToolResults other)
	{
		_outputDegree = other._outputDegree;
		_msg = other._msg;
	}

	/// <summary>
	/// Builds a result directly from a degree value and a message. RadToDeg sets the properties on
	/// a default instance instead.
	/// </summary>
	public RadToDegToolResults(double degree, string message)
	{
		_outputDegree = degree;
		_msg = message;
	}

	public object Clone()
	{
		return new RadToDegToolResults(this);
	}

	private RadToDegToolResults(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
