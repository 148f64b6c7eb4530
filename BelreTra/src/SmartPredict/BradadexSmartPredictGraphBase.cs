/*
 * Pairs a type code with a native pointer to graph data, laid out sequentially.
 */
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.SmartPredict
{
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictGraphBase
	{
		public int type;
		public IntPtr graph;
	}
}
