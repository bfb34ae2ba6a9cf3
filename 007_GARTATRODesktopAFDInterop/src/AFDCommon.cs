using System.Runtime.InteropServices;
using System.Text;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// This class provides common functons and delegates for the document core interface.
    /// </summary>
    public static class AFDCommon
    {

        #region Common enums

        /// <summary> A number representing ANOTO_OK (successful). </summary> 
        public const int ANOTO_OK = 0;

        /// <summary> A number representing ANOTO_ERROR. </summary> 
        public const int ANOTO_ERROR = -1;
        
        /// <summary> A number representing ANOTO_OUT_OF_MEMORY. </summary>
        public const int ANOTO_OUT_OF_MEMORY = -2;

        /// <summary> A number representing ANOTO_PARSE_ERROR. </summary>
        public const int ANOTO_PARSE_ERROR = -3;

        /// <summary> A number representing ANOTO_NOT_OPEN. </summary>
        public const int ANOTO_NOT_OPEN = -4;

        /// <summary> A number representing ANOTO_ALREADY_OPEN. </summary>
        public const int ANOTO_ALREADY_OPEN = -5;

        /// <summary> A number representing ANOTO_ILLEGAL_MODE. </summary>
        public const int ANOTO_ILLEGAL_MODE = -6;

        /// <summary> A number representing ANOTO_ILLEGAL_ARGUMENT. </summary>
        public const int ANOTO_ILLEGAL_ARGUMENT = -7;

        /// <summary> A number representing ANOTO_EOF. </summary>
        public const int ANOTO_EOF = -8;

        /// <summary> A number representing ANOTO_OUT_OF_SEQUENCE. </summary>
        public const int ANOTO_OUT_OF_SEQUENCE = -9;

        /// <summary> A number representing ANOTO_WRONG_TYPE. </summary>
        public const int ANOTO_WRONG_TYPE = -10;

        /// <summary> A number representing ANOTO_UNEXPECTED_ERROR. </summary>
        public const int ANOTO_UNEXPECTED_ERROR = -11;

        /// <summary> A number representing ANOTO_IO_ERROR. </summary>
        public const int ANOTO_IO_ERROR  = -100;
        
        /// <summary> A number representing ANOTO_EOF_ERROR. </summary> 
        public const int ANOTO_EOF_ERROR = -101;

        #endregion
        
        #region constants
        
        /// <summary> A number representing ANOTO_PA_INVALID. </summary>
        internal const ulong ANOTO_PA_INVALID = 0xFFEFFFFFFFFFFFFFUL; 

        /// <summary> The ANOTO date format. </summary>
        public const string ANOTO_DATE_FORMAT      = "yyyyMMdd";

        /// <summary> The document DLL name. </summary>
        public const string AFP_DOCUMENT_DLL_NAME = "afpdocument_win32_dyn.dll";

        /// <summary> The license DLL name. </summary>
        public const string AFP_LICENSE_DLL_NAME = "afplicense_win32_dyn.dll";

        /// <summary> The print DLL name. </summary>
        public const string AFP_PRINT_DLL_NAME = "afpprint_win32_dyn.dll";

        /// <summary> The common storage buffer size. </summary>
        internal const int MAX_BUFFER_SIZE = 255;

        /// <summary> The DLL name this class is referencing, for dllimports. </summary>
        private const string AFP_DLL_NAME = "afpdocument_win32_dyn.dll";
		
		#endregion



        //
        // PIT AND PCF EXTERNS
        //
        #region Coordinates Operations

        /// <summary>The Millimeters to AU.</summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "metMM2AU", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int metMM2AU(float iMM);

        /// <summary>The AU to Millimeters.</summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "metAU2MM", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern float metAU2MM(int iAU);

        /// <summary>The Inches to AU.</summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "metIN2AU", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int metIN2AU(float iIN);

        /// <summary>The AU to Inches. </summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "metAU2IN", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern float metAU2IN(int iAU);

        #endregion Coordinates Operations



        //
        // PEN DESCRIPTOR OPERATIONS
        //
        #region Pen Descriptor Operations

        /// <summary>Converts a pen ID number to a string serial number.</summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "penIdToSerial", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int penIdToSerial(ulong ullPenId, StringBuilder result, int buffersize);
        
        /// <summary>Converts a string pen serial number to an unsigned long pen id.</summary>
        [DllImport(AFP_DLL_NAME, EntryPoint = "penSerialToId", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int penSerialToId(string sPenSerial, out ulong ullPenId);
        

        #endregion Pen Descriptor Operations



        #region Delegates

        /// <summary>
        /// Reads from the AFD read file handle into the given buffer.
        /// </summary>
        public delegate int AnotoReadFunc(StringBuilder buffer, int bufferSize, AFDFileReadHandle readHandle);
        
        /// <summary>
        /// Accepts a string with a given buffer size and the AFD write file handle to write to.
        /// </summary>
        public delegate int AnotoWriteFunc(string buffer, int bufferSize, AFDFileWriteHandle writeHandle);

        #endregion // Delegates
        
        
        #region Coordinates Wrappers

        /// <summary>
        /// Converts millimeters to Anoto Units.
        /// </summary>
        /// <param name="xMM">the amount of millimeters to convert.</param>
        /// <returns></returns>
        public static int MM2AU(float xMM)
        {
            return metMM2AU(xMM);
        }

        /// <summary>
        /// Converts Anoto units to millimeters
        /// </summary>
        /// <param name="nAU"></param>
        /// <returns></returns>
        public static float AU2MM(int nAU)
        {
            return metAU2MM(nAU);
        }

        /// <summary>
        /// Converts inches to Anoto Units.
        /// </summary>
        /// <param name="xIN">the amount of inches to convert.</param>
        /// <returns></returns>
        public static int IN2AU(float xIN)
        {
            return metIN2AU(xIN);
        }

        /// <summary>
        /// Converts Anoto Units to inches.
        /// </summary>
        /// <param name="nAU">the amount of AU's to convert.</param>
        /// <returns></returns>
        public static float AU2IN(int nAU)
        {
            return metAU2IN(nAU);
        }

        #endregion //coordinates operations
        
        #region Core Descriptor Operations

        /// <summary>
        /// Converts an unsigned long pen ID into an Anoto encoded string serial number.
        /// </summary>
        /// <param name="ullPenId">the pen ID to convert.</param>
        /// <returns></returns>
        public static string PenIdToSerial(ulong ullPenId)
        {
            StringBuilder serial = new StringBuilder(64);

            // opposite of penSerialToId()
         	int retCode = penIdToSerial(ullPenId, serial, serial.Capacity);
			
			if(retCode != AFDCommon.ANOTO_OK)
			{
				return "";
			}
			
			return serial.ToString();
        }

        /// <summary>
        /// Converts an Anoto-encoded string serial number into a 64-bit unsigned long pen ID.
        /// </summary>
        /// <param name="sPenSerial">the pen serial number to convert.</param>
        /// <returns></returns>
        public static ulong PenSerialToId(string sPenSerial)
        {
            ulong id = 0;
            // opposite of penIdToSerial()
         	int retCode = penSerialToId(sPenSerial, out id);
			
			if(retCode != AFDCommon.ANOTO_OK)
			{
				return 0;
			}
			
			return id;
        }

        #endregion // Core Descriptor Operations
    }
}
