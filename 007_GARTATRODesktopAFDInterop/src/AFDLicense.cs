/*
 * Wraps a native license library in static methods that pass two kinds of opaque handles to it:
 * license handles and license-specification handles. A specification comes from a file, from a
 * caller-supplied read callback, or from an existing license through CreateLicenseSpec. The
 * spec-prefixed imports read fields from it, and the lic-prefixed imports query a license handle.
 * Each public method forwards its arguments to one native export. Only the three methods that
 * return a fresh handle turn a zero result into a Win32Exception. Callers release handles with
 * DestroyLicenseSpec and destroy, and must stop using a handle after releasing it.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Holds no instance state, so every member is static and nothing is shared between calls
    /// beyond what the native library keeps for each handle.
    /// </summary>
    public sealed class AFDLicense
    {
        /// <summary>
        /// Every import sets SetLastError so the runtime saves the native error code right after
        /// the call, which lets Marshal.GetLastWin32Error read it later; CharSet.Ansi marshals
        /// every string and StringBuilder as single-byte characters.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDLicenseSpecPtr licCreateSpecification(AFDLicensePtr licensePtr);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDLicenseSpecPtr specDestroy(ref AFDLicenseSpecPtr licensePtr);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDLicenseSpecPtr specLoadFromFile(string fileName);

        /// <summary>
        /// The delegate is marshalled as a native function pointer, and the marshaller keeps it
        /// reachable only for the length of this call.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDLicenseSpecPtr specLoad(AFDCommon.AnotoReadFunc readFunc, IntPtr userData);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void licDestroy(ref AFDLicensePtr license);

        /// <summary>
        /// A bool return with no MarshalAs attribute is read as a four-byte Win32 BOOL, so any
        /// nonzero native result becomes true; this holds for every bool-returning import here.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licAskPermission(AFDLicensePtr license, int permissionId, int permissionValue);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licPAInLicense(AFDLicensePtr license, UInt64 pageAddress);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licVerify(AFDLicensePtr license);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetTotalNbrOfPagesLeft(AFDLicensePtr license);

        /// <summary>
        /// The StringBuilder is marshalled as a writable ANSI buffer whose size comes from its
        /// capacity, so callers should give it a capacity at least as large as the size they pass
        /// next to it.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licGetUniqueId(AFDLicensePtr license, StringBuilder uId, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetPermission(AFDLicenseSpecPtr lic, int index);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetPermissionName(AFDLicenseSpecPtr lic, int index, StringBuilder perName, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licGetParentUniqueId(AFDLicensePtr lic, StringBuilder uId, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetTypeName(AFDLicenseSpecPtr lic, StringBuilder licTypeName, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetName(AFDLicenseSpecPtr lic, StringBuilder licName, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetOwner(AFDLicenseSpecPtr lic, StringBuilder licOwner, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetUserId(AFDLicensePtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetNbrOfPermissions(AFDLicenseSpecPtr lic);

        /// <summary>
        /// A blittable int array is pinned and passed as a pointer to its first element, so values
        /// the native side writes appear in the caller's array; size is passed on its own and is
        /// not taken from the array length.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetPermissions(AFDLicenseSpecPtr lic, int[] licPermissions, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetExpireDate(AFDLicenseSpecPtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetCreationDate(AFDLicensePtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetPageHeight(AFDLicenseSpecPtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetPageWidth(AFDLicenseSpecPtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetSubLicenseLevel(AFDLicensePtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetNbrOfPARanges(AFDLicensePtr lic);

        /// <summary>
        /// The three ref parameters are passed by address, so the native call writes the range
        /// start, range end and page count straight into the caller's variables.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licGetPageAddressRange(AFDLicensePtr lic, int index, ref UInt64 pAStart, ref UInt64 pAStop, ref int pagesLeft);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int specGetNbrOfPages(AFDLicenseSpecPtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int licGetPagesPerBook(AFDLicensePtr lic);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetInfo(AFDLicenseSpecPtr lic, StringBuilder info, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool specGetPatternCategoryName(AFDLicenseSpecPtr lic, StringBuilder categoryName, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licGetVersion(AFDLicensePtr lic, StringBuilder version, int size);

        /// <summary>
        /// Passing a ref to one UInt16 hands over its address; if the caller passes the first
        /// element of an array, the native side receives the start of that array, and size is the
        /// only length it is given.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool licGetSignature(AFDLicensePtr lic, ref UInt16 signature, int size);

        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern UInt64 licGetAFDGUID(AFDLicensePtr lic);

        /// <summary>
        /// Returns a license handle, and the public wrapper treats zero as failure.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDLicensePtr licGetTrashedRootLic(AFDLicensePtr license);

        /// <summary>
        /// tempBufIn is passed by address, as in licGetSignature, and nbrOfValues is the only count
        /// given to the native side for it; the result is written as ANSI text into tempBufOut.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void licSerializeByteArray(ref UInt16 tempBufIn, StringBuilder tempBufOut, int nbrOfValues, bool useZeroTerminator);

        /// <summary>
        /// data is copied to a temporary ANSI string for the call, and the decoded values are
        /// written through the address of userData.
        /// </summary>
        [DllImport("afplicense_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void licDeserializeByteArray(string data, UInt32 length, ref UInt16 userData);


        /// <summary>
        /// Builds a specification handle from a license handle. Unlike loadFromFile and load, a
        /// zero result is returned unchanged and no error is raised.
        /// </summary>
        public static AFDLicenseSpecPtr CreateLicenseSpec(AFDLicensePtr licensePtr)
        {
            return licCreateSpecification(licensePtr);
        }

        /// <summary>
        /// The native call receives the handle by reference, so any change it makes to the handle
        /// reaches the caller's variable; its return value is ignored.
        /// </summary>
        public static void DestroyLicenseSpec(ref AFDLicenseSpecPtr licensePtr)
        {
            AFDLicenseSpecPtr destroyReturn = specDestroy(ref licensePtr);
        }

        /// <summary>
        /// A zero handle means the load failed. The saved native error code is wrapped in a
        /// Win32Exception, which turns it into a system error message, so callers never get a zero
        /// handle back from this method.
        /// </summary>
        public static AFDLicenseSpecPtr loadFromFile(string fileName)
        {

            AFDLicenseSpecPtr licspec = specLoadFromFile(fileName);
            if ((IntPtr)licspec == IntPtr.Zero)
            {
                // throw an exception containing the last error
                int err = Marshal.GetLastWin32Error();
                throw new Win32Exception(err);
            }
            return licspec;
        }

        /// <summary>
        /// Same failure rule as loadFromFile, but the data comes through readFunc, with userData
        /// passed back to it unchanged by this code.
        /// </summary>
        public static AFDLicenseSpecPtr load(AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {

            AFDLicenseSpecPtr licspec = specLoad(readFunc, userData);
            if ((IntPtr)licspec == IntPtr.Zero)
            {
                // throw an exception containing the last error
                int err = Marshal.GetLastWin32Error();
                throw new Win32Exception(err);
            }
            return licspec;
        }

        /// <summary>
        /// Releases a license handle, not a specification; specification handles go through
        /// DestroyLicenseSpec.
        /// </summary>
        public static void destroy(ref AFDLicensePtr license)
        {
            licDestroy(ref license);
        }

        /// <summary>
        /// Returns the native answer unchanged, with no error check; a false result cannot be told
        /// apart from a failed call here.
        /// </summary>
        public static bool askPermission(AFDLicensePtr license, int permissionId, int permissionValue)
        {
            bool ret = licAskPermission(license, permissionId, permissionValue);
            return ret;
        }

        public static bool pAInLicense(AFDLicensePtr license, UInt64 pageAddress)
        {
            bool ret = licPAInLicense(license, pageAddress);
            return ret;
        }

        /// <summary>
        /// Returns the native int result as it is, without turning it into an exception or
        /// interpreting it.
        /// </summary>
        public static int verify(AFDLicensePtr license)
        {
            int ret = licVerify(license);
            return ret;
        }

        public static int getTotalNbrOfPagesLeft(AFDLicensePtr license)
        {
            int ret = licGetTotalNbrOfPagesLeft(license);
            return ret;
        }

        /// <summary>
        /// Like every string getter below, this returns the native bool and leaves the text in the
        /// caller's StringBuilder, so callers should check the result before reading the buffer.
        /// </summary>
        public static bool getUniqueId(AFDLicensePtr license, StringBuilder uId, int size)
        {
            bool buid = licGetUniqueId(license, uId, size);
            return buid;
        }

        public static int getPermission(AFDLicenseSpecPtr lic, int index)
        {
            int nbr = specGetPermission(lic, index);
            return nbr;
        }

        public static bool getPermissionName(AFDLicenseSpecPtr lic, int index, StringBuilder perName, int size)
        {
            bool permName = specGetPermissionName(lic, index, perName, size);
            return permName;
        }

        public static bool getParentUniqueId(AFDLicensePtr lic, StringBuilder uId, int size)
        {
            bool uniqueId = licGetParentUniqueId(lic, uId, size);
            return uniqueId;

        }

        public static bool getTypeName(AFDLicenseSpecPtr lic, StringBuilder licTypeName, int size)
        {
            bool typeName = specGetTypeName(lic, licTypeName, size);
            return typeName;
        }

        public static bool getName(AFDLicenseSpecPtr lic, StringBuilder licName, int size)
        {
            bool typeName = specGetName(lic, licName, size);
            return typeName;
        }

        public static bool getOwner(AFDLicenseSpecPtr lic, StringBuilder licOwner, int size)
        {
            bool owner = specGetOwner(lic, licOwner, size);
            return owner;
        }

        public static int getUserId(AFDLicensePtr lic)
        {
            return licGetUserId(lic);
        }

        public static int getNbrOfPermissions(AFDLicenseSpecPtr lic)
        {
            return specGetNbrOfPermissions(lic);
        }

        /// <summary>
        /// Usually paired with getNbrOfPermissions, whose count can size licPermissions before this
        /// call fills it.
        /// </summary>
        public static bool getPermissions(AFDLicenseSpecPtr lic, int[] licPermissions, int size)
        {
            bool licPer = specGetPermissions(lic, licPermissions, size);
            return licPer;
        }

        public static int getExpireDate(AFDLicenseSpecPtr lic)
        {
            return specGetExpireDate(lic);
        }

        public static int getCreationDate(AFDLicensePtr lic)
        {
            return licGetCreationDate(lic);
        }

        public static int getPageHeight(AFDLicenseSpecPtr lic)
        {
            return specGetPageHeight(lic);
        }

        public static int getPageWidth(AFDLicenseSpecPtr lic)
        {
            return specGetPageWidth(lic);
        }

        public static int getSubLicenseLevel(AFDLicensePtr lic)
        {
            return licGetSubLicenseLevel(lic);
        }

        /// <summary>
        /// Gives the number of ranges that callers loop over with getPageAddressRange.
        /// </summary>
        public static int getNbrOfPARanges(AFDLicensePtr lic)
        {
            return licGetNbrOfPARanges(lic);
        }

        /// <summary>
        /// On return, pAStart, pAStop and pagesLeft hold whatever the native call wrote, so callers
        /// should read them only when the result is true.
        /// </summary>
        public static bool getPageAddressRange(AFDLicensePtr lic, int index, ref UInt64 pAStart, ref UInt64 pAStop, ref int pagesLeft)
        {
            bool licpagesAdd = licGetPageAddressRange(lic, index, ref pAStart, ref pAStop, ref pagesLeft);
            return licpagesAdd;
        }

        /// <summary>
        /// The public name differs from the native export; this returns the page count stored in
        /// the specification handle.
        /// </summary>
        public static int getNbrOfAllocatedPages(AFDLicenseSpecPtr lic)
        {
            int allocatedPages = specGetNbrOfPages(lic);
            return allocatedPages;
        }

        public static int getPagesPerBook(AFDLicensePtr lic)
        {
            int pagesPerBook = licGetPagesPerBook(lic);
            return pagesPerBook;
        }

        public static bool getInfo(AFDLicenseSpecPtr lic, StringBuilder info, int size)
        {
            bool gInfo = specGetInfo(lic, info, size);
            return gInfo;
        }

        public static bool getPatternCategoryName(AFDLicenseSpecPtr lic, StringBuilder categoryName, int size)
        {
            bool pCatName = specGetPatternCategoryName(lic, categoryName, size);
            return pCatName;
        }

        public static bool getVersion(AFDLicensePtr lic, StringBuilder version, int size)
        {
            bool lVersion = licGetVersion(lic, version, size);
            return lVersion;
        }

        /// <summary>
        /// The caller owns the UInt16 storage behind signature and must make it hold at least size
        /// values.
        /// </summary>
        public static bool Signature(AFDLicensePtr lic, ref UInt16 signature, int size)
        {
            bool sign = licGetSignature(lic, ref signature, size);
            return sign;
        }

        public static UInt64 getAFDGUID(AFDLicensePtr lic)
        {
            UInt64 gUId = licGetAFDGUID(lic);
            return gUId;
        }

        /// <summary>
        /// Same zero-handle rule as loadFromFile, so a missing root license shows up as a
        /// Win32Exception instead of a zero handle.
        /// </summary>
        public static AFDLicensePtr getTrashedRootLic(AFDLicensePtr license)
        {

            AFDLicensePtr rootLic = licGetTrashedRootLic(license);
            if ((IntPtr)rootLic == IntPtr.Zero)
            {
                // throw an exception containing the last error
                int err = Marshal.GetLastWin32Error();
                throw new Win32Exception(err);
            }
            return rootLic;
        }

        /// <summary>
        /// Forwards directly; nothing here checks that the StringBuilder can hold the output for
        /// nbrOfValues inputs.
        /// </summary>
        public static void serializeByteArray(ref UInt16 tempBufIn, StringBuilder tempBufOut, int nbrOfValues, bool useZeroTerminator)
        {
            licSerializeByteArray(ref tempBufIn, tempBufOut, nbrOfValues, useZeroTerminator);
        }

        /// <summary>
        /// length is passed as given and not compared with data.Length, so the native side and the
        /// caller's userData storage must agree on it.
        /// </summary>
        public static void deserializeByteArray(string data, UInt32 length, ref UInt16 userData)
        {
            licDeserializeByteArray(data, length, ref userData);
        }    

    }
}
