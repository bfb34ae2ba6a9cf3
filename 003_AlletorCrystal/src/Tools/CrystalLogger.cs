using System;
using System.Diagnostics;

namespace Alletor.Crystal.Tools
{
	/// <summary>Writes the controls' caught exceptions and debug notes to the trace listeners.</summary>
	public static class CrystalLogger
	{
		public static void LogException(string where, Exception ex)
		{
			Trace.WriteLine(where + ": " + ex, "Crystal");
		}

		public static void LogDebug(string message)
		{
			Trace.WriteLine(message, "Crystal");
		}
	}
}
