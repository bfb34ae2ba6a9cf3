/*
 * Wraps the page-instance functions of the native library afpdocument_win32_dyn.dll as static C#
 * methods that take and return typed handles, with warning 1591 for undocumented public members
 * switched off until the last line. Each public method forwards its arguments to one extern import
 * and adds no state of its own. create, loadPropertyCollection, both transaction-list creators,
 * createStrokeList and createTransaction compare the returned handle with zero and turn a zero
 * into a Win32Exception carrying the last native error code. The other calls return the native
 * Boolean, int or handle unchanged. A page handle from create is the first argument of nearly
 * every other call and is released with destroy, while handles from createTransaction are released
 * with destroyTransaction.
 */
#pragma warning disable 1591

namespace GARTATRO.Desktop.AFD.Interop
{
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security;
using System.Text;
using Microsoft.Win32.SafeHandles;

using System.Security.Permissions;


public sealed class AFDPageInstance
{

  /// <summary>
  /// Every import sets SetLastError, so the marshaller saves the native error code right after the
  /// call; Marshal.GetLastWin32Error in the wrappers reads that saved value. CharSet.Ansi makes
  /// string and StringBuilder arguments cross as ANSI text.
  /// </summary>
  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDPageInstancePtr piCreate(int pageNbr, int pageCopy, ulong pageAddress, StringBuilder areafile, StringBuilder gfxfile, Boolean locked, AFDCoreDocPtr parentAFD);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern void piDestroy(ref AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSaveGraphicsCollection(AFDPageInstancePtr pI, AFDGfxCollectionPtr gC);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSaveAreaCollection(AFDPageInstancePtr pI, AFDAreaCollectionPtr aC);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSavePropertyCollection(AFDPageInstancePtr pI, AFDPropertyCollectionPtr pC, StringBuilder fileSuffix);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDGfxCollectionPtr piLoadGraphicsCollection(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDAreaCollectionPtr piLoadAreaCollection(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDPropertyCollectionPtr piLoadPropertyCollection(AFDPageInstancePtr pI, String fileSuffix);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDTransactionListPtr piCreateTransactionList(AFDPageInstancePtr pI);

  /// <summary>
  /// The int results of these transaction-data imports are handed back to callers as is; nothing
  /// here interprets them.
  /// </summary>
  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piAddTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter, String sourcePath);
 
  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piCopyFromAFDTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter, String destPath);
 
  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piDeleteTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piGetTransactionDataReadHandle(AFDPageInstancePtr pI, AFDTransactionHandle filter, AFDCommon.AnotoReadFunc readFunc, IntPtr data);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piGetTransactionDataWriteHandle(AFDPageInstancePtr pI, AFDTransactionHandle filter, AFDCommon.AnotoWriteFunc writeFunc, IntPtr data);

  /// <summary>
  /// Second import of the same export, this one taking a pen id; both public transaction-list
  /// creators below call this form.
  /// </summary>
  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDTransactionListPtr piCreateTransactionList(AFDPageInstancePtr pI, UInt64 penID);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDTransactionListPtr piCreateStrokeList(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDTransactionHandle piCreateTransaction(AFDPageInstancePtr pI,UInt64 penid, UInt32 timestampLow, UInt32 timestampHigh , String filetype);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern void piDestroyTransaction (ref AFDTransactionHandle t);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSaveStrokes (AFDPageInstancePtr pI, AFDStrokeCollectionPtr aC, UInt64 penid);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern AFDStrokeCollectionPtr piLoadStrokes (AFDPageInstancePtr pI, UInt64 penID);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piGetPageNbr(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern int piGetCopyNbr(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern UInt64 piGetPageAddress(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piIsLocked(AFDPageInstancePtr pI);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piGetAreaFileName(AFDPageInstancePtr pI, StringBuilder fileNameBuf, int sizeBuf);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piGetGfxFileName(AFDPageInstancePtr pI, StringBuilder fileNameBuf, int sizeBuf);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSetAreaFileName(AFDPageInstancePtr pI,  String fileName);

  [DllImport("afpdocument_win32_dyn.dll", CharSet=CharSet.Ansi, SetLastError=true)]
  internal static extern Boolean piSetGfxFileName(AFDPageInstancePtr pI,  String fileName);

  /// <summary>
  /// The file names go as StringBuilders, so they are marshalled as writable ANSI buffers rather
  /// than read-only strings. A zero handle throws: if piCreate returns zero with last error 5, the
  /// Win32Exception carries NativeErrorCode 5.
  /// </summary>
  public static AFDPageInstancePtr create(int pageNbr, int pageCopy, ulong pageAddress, StringBuilder areafile, StringBuilder gfxfile, Boolean locked, AFDCoreDocPtr parentAFD) { 
    AFDPageInstancePtr retPtr;
    retPtr= piCreate(pageNbr, pageCopy, pageAddress, areafile, gfxfile, locked, parentAFD);
    if (retPtr==(IntPtr)0) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr; 
  }
  /// <summary>
  /// Passed by ref, so the native call gets the address of the caller's variable and any value it
  /// writes there is visible to the caller afterwards.
  /// </summary>
  public static void destroy(ref AFDPageInstancePtr pI) { 
     piDestroy(ref pI); 
  }

  /// <summary>
  /// Failure shows up only as a false result, not as an exception, so callers must check the
  /// Boolean themselves.
  /// </summary>
  public static Boolean saveGraphicsCollection(AFDPageInstancePtr pI, AFDGfxCollectionPtr gC) { 
    return piSaveGraphicsCollection(pI, gC);
  }

  public static Boolean saveAreaCollection(AFDPageInstancePtr pI, AFDAreaCollectionPtr aC) { 
    return piSaveAreaCollection(pI, aC);
  }
  
  /// <summary>
  /// fileSuffix is a StringBuilder here, while the matching loader takes a plain String for the
  /// same suffix.
  /// </summary>
  public static Boolean savePropertyCollection(AFDPageInstancePtr pI, AFDPropertyCollectionPtr pC, StringBuilder fileSuffix) { 
    return piSavePropertyCollection(pI, pC, fileSuffix);
  }

  /// <summary>
  /// Unlike loadPropertyCollection, this and loadAreaCollection return whatever handle the native
  /// call gives, zero included, without raising an exception.
  /// </summary>
  public static AFDGfxCollectionPtr loadGraphicsCollection(AFDPageInstancePtr pI) { 
    return piLoadGraphicsCollection(pI);
  }

  public static AFDAreaCollectionPtr loadAreaCollection(AFDPageInstancePtr pI) { 
    return piLoadAreaCollection(pI);
  }

  /// <summary>
  /// A zero handle becomes a Win32Exception, so a caller that reaches the return always holds a
  /// non-zero property collection handle.
  /// </summary>
  public static AFDPropertyCollectionPtr loadPropertyCollection(AFDPageInstancePtr pI, String fileSuffix) { 
    AFDPropertyCollectionPtr retPtr;
    retPtr = piLoadPropertyCollection(pI, fileSuffix);
    if (retPtr==(IntPtr)0) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr; 
  }

  /// <summary>
  /// Differs from createTransactionList below only in the case of its first letter and in taking an
  /// explicit pen id instead of a fixed one.
  /// </summary>
  public static AFDTransactionListPtr CreateTransactionList(AFDPageInstancePtr pI, ulong penid) {
    AFDTransactionListPtr retPtr;
    retPtr = piCreateTransactionList(pI, penid);
    if (retPtr == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr;
  }
  /// <summary>
  /// sourcePath is marshalled as an ANSI string; the int result is passed back without
  /// interpretation.
  /// </summary>
  public static int addTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter, String sourcePath) {
    return piAddTransactionData(pI, filter, sourcePath);
  }

  public static int copyFromAFDTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter, String destPath) {
    return piCopyFromAFDTransactionData(pI, filter, destPath);
  }

  public static int deleteTransactionData(AFDPageInstancePtr pI, AFDTransactionHandle filter) {
    return piDeleteTransactionData(pI, filter);
  }

  /// <summary>
  /// The delegate is marshalled as a native function pointer, and this wrapper keeps no reference
  /// to it, so the caller must keep the delegate alive for as long as the native side may call it;
  /// data is passed through untouched.
  /// </summary>
  public static int getTransactionDataReadHandle(AFDPageInstancePtr pI, AFDTransactionHandle filter, AFDCommon.AnotoReadFunc readFunc, IntPtr data) {
    return piGetTransactionDataReadHandle(pI, filter, readFunc, data);
  }

  /// <summary>
  /// Same delegate lifetime rule as the read variant applies to writeFunc.
  /// </summary>
  public static int getTransactionDataWriteHandle(AFDPageInstancePtr pI, AFDTransactionHandle filter, AFDCommon.AnotoWriteFunc writeFunc, IntPtr data) {
    return piGetTransactionDataWriteHandle(pI, filter, writeFunc, data);
  }

  /// <summary>
  /// Calls the pen-id import with ulong.MaxValue, so the result is the same as
  /// CreateTransactionList(pI, ulong.MaxValue).
  /// </summary>
  public static AFDTransactionListPtr createTransactionList(AFDPageInstancePtr pI) {
    AFDTransactionListPtr retPtr;
    retPtr = piCreateTransactionList(pI, ulong.MaxValue); // the export takes the pen id; MaxValue = every pen
    if (retPtr == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr;
  }

  /// <summary>
  /// The stroke list comes back typed as a transaction-list handle and is checked against zero the
  /// same way.
  /// </summary>
  public static AFDTransactionListPtr createStrokeList(AFDPageInstancePtr pI) {
    AFDTransactionListPtr retPtr;
    retPtr = piCreateStrokeList(pI);
    if (retPtr == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr;
  }

  /// <summary>
  /// The timestamp travels as two 32-bit values; the wrapper neither splits nor joins them, so the
  /// caller must supply both parts.
  /// </summary>
  public static AFDTransactionHandle createTransaction(AFDPageInstancePtr pI, UInt64 penid, UInt32 timestampLow, UInt32 timestampHigh , String filetype) { 
    AFDTransactionHandle retPtr;
    retPtr = piCreateTransaction(pI, penid, timestampLow, timestampHigh, filetype);
    if (retPtr==(IntPtr)0) throw new Win32Exception(Marshal.GetLastWin32Error());
    else return retPtr; 
  }

  /// <summary>
  /// By ref so the native destroy call can write back to the caller's handle variable.
  /// </summary>
  public static void destroyTransaction(ref AFDTransactionHandle t) { 
    piDestroyTransaction(ref t); 
  }

  /// <summary>
  /// Named storeStrokes but calls the piSaveStrokes export; the strokes are saved under the given
  /// pen id.
  /// </summary>
  public static Boolean storeStrokes(AFDPageInstancePtr pI, AFDStrokeCollectionPtr aC, UInt64 penid) { 
    return piSaveStrokes(pI, aC, penid);
  }

  /// <summary>
  /// A zero handle is returned as zero instead of throwing, so callers must test the result before
  /// using it.
  /// </summary>
  public static AFDStrokeCollectionPtr loadStrokes(AFDPageInstancePtr pI, UInt64 penid) { 
    AFDStrokeCollectionPtr retPtr;
    retPtr = piLoadStrokes (pI, penid);
    if(retPtr==IntPtr.Zero) return (AFDStrokeCollectionPtr)IntPtr.Zero;
    else return retPtr; 
  }
  /// <summary>
  /// These getters read values given to create, such as page and copy number, back from the native
  /// page instance.
  /// </summary>
  public static int getPageNbr(AFDPageInstancePtr pI) { 
    return piGetPageNbr(pI);
  }
  public static int getCopyNbr(AFDPageInstancePtr pI) { 
    return piGetCopyNbr(pI);
  }
  public static UInt64 getPageAddress(AFDPageInstancePtr pI) { 
    return piGetPageAddress(pI);
  }
  
  public static Boolean isLocked(AFDPageInstancePtr pI) { 
    return piIsLocked(pI);
  }

  /// <summary>
  /// fileNameBuf is a writable ANSI buffer that the native call fills; sizeBuf is passed through
  /// unchanged, and the Boolean reports the native outcome.
  /// </summary>
  public static Boolean getAreaFileName(AFDPageInstancePtr pI, StringBuilder fileNameBuf, int sizeBuf) { 
    return piGetAreaFileName(pI, fileNameBuf, sizeBuf);
  }

  public static Boolean getGfxFileName(AFDPageInstancePtr pI, StringBuilder fileNameBuf, int sizeBuf) { 
    return piGetGfxFileName(pI, fileNameBuf, sizeBuf);
  }
  
  /// <summary>
  /// The new name is sent as an ANSI string; false signals failure, with no exception raised.
  /// </summary>
  public static Boolean setAreaFileName(AFDPageInstancePtr pI, String fileName) { 
    return piSetAreaFileName(pI, fileName);
  }

  public static Boolean setGfxFileName(AFDPageInstancePtr pI, String fileName) { 
    return piSetGfxFileName(pI, fileName);
  }

};
}
#pragma warning restore 1591
