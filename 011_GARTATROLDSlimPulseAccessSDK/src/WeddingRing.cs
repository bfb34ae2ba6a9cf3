/*
 * Exposes static read and write of a pen's wedding ring string by passing straight to the Interop
 * class of the same name.
 */
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
	public class WeddingRing
	{
		public static string GetWeddingRingFromPen(PenHandle penHandle)
		{
			return global::GARTATRO.LDSlim.PulseAccessSDK.Interop.WeddingRing.GetWeddingRing(penHandle);
		}

		public static bool AddWeddingRingToPen(PenHandle penHandle, string ring)
		{
			return global::GARTATRO.LDSlim.PulseAccessSDK.Interop.WeddingRing.SetWeddingRing(penHandle, ring);
		}
	}
}
