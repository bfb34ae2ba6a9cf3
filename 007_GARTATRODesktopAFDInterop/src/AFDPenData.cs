/*
 * Exposes a native document library's transaction and transaction-list functions to managed code.
 * Internal P/Invoke declarations carry the raw calls, and public static wrappers forward to them
 * one to one. Wrappers that allocate a handle, list, iterator or stroke collection check for a
 * zero result and turn it into a Win32Exception built from the last error the native call saved;
 * getters, setters and store or delete calls pass native results straight back. A typical sequence
 * builds a transaction or filter handle, loads or creates a list with it, and walks the list with
 * an iterator: iteratorStart first, then iteratorEnd tested before each
 * iteratorGetNextTransaction. Iterator, list and handles are then released with the matching
 * destroy calls. The structs at the end each wrap a single IntPtr, so each native object kind gets
 * its own managed type while still converting implicitly to and from IntPtr.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Holds no state, since every member is static, so all native objects live behind the handles
    /// callers pass in and release through destroy and iteratorDestroy. The DllImport entries are
    /// internal and the lowercase static methods are the public surface; each public method makes
    /// at most one native call.
    /// </summary>
    public sealed class AFDPenData
    {
#region DllImports

        //
        // transaction functions
        //
        /*AFDTransactionHandle tCreate(AFPUInt64 penid, AFPUInt64 page, AFPUInt32 timestampLow, AFPUInt32 timeStampHigh, const char *filetype)*/
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreate(ulong penid, ulong page, uint timestampLow, uint timeStampHigh, [MarshalAs(UnmanagedType.LPStr)] string filetype);

        /* void tDestroy (AFDTransactionHandle * t) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tDestroy(ref AFDTransactionHandle t);

        /* AFDTransactionHandle tCreateCopy (AFDTransactionHandle t) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateCopy(AFDTransactionHandle t);

        /* AFDTransactionHandle tCreateFilterAll () */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAll();

        /* AFDTransactionHandle tCreateFilterAllOnPage (AFPUInt64 page) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAllOnPage(ulong page);

        /* AFDTransactionHandle tCreateFilterAllOnPageAndPen (AFPUInt64 page, AFPUInt64 penid) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAllOnPageAndPen(ulong page, ulong penid);

        /* AFDTransactionHandle tCreateFilterAllStrokes () */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAllStrokes();

        /* AFDTransactionHandle tCreateFilterAllStrokesOnPage (AFPUInt64 page) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAllStrokesOnPage(ulong page);

        /* AFDTransactionHandle tCreateFilterAllStrokesOnPageAndPen (AFPUInt64 page, AFPUInt64 penid) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tCreateFilterAllStrokesOnPageAndPen(ulong page, ulong penid);

        /* AFPUInt64 tGetPage (const AFDTransactionHandle t) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern ulong tGetPage(AFDTransactionHandle t);

        /* AFPUInt64 tGetPenId (const AFDTransactionHandle t) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern ulong tGetPenId(AFDTransactionHandle t);

        /* void tGetTimestamps (AFDTransactionHandle t, AFPUInt32 * timestampLow, AFPUInt32 * timestampHigh) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tGetTimestamps(AFDTransactionHandle t, ref uint timestampLow, ref uint timestampHigh);

        /* void tGetType (const AFDTransactionHandle t, char* dest) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tGetType(AFDTransactionHandle t, StringBuilder dest);

        /* void tSetPage (AFDTransactionHandle t, AFPUInt64 page) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tSetPage(AFDTransactionHandle t, ulong page);

        /* void tSetPenId (AFDTransactionHandle t, AFPUInt64 penId) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tSetPenId(AFDTransactionHandle t, ulong penId);

        /* void tSetTimestamps (AFDTransactionHandle t, AFPUInt32 timestampLow, AFPUInt32 timestampHigh) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tSetTimestamps(AFDTransactionHandle t, uint timestampLow, uint timestampHigh);

        /* void tSetType (AFDTransactionHandle t, const char* type) */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tSetType(AFDTransactionHandle t, StringBuilder type);

        /// <summary>
        /// The native side writes the path into dest's buffer, whose size is dest's Capacity when
        /// marshalled. The Boolean result is marshalled as a four-byte Win32 BOOL, the default for
        /// a bool return.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tGetPathTo(AFDTransactionHandle t, StringBuilder dest);


        // generic store and delete functions
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tDelete(AFDFileContextPtr fC, AFDTransactionHandle t);

        /// <summary>
        /// Takes a file context, a stroke collection and a transaction handle; all three are
        /// pointer-sized structs passed by value, so the native side receives only the raw
        /// pointers.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tStoreStrokes(AFDFileContextPtr fC,
                                            AFDStrokeCollectionPtr aC,
                                            AFDTransactionHandle t);


        // Database Data Pen functions
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tAddTransactionData(AFDCoreDocPtr aFD,
                                            AFDTransactionHandle filter,
                                            String sourcePath);

        /// <summary>
        /// destPath is marshalled as an ANSI string because of CharSet.Ansi, like sourcePath in
        /// tAddTransactionData.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tCopyFromAFDTransactionData(AFDCoreDocPtr aFD,
                                            AFDTransactionHandle filter,
                                            String destPath);

        /// <summary>
        /// The filter handle alone selects what is deleted; the int result is passed back to
        /// callers without interpretation.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tDeleteTransactionData(AFDCoreDocPtr aFD,
                                            AFDTransactionHandle filter);
        /// <summary>
        /// readFunc and file are passed by reference, so the native side receives the addresses of
        /// the caller's variables and can write both back.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tGetTransactionDataReadHandle(AFDCoreDocPtr aFD,
                                            AFDTransactionHandle filter,
                                            ref AFDCommon.AnotoReadFunc readFunc,
                                            ref IntPtr file);
        /// <summary>
        /// Same by-reference pattern as the read variant, with a write delegate in place of the
        /// read delegate.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tGetTransactionDataWriteHandle(AFDCoreDocPtr aFD,
                                            AFDTransactionHandle filter,
                                            ref AFDCommon.AnotoWriteFunc writeFunc,
                                            ref IntPtr file);

        //
        // transaction list functions
        //
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlCreate(AFDCoreDocPtr pD);

        /// <summary>
        /// Receives the address of the caller's list variable rather than its value; tDestroy and
        /// tlIteratorDestroy use the same ref pattern.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tlDestroy(ref AFDTransactionListPtr tL);

        /// <summary>
        /// The list and the filter are separate native objects, so the filter handle t stays with
        /// the caller after this call.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlLoadCreateFiltered(AFDCoreDocPtr pD,
                                                        AFDTransactionHandle t);

        /*AFDTransactionListPtr tlLoadCreate(AFDCoreDocPtr pD);*/
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlLoadCreate(AFDCoreDocPtr pD);

        /*AFDTransactionListPtr tlLoad(AFDFileContextPtr pD); */
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlLoad(AFDFileContextPtr pD);

        /// <summary>
        /// Loads from a file context instead of a core document, with the transaction handle acting
        /// as the filter.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlLoadFiltered(AFDFileContextPtr fc,
                                                AFDTransactionHandle t);

        /// <summary>
        /// Takes only the document pointer; any selection is made on the native side without a
        /// managed filter.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlLoadCreateStroke(AFDCoreDocPtr pD);

        /// <summary>
        /// Reads an existing list tL and produces another list pointer, filtered by t.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionListPtr tlCreateCopyFromFilter(AFDTransactionListPtr tL,
                                                            AFDTransactionHandle t);

        /// <summary>
        /// The transaction is passed by reference, so the native list receives the address of the
        /// caller's handle variable rather than a copy of its value.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tlAddTransaction(AFDTransactionListPtr tL,
                                 ref AFDTransactionHandle t);
        /// <summary>
        /// Returns a plain int count, with no error signal of its own.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int tlGetNumberOfTransactions(AFDTransactionListPtr tL);

        /// <summary>
        /// Marshalled like the other Boolean returns; the managed wrapper deleteAllTransactions is
        /// the only caller that guards it with a try/catch.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tlDeleteAllTransactions(AFDTransactionListPtr tL);

        /// <summary>
        /// A zero result from here is turned into a Win32Exception by iteratorCreate.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionIteratorPtr tlIteratorCreate(AFDTransactionListPtr tL);

        /// <summary>
        /// By-reference like tlDestroy, so the caller's iterator variable itself is handed over.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tlIteratorDestroy(ref AFDTransactionIteratorPtr tI);

        /// <summary>
        /// A zero result from here is turned into a Win32Exception by iteratorGetNextTransaction.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDTransactionHandle tlIteratorGetNextTransaction(AFDTransactionIteratorPtr tI);

        /// <summary>
        /// No return value, so a failed start cannot be detected through this call.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void tlIteratorStart(AFDTransactionIteratorPtr tI);

        /// <summary>
        /// The managed iteratorEnd calls this only when the iterator pointer is non-zero.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean tlIteratorEnd(AFDTransactionIteratorPtr tI);

        /// <summary>
        /// Builds a path from raw transaction fields instead of a handle. type is an input string
        /// and dest an output buffer; both are marshalled as ANSI char buffers sized by their
        /// Capacity.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern Boolean sGetPathToTransaction(ulong penid,
                                                 ulong page,
                                                 uint timestampLow,
                                                 uint timeStampHigh,
                                                 StringBuilder type,
                                                 StringBuilder dest);

        /*===============================================================================*\
        | Create a stroke part object from a transactions list according to      |
        | filter.                                                                |
        \*===============================================================================*/
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDStrokeCollectionPtr tlCreateStrokeObjectFromTransactionListFiltered(AFDTransactionListPtr tL,
                                                                                                AFDTransactionHandle t);

        /*===============================================================================*\
        | Create a stroke part object from a transactions list                   |
        \*===============================================================================*/
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDStrokeCollectionPtr tlCreateStrokeObjectFromTransactionList(AFDTransactionListPtr tL);
#endregion

#region DestructorPattern

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        \*===============================================================================*/
        public static AFDTransactionHandle create(ulong penid, ulong page, uint timestampLow, uint timeStampHigh, String filetype)
        {
            // filetype is copied into a temporary ANSI string for the call; a null filetype is
            // marshalled as a null pointer.
            AFDTransactionHandle t = tCreate(penid, page, timestampLow, timeStampHigh, filetype);
            
            // A zero handle is the only failure checked. Any non-zero value is returned as-is and
            // becomes the caller's to release with destroy.
            if (t == IntPtr.Zero)
            {
                // GetLastWin32Error reports the native error only because the import sets
                // SetLastError = true. It must be read right after the native call, before any
                // other interop call can replace the saved code.
                int errCode = Marshal.GetLastWin32Error();

                // The same create, check and throw sequence repeats in every allocating wrapper
                // below, so a change to error handling has to be made in each of them.
                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | DESTRUCTOR for tHandle object.\
        \*===============================================================================*/
        public static void destroy(ref AFDTransactionHandle t)
        {
            // Passes the caller's variable by reference, so any write the native side makes to it
            // reaches the caller's handle.
            tDestroy(ref t);
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a copy between a transaction           |
        \*===============================================================================*/
        public static AFDTransactionHandle createCopy(AFDTransactionHandle t)
        {
            // Goes through the same zero check as create, so a failed copy throws instead of
            // returning a zero handle.
            AFDTransactionHandle retT = tCreateCopy(t);
            
            // The argument t is not checked, so a zero t reaches tCreateCopy unchanged.
            if (retT == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return retT;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction without filtering with any argument  |
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAll()
        {
            // Takes no arguments, so the handle's page, pen and type are whatever the native
            // constructor sets. The result can be passed to any method below that takes a filter.
            AFDTransactionHandle t = tCreateFilterAll();

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction filtering on page, any possible penid or filetype.   |
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAllOnPage(ulong page)
        {
            // The page value is passed through unchanged as a 64-bit id, and the result goes
            // through the same zero check as create.
            AFDTransactionHandle t = tCreateFilterAllOnPage(page);

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction filtering on page and penid, any possible filetype.  |
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAllOnPageAndPen(ulong page, ulong penid)
        {
            // Argument order is page before penid here, the reverse of create. Both are ulong, so
            // swapping them still compiles.
            AFDTransactionHandle t = tCreateFilterAllOnPageAndPen(page, penid);

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction filtering on strokes.  |
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAllStrokes()
        {
            // Same zero check as createFilterAll; only the native constructor differs.
            AFDTransactionHandle t = tCreateFilterAllStrokes();

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction filtering on strokes on a page.  |
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAllStrokesOnPage(ulong page)
        {
            // Mirrors createFilterAllOnPage, calling the stroke variant of the native constructor.
            AFDTransactionHandle t = tCreateFilterAllStrokesOnPage(page);

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | CONSTRUCTOR for tHandle object.\
        | Creates a transaction filtering on strokes on a particular page and written with a specific pen.|
        \*===============================================================================*/
        public static AFDTransactionHandle createFilterAllStrokesOnPageAndPen(ulong page, ulong penid)
        {
            // Like createFilterAllOnPageAndPen, page comes first and penid second.
            AFDTransactionHandle t = tCreateFilterAllStrokesOnPageAndPen(page, penid);

            if (t == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return t;
        }

        /*===============================================================================*\
        | Gets the page id from transaction                                        |
        \*===============================================================================*/
        public static ulong getPage(AFDTransactionHandle t)
        {
            // Passes the handle through with no zero check, so a zero handle reaches the native
            // side unchanged. The same holds for every getter and setter here.
            return tGetPage(t);
        }

        /*===============================================================================*\
        | Gets the pen id from transaction                                         |
        \*===============================================================================*/
        public static ulong getPenId(AFDTransactionHandle t)
        {
            return tGetPenId(t);
        }

        /*===============================================================================*\
        | Gets the time stamp from transaction                                     |
        \*===============================================================================*/
        public static void getTimestamps(AFDTransactionHandle t, ref uint timestampLow, ref uint timestampHigh)
        {
            // Fills both values in place through the ref parameters. The caller's variables must
            // be assigned before the call, because a C# ref argument requires definite assignment.
            tGetTimestamps(t, ref timestampLow, ref timestampHigh);
        }

        /*===============================================================================*\
        | Gets the file type from transaction                                      |
        \*===============================================================================*/
        public static void getType(AFDTransactionHandle t,
                           ref ushort dest)
        {
            // the native call writes the type as a string; dest takes its first character
            StringBuilder type = new StringBuilder(256);
            // The builder's capacity of 256 is the buffer size the native side sees for the ANSI
            // string it writes.
            tGetType(t, type);
            // Worked example: if the buffer holds "abc", type[0] is 'a' and dest becomes 97. An
            // empty buffer gives 0 rather than an index exception.
            dest = type.Length > 0 ? type[0] : (ushort)0;
        }

        /*===============================================================================*\
        | Sets the page id                                                         |
        \*===============================================================================*/
        public static void setPage(AFDTransactionHandle t, ulong page)
        {
            // Acts on the native object behind t, not on a managed copy, so any other holder of
            // the same pointer sees the new page.
            tSetPage(t, page);
        }


        /*===============================================================================*\
        | Sets the pen id                                                          |
        \*===============================================================================*/
        public static void setPenId(AFDTransactionHandle t, ulong penId)
        {
            // Same pass-through as setPage, with the pen id as a 64-bit value.
            tSetPenId(t, penId);
        }

        /*===============================================================================*\
        | Sets timestamp                                                           |
        \*===============================================================================*/
        public static void setTimestamps(AFDTransactionHandle t,
                                 uint timestampLow,
                                 uint timestampHigh)
        {
            // Takes the two 32-bit parts separately, in the same low-then-high order as create and
            // getTimestamps.
            tSetTimestamps(t, timestampLow, timestampHigh);
        }

        /*===============================================================================*\
        | Sets filetype                                                            |
        \*===============================================================================*/
        public static void setType(AFDTransactionHandle t, StringBuilder type)
        {
            // Unlike getType, the type goes in as a StringBuilder rather than a ushort, so the
            // whole string is sent, marshalled as ANSI.
            tSetType(t, type);
        }

        /*===============================================================================*\
        | Fills the dest string buffer with path for the file represented by
        | an initialized transaction, including the root path.
        \*===============================================================================*/
        public static Boolean getPathTo(AFDTransactionHandle t, StringBuilder dest)
        {
            // dest needs enough Capacity for the full path, since the native side writes into a
            // buffer of exactly that size.
            return tGetPathTo(t, dest);
        }

        /*===============================================================================*\
        | Deletes data according to a transaction in a dot file storage      |
        \*===============================================================================*/
        public static Boolean delete(AFDFileContextPtr fC, AFDTransactionHandle t)
        {
            // Returns the native Boolean directly. A false result does not throw, unlike the
            // allocating wrappers.
            return tDelete(fC, t);
        }

        /*===============================================================================*\
        | Stores stroke in a transaction in a dot file storage               |
        \*===============================================================================*/
        public static Boolean storeStrokes(AFDFileContextPtr fC,
                                        AFDStrokeCollectionPtr aC,
                                        AFDTransactionHandle t)
        {
            // Like delete, no error code is read on failure, so callers must check the return
            // value themselves.
            return tStoreStrokes(fC, aC, t);
        }

        /*===============================================================================*\
        | Stores a transaction in a Database.  |
        \*===============================================================================*/
        public static int addTransactionData(AFDCoreDocPtr aFD,
                                    AFDTransactionHandle filter,
                                    String sourcePath)
        {
            // The int status is handed back unchanged; sourcePath is passed as an ANSI string.
            return tAddTransactionData(aFD, filter, sourcePath);
        }

        /*===============================================================================*\
        | Copies a transaction from a Database to a dot file storage.|
        \*===============================================================================*/
        public static int copyFromAFDTransactionData(AFDCoreDocPtr aFD,
                                        AFDTransactionHandle filter,
                                        String destPath)
        {
            // Same pass-through as addTransactionData, with the path used as the destination.
            return tCopyFromAFDTransactionData(aFD, filter, destPath);
        }

        /*===============================================================================*\
        | Deletes a transaction from a Database.                                |
        \*===============================================================================*/
        public static int deleteTransactionData(AFDCoreDocPtr aFD,
                                        AFDTransactionHandle filter)
        {
            // Only the document and filter are sent; the int status is returned as received.
            return tDeleteTransactionData(aFD, filter);
        }

        /*===============================================================================*\
        | Gets a read handle for the transaction data matching the filter.
        \*===============================================================================*/
        public static int getTransactionDataReadHandle(AFDCoreDocPtr aFD,
                                        AFDTransactionHandle filter,
                                        ref AFDCommon.AnotoReadFunc readFunc,
                                        ref IntPtr file)
        {
            // readFunc is passed by reference. If the native side writes a function pointer back,
            // the marshaller wraps it in a delegate for the caller.
            return tGetTransactionDataReadHandle(aFD, filter, ref readFunc, ref file);
        }

        /*===============================================================================*\
        | Gets a write handle for the transaction data matching the filter.
        \*===============================================================================*/
        public static int getTransactionDataWriteHandle(AFDCoreDocPtr aFD,
                                        AFDTransactionHandle filter,
                                        ref AFDCommon.AnotoWriteFunc writeFunc,
                                        ref IntPtr file)
        {
            // Same by-reference handling as getTransactionDataReadHandle, with a write delegate.
            return tGetTransactionDataWriteHandle(aFD, filter, ref writeFunc, ref file);
        }

        /// <summary>
        /// Overload of create taking a document pointer; it allocates a transaction list rather
        /// than a transaction, and C# picks it purely from the AFDCoreDocPtr argument type.
        /// </summary>
        public static AFDTransactionListPtr create(AFDCoreDocPtr pD)
        {
            AFDTransactionListPtr tL = tlCreate(pD);

            // Same zero-means-failure rule as the transaction constructors. A list returned here
            // is released with destroy(ref tL).
            if (tL == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tL;
        }

        /*===============================================================================*\
        | DESTRUCTOR for AFDTransactionList object.|
        \*===============================================================================*/
        public static void destroy(ref AFDTransactionListPtr tL)
        {
            // This overload is chosen for an AFDTransactionListPtr argument. It passes only the
            // list; iterators made by iteratorCreate go through iteratorDestroy.
            tlDestroy(ref tL);
        }

        /*===============================================================================*\
        | Creates a transaction list filled with transaction data according to  filter.   |
        \*===============================================================================*/
        public static AFDTransactionListPtr loadCreateFiltered(AFDCoreDocPtr pD,
                                                AFDTransactionHandle t)
        {
            // t is passed by value, so the caller still holds the filter handle and keeps its own
            // destroy call.
            AFDTransactionListPtr tL = tlLoadCreateFiltered(pD, t);

            if (tL == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tL;
        }

        /*===============================================================================*\
        | Creates a transaction list filled with all transaction data.          |
        \*===============================================================================*/
        public static AFDTransactionListPtr loadCreate(AFDCoreDocPtr pD)
        {
            // Same as loadCreateFiltered but without a filter argument.
            AFDTransactionListPtr tL = tlLoadCreate(pD);

            if (tL == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tL;
        }

        /*===============================================================================*\
        | Creates a transaction list filled with transaction data in a dot file storage.   |
        \*===============================================================================*/
        public static AFDTransactionListPtr load(AFDFileContextPtr fD)
        {
            // Reads from a file context rather than a core document; zero still means failure.
            AFDTransactionListPtr tL = tlLoad(fD);

            if (tL == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tL;
        }

        /*===============================================================================*\
        | Creates a transaction list filled with strokes.   |
        \*===============================================================================*/
        public static AFDTransactionListPtr loadCreateStroke(AFDCoreDocPtr pD)
        {
            // Takes only the document pointer, like loadCreate, but calls the stroke loader.
            AFDTransactionListPtr tL = tlLoadCreateStroke(pD);

            if (tL == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tL;
        }

        /*===============================================================================*\
        | Creates a copy of a transaction list, copying only the filtered transactions  |
        \*===============================================================================*/
        public static AFDTransactionListPtr createCopyFromFilter(AFDTransactionListPtr tL,
                                                    AFDTransactionHandle t)
        {
            // tL and t are passed through. A zero result throws, so a copy can only be returned as
            // a non-zero list pointer.
            AFDTransactionListPtr tLRet = tlCreateCopyFromFilter(tL, t);

            if (tLRet == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tLRet;
        }

        /*===============================================================================*\
        | Adds a transaction the transaction list.                                 |
        \*===============================================================================*/
        public static Boolean addTransaction(AFDTransactionListPtr tL, ref AFDTransactionHandle t)
        {
            // Returns the native Boolean without throwing. t is passed by ref to match the import,
            // which hands over the address of the caller's handle.
            return tlAddTransaction(tL, ref t);
        }

        /*===============================================================================*\
        | Returns the number of transactions.                                      |
        \*===============================================================================*/
        public static int getNumberofTransactions(AFDTransactionListPtr tL)
        {
            // The count comes straight from the native list as an int, with no check on tL.
            return tlGetNumberOfTransactions(tL);
        }

        /*===============================================================================*\
        | Removes all transactions in the list                                     |
        \*===============================================================================*/
        public static Boolean deleteAllTransactions(AFDTransactionListPtr tL)
        {
            // Starts false, so a caught exception leaves the method returning false.
            Boolean ret = false;
            // The only wrapper that catches exceptions. Interop failures such as a missing DLL or
            // entry point are logged here instead of reaching the caller.
            try
            {
                ret = tlDeleteAllTransactions(tL);
            }
            catch (Exception e)
            {
                // Writes only the message to the console; the exception type and stack trace are
                // dropped, and callers see just false.
                Console.WriteLine("Exception in AFDPenData, deleteAllTransactions: {0}.", e.Message);
            }
            return ret;
        }

        /*===============================================================================*\
        | Creates an iterator for a transaction list. Use iteratorGetNextTransaction to get the transactions.
        | Must call iteratorStart if you want the first transaction.     |
        \*===============================================================================*/
        public static AFDTransactionIteratorPtr iteratorCreate(AFDTransactionListPtr tL)
        {
            // The iterator is made from tL as passed. A zero result throws rather than returning
            // an unusable iterator.
            AFDTransactionIteratorPtr tI = tlIteratorCreate(tL);

            if (tI == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tI;
        }

        /// <summary>
        /// Takes the iterator by ref, so the native destroy gets the address of the caller's
        /// variable. If that variable is zero afterwards, a later iteratorEnd on it returns true
        /// without a native call.
        /// </summary>
        public static void iteratorDestroy(ref AFDTransactionIteratorPtr tI)
        {
            // Like the other destroy calls, there is no zero check and no exception.
            tlIteratorDestroy(ref tI);
        }

        /*===============================================================================*\
        | Gets the next transaction in a transaction list iterator               |
        \*===============================================================================*/
        public static AFDTransactionHandle iteratorGetNextTransaction(AFDTransactionIteratorPtr tI)
        {
            // A zero handle throws here, so a loop must test iteratorEnd before each call rather
            // than stop on a zero result.
            AFDTransactionHandle tH = tlIteratorGetNextTransaction(tI);

            // Worked flow: after iteratorStart on a list, while iteratorEnd returns false, each
            // call here yields one handle. Calling here past the end throws only if the native
            // side returns zero.
            if (tH == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return tH;
        }

        /*===============================================================================*\
        | Sets the iterator to first position         |
        \*===============================================================================*/
        public static void iteratorStart(AFDTransactionIteratorPtr tI)
        {
            // No return value and no zero check; a zero tI goes to the native side unchanged.
            tlIteratorStart(tI);
        }

        /*===============================================================================*\
        | Checks if end of transaction list                                        |
        \*===============================================================================*/
        public static Boolean iteratorEnd(AFDTransactionIteratorPtr tI)
        {
            // A zero iterator counts as already at the end, so the native function is never called
            // with a zero pointer. This also covers a default-constructed iterator struct.
            if (tI.typedPointer == IntPtr.Zero)
            {
                return true;
            }
            // Otherwise the native Boolean decides, marshalled from a four-byte BOOL.
            return tlIteratorEnd(tI);
        }


        /*===============================================================================*\
        | Fills dest string buffer with full path to transaction file.
        \*===============================================================================*/
        public static Boolean getPathToTransaction(ulong penid,
                                 ulong page,
                                 uint timestampLow,
                                 uint timeStampHigh,
                                 StringBuilder type,
                                 StringBuilder dest)
        {
            // Unlike getPathTo, no handle is needed. The caller supplies the raw pen id, page,
            // timestamp parts and type, and dest receives the path.
            return sGetPathToTransaction(penid, page, timestampLow, timeStampHigh, type, dest);
        }

        /*===============================================================================*\
        | Create a stroke part object from a transactions list according to filter.
        \*===============================================================================*/
        public static AFDStrokeCollectionPtr createStrokeObjectFromTransactionListFiltered(AFDTransactionListPtr tL, AFDTransactionHandle t)
        {
            // Filters tL by t while building the collection. A zero collection pointer throws
            // rather than being returned.
            AFDStrokeCollectionPtr aC = tlCreateStrokeObjectFromTransactionListFiltered(tL, t);

            if (aC == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return aC;
        }

        /*===============================================================================*\
        | Create a stroke part object from a transactions list                   |
        \*===============================================================================*/
        public static AFDStrokeCollectionPtr createStrokeObjectFromTransactionList(AFDTransactionListPtr tL)
        {
            // Unfiltered counterpart of the method above, with the same zero check.
            AFDStrokeCollectionPtr aC = tlCreateStrokeObjectFromTransactionList(tL);

            if (aC == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();

                throw new Win32Exception(errCode);
            }
            return aC;
        }

#endregion
    }


    #region AFD FacilityTypedPointerDefinitions
    //
    // faculty typed pointer definitions
    //
    public struct AFDCoreDocPtr
    {
        /// <summary>
        /// The only field, so the struct has the size of a native pointer and can be passed
        /// directly as a P/Invoke argument or return value. A default instance holds IntPtr.Zero.
        /// </summary>
        public IntPtr typedPointer;
        /// <summary>
        /// Implicit IntPtr-to-typed conversion lets native results and IntPtr.Zero be assigned to
        /// this type without casts.
        /// </summary>
        public static implicit operator AFDCoreDocPtr(IntPtr ptr)
        {
            // new on a struct zero-initialises it, so typedPointer is IntPtr.Zero until the next
            // line sets it.
            AFDCoreDocPtr afdP = new AFDCoreDocPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        /// <summary>
        /// Converts back for comparisons such as ptr == IntPtr.Zero. C# applies at most one
        /// user-defined conversion implicitly, so an AFDCoreDocPtr cannot be passed where an
        /// AFDFileContextPtr is expected without an explicit cast through IntPtr.
        /// </summary>
        public static implicit operator IntPtr(AFDCoreDocPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same single-IntPtr wrapper as AFDCoreDocPtr. Its own type keeps printer-list pointers apart
    /// from other kinds at compile time.
    /// </summary>
    public struct AFDPrinterListPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDPrinterListPtr(IntPtr ptr)
        {
            AFDPrinterListPtr afdP = new AFDPrinterListPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDPrinterListPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern; a directory handle converts to and from IntPtr but not directly to
    /// another typed pointer.
    /// </summary>
    public struct AFDDirectoryHandle
    {
        public IntPtr typedPointer;
        public static implicit operator AFDDirectoryHandle(IntPtr ptr)
        {
            AFDDirectoryHandle afdP = new AFDDirectoryHandle();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDDirectoryHandle tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern, kept as a distinct type from AFDFileWriteHandle so read and write
    /// handles cannot be swapped without an explicit cast.
    /// </summary>
    public struct AFDFileReadHandle
    {
        public IntPtr typedPointer;
        public static implicit operator AFDFileReadHandle(IntPtr ptr)
        {
            AFDFileReadHandle afdP = new AFDFileReadHandle();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDFileReadHandle tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern as AFDFileReadHandle, for the write side.
    /// </summary>
    public struct AFDFileWriteHandle
    {
        public IntPtr typedPointer;
        public static implicit operator AFDFileWriteHandle(IntPtr ptr)
        {
            AFDFileWriteHandle afdP = new AFDFileWriteHandle();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDFileWriteHandle tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Wrapper used by tDelete, tStoreStrokes, tlLoad and tlLoadFiltered above. The file context is
    /// passed by value as a raw pointer.
    /// </summary>
    public struct AFDFileContextPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDFileContextPtr(IntPtr ptr)
        {
            AFDFileContextPtr afdP = new AFDFileContextPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDFileContextPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same single-IntPtr wrapper; a default instance holds a zero pointer.
    /// </summary>
    public struct AFDStdIOContext
    {
        public IntPtr typedPointer;
        public static implicit operator AFDStdIOContext(IntPtr ptr)
        {
            AFDStdIOContext afdP = new AFDStdIOContext();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDStdIOContext tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern; the implicit conversions make IntPtr.Zero assignable to it.
    /// </summary>
    public struct AFDDocumentInfoPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDDocumentInfoPtr(IntPtr ptr)
        {
            AFDDocumentInfoPtr afdP = new AFDDocumentInfoPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDDocumentInfoPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern, distinct from AFDLicenseSpecPtr so the two cannot be mixed without a
    /// cast.
    /// </summary>
    public struct AFDLicensePtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDLicensePtr(IntPtr ptr)
        {
            AFDLicensePtr afdP = new AFDLicensePtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDLicensePtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern as AFDLicensePtr.
    /// </summary>
    public struct AFDLicenseSpecPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDLicenseSpecPtr(IntPtr ptr)
        {
            AFDLicenseSpecPtr afdP = new AFDLicenseSpecPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDLicenseSpecPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern; like every struct here it carries no ownership or release logic of its
    /// own.
    /// </summary>
    public struct AFDAnotoFileIteratorPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDAnotoFileIteratorPtr(IntPtr ptr)
        {
            AFDAnotoFileIteratorPtr afdP = new AFDAnotoFileIteratorPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDAnotoFileIteratorPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern, distinct from AFDAnotoDocumentPtr and AFDAnotoFileIteratorPtr.
    /// </summary>
    public struct AFDAnotoFilePtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDAnotoFilePtr(IntPtr ptr)
        {
            AFDAnotoFilePtr afdP = new AFDAnotoFilePtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDAnotoFilePtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern; copying the struct copies only the pointer value, not the native
    /// object.
    /// </summary>
    public struct AFDAnotoDocumentPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDAnotoDocumentPtr(IntPtr ptr)
        {
            AFDAnotoDocumentPtr afdP = new AFDAnotoDocumentPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDAnotoDocumentPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern, distinct from AFDGfxCollectionPtr.
    /// </summary>
    public struct AFDGfxEnumeratorPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDGfxEnumeratorPtr(IntPtr ptr)
        {
            AFDGfxEnumeratorPtr afdP = new AFDGfxEnumeratorPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDGfxEnumeratorPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same wrapper pattern as AFDGfxEnumeratorPtr.
    /// </summary>
    public struct AFDGfxCollectionPtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDGfxCollectionPtr(IntPtr ptr)
        {
            AFDGfxCollectionPtr afdP = new AFDGfxCollectionPtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDGfxCollectionPtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }

    /// <summary>
    /// Same single-IntPtr wrapper; conversions to and from IntPtr are implicit in both directions.
    /// </summary>
    public struct AFDPageInstancePtr
    {
        public IntPtr typedPointer;
        public static implicit operator AFDPageInstancePtr(IntPtr ptr)
        {
            AFDPageInstancePtr afdP = new AFDPageInstancePtr();
            afdP.typedPointer = ptr;
            return afdP;
        }
        public static implicit operator IntPtr(AFDPageInstancePtr tPtr)
        {
            return tPtr.typedPointer;
        }
    }
    #endregion
}
