/*
 * Converts an angle from radians to degrees and folds the result by 180 when it lies beyond ±135.
 * The conversion only runs if the license service reports feature data 1 for this operator's
 * feature code. The result object carries either the folded degree with an empty message, or a
 * non-empty message with Degree left at 0.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL;

[Serializable]
public class RadToDeg : CogSerializableChangedEventBase, ICloneable
{
	protected new const long SfNextSf = 8L;

	private int FeatureCode = 581;

	private LicenseService LicenseManager = LicenseService.Instance;

	public RadToDeg()
	{
	}

	public RadToDeg(RadToDeg other)
	{
	}

	private RadToDeg(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public object Clone()
	{
		return new RadToDeg(this);
	}

	public RadToDegToolResults Execute(double angle)
	{
		RadToDegToolResults radToDegToolResults = new RadToDegToolResults();
		// Licensing is checked before any conversion, so an unlicensed call returns quickly with
		// no degree set.
		if (LicenseManager.GetFeatureData(FeatureCode) != 1)
		{
			string message = "[unreadable]";
			radToDegToolResults.Message = message;
			return radToDegToolResults;
		}
		try
		{
			double degrees = CogMisc.RadToDeg(angle);
			// Single 180 shift. For example, 2.5 rad gives 143.24 and becomes -36.76, and -2.5 rad
			// gives -143.24 and becomes 36.76. Exactly ±135 is kept as it is.
			if (degrees > 135.0)
			{
				radToDegToolResults.Degree = degrees - 180.0;
			}
			else if (degrees < -135.0)
			{
				radToDegToolResults.Degree = 180.0 + degrees;
			}
			else
			{
				radToDegToolResults.Degree = degrees;
			}
			// The empty message is what RadToDegTool.InternalRun reads as success.
			radToDegToolResults.Message = "";
			return radToDegToolResults;
		}
		catch (CogException ex)
		{
			throw ex;
		}
		catch (Exception ex2)
		{
			// Errors that are not VisionPro exceptions are rethrown as RadToDegToolException,
			// which keeps only the original message text.
			throw new RadToDegToolException(ex2.Message);
		}
	}
}
