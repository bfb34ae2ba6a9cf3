/*
 * Declares the handler types for DfuManager's detach-start, upload-start and upload-progress
 * events.
 */
namespace GARTATRO.LDSlim.PulseAccessSDK
{
	public partial class DfuManager
	{
		public delegate void PenFirmwareDfuDetachStartHandler();

		public delegate void PenFirmwareUploadStartHandler(int transferSize);

		public delegate void PenFirmwareUploadStatusHandler(int bytesTransfered);
	}
}
