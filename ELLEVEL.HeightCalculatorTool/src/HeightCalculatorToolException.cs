/*
 * Exception raised in place of any non-Cog exception during a run, carrying the original message
 * text in a public field and returning it from Message.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.CalibFix;
using System.Runtime.Serialization;

namespace ELLEVEL
{
	internal class HeightCalculatorToolException : Cognex.VisionPro.Exceptions.CogException
	{

		public HeightCalculatorToolException() : base() { }
		/// <summary>
		/// The text is kept in msg rather than passed to the base, and Message returns it; the
		/// parameterless constructor leaves it null.
		/// </summary>
		public HeightCalculatorToolException(string srcMsg) : base() { msg = srcMsg; }
		public string msg;
		private HeightCalculatorToolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		public override string Message
		{
			get
			{
				return msg;
			}
		}

	}
}
