/*
 * Wraps the RadToDeg operator as a VisionPro tool with one input terminal, InputAngle, and one
 * output terminal, Result.Degree. A run passes the stored input angle to the operator, replaces
 * Result with the returned object and maps its message onto the tool's accept or error status.
 * Property setters raise OnChanged with the Sf bit flags below, and the edit control watches
 * SfResult to refresh its display. Copying a tool deep-clones both the result and the operator.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;

namespace ELLEVEL;

[Serializable]
[CogDefaultToolInputTerminal(0, "InputAngle", "InputAngle")]
[CogDefaultToolOutputTerminal(0, "OutputDegree", "Result.Degree")]
[DesignerCategory("")]
[Editor(typeof(RadToDegToolEditV2), typeof(Control))]
public class RadToDegTool : CogToolBase
{
	[CogSerializationOptions((CogSerializationOptionsConstants)256)]
	private double _InputAngle;

	/// <summary>
	/// Each Sf constant is a distinct power-of-two bit passed to OnChanged. SfNextSf is the next
	/// free bit for subclasses.
	/// </summary>
	public new const long SfInputAngle = 32L;

	public new const long SfResult = 64L;

	public new const long SfOperator = 128L;

	public new const long SfCurrentRunRecordEnable = 256L;

	public new const long SfLastRunRecordEnable = 512L;

	protected new const long SfNextSf = 1024L;

	/// <summary>
	/// Starts as an empty result, so Result is non-null before the first run.
	/// </summary>
	private RadToDegToolResults _Result = new RadToDegToolResults();

	private RadToDeg _operator = new RadToDeg();

	/// <summary>
	/// The value is stored in the base class's integer field, and setting it raises
	/// SfLastRunRecordEnable.
	/// </summary>
	public CreatRadToDegLastRunRecordConstants LastRunRecordEnable
	{
		get
		{
			return (CreatRadToDegLastRunRecordConstants)LastRunRecordEnable_;
		}
		set
		{
			LastRunRecordEnable_ = (int)value;
			OnChanged(SfLastRunRecordEnable);
		}
	}

	public CreatRadToDegCurrentRunRecordConstants CurrentRunRecordEnable
	{
		get
		{
			return (CreatRadToDegCurrentRunRecordConstants)CurrentRecordEnable_;
		}
		set
		{
			CurrentRecordEnable_ = (int)value;
			OnChanged(SfCurrentRunRecordEnable);
		}
	}

	public double InputAngle
	{
		get
		{
			return _InputAngle;
		}
		set
		{
			_InputAngle = value;
		}
	}

	/// <summary>
	/// SfResult is raised only when the new value is not Equal to the current one, so assigning the
	/// same instance again fires no event.
	/// </summary>
	public RadToDegToolResults Result
	{
		get
		{
			return _Result;
		}
		set
		{
			if (_Result == null || !_Result.Equals(value))
			{
				_Result = value;
				OnChanged(SfResult);
			}
		}
	}

	public RadToDeg Operator
	{
		get
		{
			return _operator;
		}
		set
		{
			if (_operator == null || !_operator.Equals(value))
			{
				_operator = value;
				OnChanged(SfOperator);
			}
		}
	}

	/// <summary>
	/// Both record-enable fields start at 1.
	/// </summary>
	public RadToDegTool()
	{
		CurrentRecordEnable_ = 1;
		LastRunRecordEnable_ = 1;
	}

	/// <summary>
	/// The result and operator are cloned rather than shared, so running the copy does not change
	/// the source tool's objects.
	/// </summary>
	public RadToDegTool(RadToDegTool otherTool)
		: base(otherTool)
	{
		if (otherTool._Result != null)
		{
			_Result = (RadToDegToolResults)otherTool._Result.Clone();
		}
		if (otherTool._operator != null)
		{
			_operator = (RadToDeg)otherTool._operator.Clone();
		}
	}

	private RadToDegTool(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	protected override object Clone()
	{
		return new RadToDegTool(this);
	}

	protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
	{
	}

	protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
	{
	}

	protected override CogToolResultConstants InternalRun(ref string message)
	{
		// Execute returns a new results object on each run, so the Result setter raises SfResult
		// every time. State flag 2 is raised as well. Exceptions from Execute propagate out of
		// this method.
		Result = _operator.Execute(_InputAngle);
		OnChanged(2L);
		message = Result.Message;
		// Execute always sets Message, either to text or to an empty string. An unlicensed run
		// therefore returns Error with its message, and a converted angle returns Accept.
		return (Result.Message != "") ? CogToolResultConstants.Error : CogToolResultConstants.Accept;
	}
}
