/*
 * Exposes a native print library through P/Invoke. A printer list is created, then queried by
 * index for its count, default printer, names and qualification, and finally destroyed. Files are
 * sent to print through Print, which takes a copy count, or PrintSpecified, which takes a copy
 * range. Apart from PrintGetNameReference, the public methods forward straight to the imports and
 * return their results unchanged.
 */
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    public class AFDPrinter
    {
        #region P/Invoke Methods
        [DllImport("afpprint_win32_dyn.dll",
                EntryPoint = "afdPrinterListCreate",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern AFDPrinterListPtr
            afdPrinterListCreate();

        /// <summary>
        /// The handle is taken by reference, so anything the native function writes into it reaches
        /// the caller's variable.
        /// </summary>
        [DllImport("afpprint_win32_dyn.dll",
        		EntryPoint = "afdPrinterListDestroy",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern void
            afdPrinterListDestroy (ref AFDPrinterListPtr printerListPtr);

        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrintGetNumberofPrinters",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern int
            afdPrintGetNumberofPrinters(AFDPrinterListPtr printerListPtr);

        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrintGetDefaultPrinter",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern int
            afdPrintGetDefaultPrinter(AFDPrinterListPtr printerListPtr);

        /// <summary>
        /// Declared as IntPtr rather than string, so the marshaller neither copies nor frees the
        /// returned native text; PrintGetNameReference makes the managed copy.
        /// </summary>
        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrintGetNameReference",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern System.IntPtr
            afdPrintGetNameReference(AFDPrinterListPtr printerListPtr,
                                int printerNumber);

        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrintIsQualified",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern bool
            afdPrintIsQualified(AFDPrinterListPtr printerListPtr, int printerNumber);

        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrintSpecified",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern int
            afdPrintSpecified(string AfdFileName, int startCopy, int endCopy, int printerIndex,
                          string OptionalParams, object license, int numberofLicenses);

        [DllImport("afpprint_win32_dyn.dll", 
        		EntryPoint = "afdPrint",
                CharSet = CharSet.Ansi,
                SetLastError = true)]
        internal static extern int
            afdPrint(string AfdFileName, int NumberofCopies, int printerIndex,
                          string OptionalParams, object license, int numberofLicenses);
        #endregion

        #region Public Methods
       
        /// <summary>
        /// Returns the handle without a zero check, unlike the page-template create, so callers
        /// must test it before using it.
        /// </summary>
        public static AFDPrinterListPtr PrinterListCreate()
        {
        	return afdPrinterListCreate();
        }
        
        public static void PrinterListDestroy(ref AFDPrinterListPtr printerListPtr)
        {
        	afdPrinterListDestroy(ref printerListPtr);
        }
        
        public static int PrintGetNumberofPrinters(AFDPrinterListPtr printerListPtr)
        {
            return afdPrintGetNumberofPrinters(printerListPtr);
        }
        
        public static int PrintGetDefaultPrinter(AFDPrinterListPtr printerListPtr)
        {
            return afdPrintGetDefaultPrinter(printerListPtr);
        }

        /// <summary>
        /// PtrToStringAnsi copies the ANSI text up to its terminating zero into a new managed
        /// string, and it returns null if the native pointer is zero.
        /// </summary>
        public static string PrintGetNameReference(AFDPrinterListPtr printerListPtr, int printerNumber)
        {
            return Marshal.PtrToStringAnsi(afdPrintGetNameReference(printerListPtr, printerNumber));
        }

        public static bool PrintIsQualified(AFDPrinterListPtr printerListPtr, int printerNumber)
        {
            return afdPrintIsQualified(printerListPtr, printerNumber);
        }

        /// <summary>
        /// Returns the native int unchanged; numberofCopies is forwarded as the copy count.
        /// </summary>
        public static int Print(string AfdFileName, int numberofCopies, int printerIndex,
                     string OptionalParams, ref AFDLicensePtr licensePtr, int numberofLicenses)
        {
            return afdPrint(AfdFileName, numberofCopies, printerIndex, OptionalParams, null, 0);
        }

        /// <summary>
        /// The copy range startCopy to endCopy replaces the copy count, and both ends are forwarded
        /// without checking that startCopy is not above endCopy.
        /// </summary>
        public static int PrintSpecified(string AfdFileName, int startCopy, int endCopy, int printerIndex,
                              string OptionalParams, ref AFDLicensePtr licensePtr, int numberofLicenses)
        {
            return afdPrintSpecified(AfdFileName, startCopy, endCopy, printerIndex, OptionalParams,
                                      null, 0);
        }
        #endregion
    }
}
