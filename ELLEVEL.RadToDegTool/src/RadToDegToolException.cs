/*
 * A CogException whose Message returns the public msg field. RadToDeg uses it to wrap
 * non-VisionPro errors, and with the parameterless constructor Message is null.
 */
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL;

internal class RadToDegToolException : CogException
{
	public string msg;

	public override string Message => msg;

	public RadToDegToolException()
	{
	}

	public RadToDegToolException(string srcMsg)
	{
		msg = srcMsg;
	}

	private RadToDegToolException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
