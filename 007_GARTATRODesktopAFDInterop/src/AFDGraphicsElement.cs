/*
 * Exposes a native graphics-element API to .NET as one static class. Each native entry point is
 * declared once as a P/Invoke extern and then wrapped by a public static method of nearly the same
 * name. A caller builds an element with one of the create methods and gets back a typed handle. It
 * passes that handle to the has-, get- and set- methods, which take the general AFDGfxElementPtr,
 * and finally hands it to destroy. Only the create wrappers turn a zero handle into a
 * Win32Exception. Every other wrapper passes the native return value straight through, so a false
 * or default result is the caller's only sign of failure.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// The class has no instance state, and every member is static, so all state lives inside the
    /// native library behind the handles. Each extern below is bound by its method name, because no
    /// EntryPoint is given. Renaming an extern therefore changes the export the runtime looks up,
    /// and the first call fails with EntryPointNotFoundException. The public wrappers can be
    /// renamed freely.
    /// </summary>
    public class AFDGraphicsElement
    {
        /// <summary>
        /// SetLastError = true makes the marshaler save the thread's last error right after the
        /// native call, which is what Marshal.GetLastWin32Error reads in the create wrappers.
        /// CharSet.Ansi converts each string to single-byte characters for the call. The text
        /// argument is a StringBuilder here rather than a string, so it travels as a writable ANSI
        /// buffer. The font and fontEncoding strings are copied in only.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxTextPtr gfxeCreateText(float x, float y, float angle, string font, string fontEncoding, StringBuilder text, float textSize, int areaId);
        /// <summary>
        /// The filename is converted to a null-terminated ANSI copy that exists only for the
        /// duration of the call. Characters outside the current ANSI code page do not survive that
        /// conversion, so a path containing them may not reach the native side intact.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxImagePtr gfxeCreateImage(float x, float y, float width, float height, int sourcePage, string filename, int areaId);
        /// <summary>
        /// The thickness is passed as a 32-bit float and fill as a plain int. No range or meaning
        /// is enforced on this side, so whatever the caller supplies reaches the native create call
        /// unchanged.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxBoxPtr gfxeCreateBox(float x, float y, float width, float height, float thickness, int fill, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPidgetBoxPtr gfxeCreatePidgetBox(float x, float y, float width, float height, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxRGBColorPtr gfxeCreateRGBColor(float red, float green, float blue);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxCMYKColorPtr gfxeCreateCMYKColor(float c, float m, float y, float k);
        /// <summary>
        /// The scale is supplied as a string rather than as a number. The same text form comes back
        /// through gfxeGetScale and is set again through gfxeSetScale.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxScalePtr gfxeCreateScale(string scale);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxDrawingAreaPtr gfxeCreateDrawingArea(float x, float y, float width, float height, int areaId);
        /// <summary>
        /// The pattern takes a destination position plus a source page, copy and area id, and
        /// marginAU is passed as an int. gfxeCreatePidget below takes the same parameters and adds
        /// a source file name between sourceAreaId and marginAU.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPatternPtr gfxeCreatePattern(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, int marginAU);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPidgetPtr gfxeCreatePidget(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, StringBuilder aFDfilename, int marginAU);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxClearPatternPtr gfxeCreateClearPattern(float x, float y, float width, float height, int areaId);
        /// <summary>
        /// The data array is a blittable ushort[], so the marshaler pins it and passes a pointer to
        /// its first element. The native side gets no array length except dataLen. For example,
        /// data = new ushort[4] with dataLen 4 exposes exactly those four values. The encoding goes
        /// in as an ANSI buffer because it is a StringBuilder.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxDotcodePtr gfxeCreateDotcode(float x, float y, float width, float height, int areaId, ushort messageType, int transpose, StringBuilder encoding, ushort[] data, int dataLen);
        /// <summary>
        /// This takes and returns the general element type, not one of the typed handles. The copy
        /// a caller gets back is a separate handle from the one passed in.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxElementPtr gfxeCreateCopy(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// The handle is passed by reference, so the native call receives the address of the
        /// caller's variable. It can therefore write a new value into that variable rather than
        /// only reading it.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void gfxeDestroy(ref AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetMemSize(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetType(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// A bool return with no MarshalAs attribute is read as a 4-byte Win32 BOOL. Any nonzero
        /// value becomes true. All the has- and most get- and set- externs in this class return
        /// bool this way.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasAreaId(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasXY(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasWidth(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasHeight(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasSourceImagePage(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasImageFilename(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasFont(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasFontEncoding(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasText(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasFontSize(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasAngle(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasRGB(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasCMYK(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasScale(AFDGfxElementPtr scaleElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasPageAndCopy(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// The misspelling in gfxeHasSoureAreaId is part of the export name this declaration binds
        /// to. Correcting it here would make the runtime look for a different entry point.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasSoureAreaId(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasMargin(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasSourceAFD(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasThickness(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasFill(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeHasDotcodeproperties(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetAreaId(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetX(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetY(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetWidth(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetHeight(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetAngle(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetImagePage(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// The StringBuilder is an in/out buffer that the marshaler sizes from the builder's
        /// capacity. After the call, the native ANSI text is copied back into it. The sizeBuf
        /// argument travels separately, so the builder's capacity and sizeBuf have to be kept in
        /// step by the caller.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetImageFilename(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetFont(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetFontEncoding(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetText(AFDGfxElementPtr gfxElem, StringBuilder textBuf, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetFontSize(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetRed(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetGreen(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetBlue(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetCyan(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetMagenta(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetYellow(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetK(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetScale(AFDGfxElementPtr gfxElem, StringBuilder scale, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetPage(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetCopy(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetSourceAreaId(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetMargin(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetSourceAFD(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern float gfxeGetThickness(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetFill(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// The message type is an unsigned 16-bit value, matching the ushort that gfxeCreateDotcode
        /// and gfxeSetMessageType take.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern ushort gfxeGetMessageType(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetTranspose(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetEncoding(AFDGfxElementPtr gfxElem, StringBuilder encoding, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetDataSize(AFDGfxElementPtr gfxElem);
        /// <summary>
        /// The output StringBuilder is the only argument besides the handle, so no buffer size
        /// travels with this call. Its capacity alone decides how large a buffer the marshaler
        /// allocates.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetData(AFDGfxElementPtr gfxElem, StringBuilder data);
        /// <summary>
        /// Every setter from here on reports its outcome as a Win32 BOOL. The wrappers below return
        /// that value unchanged, so a false result must be checked by the caller.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetAreaId(AFDGfxElementPtr gfxElem, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetX(AFDGfxElementPtr gfxElem, float x);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetY(AFDGfxElementPtr gfxElem, float y);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetAngle(AFDGfxElementPtr gfxElem, float angle);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetWidth(AFDGfxElementPtr gfxElem, float width);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetHeight(AFDGfxElementPtr gfxElem, float height);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetImagePage(AFDGfxElementPtr gfxElem, int sourcePage);
        /// <summary>
        /// The string setters take an ordinary string, which is marshaled as a read-only
        /// null-terminated ANSI copy. This differs from the StringBuilder the getters use to
        /// receive text back.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetImageFilename(AFDGfxElementPtr gfxElem, string filename);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetFont(AFDGfxElementPtr gfxElem, string font);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetFontEncoding(AFDGfxElementPtr gfxElem, string fontEncoding);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetText(AFDGfxElementPtr gfxElem, string text);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetFontSize(AFDGfxElementPtr gfxElem, float fontSize);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetRed(AFDGfxElementPtr gfxElem, float red);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetGreen(AFDGfxElementPtr gfxElem, float green);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetBlue(AFDGfxElementPtr gfxElem, float blue);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetCyan(AFDGfxElementPtr gfxElem, float c);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetMagenta(AFDGfxElementPtr gfxElem, float m);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetYellow(AFDGfxElementPtr gfxElem, float y);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetK(AFDGfxElementPtr gfxElem, float k);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetScale(AFDGfxElementPtr scaleElem, string scale);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetPage(AFDGfxElementPtr gfxElem, int page);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetCopy(AFDGfxElementPtr gfxElem, int copy);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetSourceAreaId(AFDGfxElementPtr gfxElem, int sourceAreaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetMargin(AFDGfxElementPtr gfxElem, int margin);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetSourceAFD(AFDGfxElementPtr gfxElem, string filename);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetThickness(AFDGfxElementPtr gfxElem, float thickness);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetFill(AFDGfxElementPtr gfxElem, int fill);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetMessageType(AFDGfxElementPtr gfxElem, ushort messageType);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetTranspose(AFDGfxElementPtr gfxElem, int orientation);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetEncoding(AFDGfxElementPtr gfxElem, string encoding);
        /// <summary>
        /// The array is pinned for the call, as in gfxeCreateDotcode, and dataLen is the only
        /// length the native side receives. Passing a dataLen larger than data.Length hands over a
        /// count the array does not hold.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetData(AFDGfxElementPtr gfxElem, ushort[] data, int dataLen);
        /// <summary>
        /// Calls the native constructor and converts a zero handle into an exception, so callers
        /// never receive a null text handle. For example, if the native call returns zero with last
        /// error 5, the caller gets a Win32Exception whose NativeErrorCode is 5 and whose message
        /// is the system text for that code. Otherwise the returned handle is passed through
        /// untouched.
        /// </summary>
        public static AFDGfxTextPtr createText(float x, float y, float angle, string font, string fontEncoding, StringBuilder text, float textSize, int areaId)
        {
            AFDGfxTextPtr ret = gfxeCreateText(x, y, angle, font, fontEncoding, text, textSize, areaId);
            // A zero handle is the only failure signal the native create calls give. A nonzero
            // handle is returned without any further check of its validity.
            if (ret == IntPtr.Zero)
            {
                // The error code is read immediately after the failed call and before any other
                // P/Invoke. This works only because the extern sets SetLastError = true; without
                // it the value read here would not be the one the native call left.
                int code = Marshal.GetLastWin32Error();
                // Win32Exception(int) takes its Message from the system's message text for the
                // given code and keeps the code in NativeErrorCode.
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Same zero-check-and-throw pattern as createText. The filename is passed as a string and
        /// sourcePage as an int, both unchanged.
        /// </summary>
        public static AFDGfxImagePtr createImage(float x, float y, float width, float height, int sourcePage, string filename, int areaId)
        {
            AFDGfxImagePtr ret = gfxeCreateImage(x, y, width, height, sourcePage, filename, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Forwards all seven arguments in the same order as the extern, then applies the
        /// zero-handle check. A failed box creation surfaces as Win32Exception rather than as a
        /// zero handle.
        /// </summary>
        public static AFDGfxBoxPtr createBox(float x, float y, float width, float height, float thickness, int fill, int areaId)
        {
            AFDGfxBoxPtr ret = gfxeCreateBox(x, y, width, height, thickness, fill, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Takes only position, size and area id, with no thickness or fill, unlike createBox.
        /// Failure is reported the same way.
        /// </summary>
        public static AFDGfxPidgetBoxPtr createPidgetBox(float x, float y, float width, float height, int areaId)
        {
            AFDGfxPidgetBoxPtr ret = gfxeCreatePidgetBox(x, y, width, height, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Creates a color element from three floats. No range is checked on this side, so values
        /// are whatever the caller passes. A zero handle throws with the saved last error.
        /// </summary>
        public static AFDGfxRGBColorPtr createRGBColor(float red, float green, float blue)
        {
            AFDGfxRGBColorPtr ret = gfxeCreateRGBColor(red, green, blue);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Takes four floats in c, m, y, k order, matching the extern's parameter order exactly.
        /// Swapping arguments here would not be caught by the compiler, because all four are
        /// floats.
        /// </summary>
        public static AFDGfxCMYKColorPtr createCMYKColor(float c, float m, float y, float k)
        {
            AFDGfxCMYKColorPtr ret = gfxeCreateCMYKColor(c, m, y, k);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// The scale text is marshaled as ANSI. A zero handle from the native side becomes a
        /// Win32Exception with the saved code.
        /// </summary>
        public static AFDGfxScalePtr createScale(string scale)
        {
            AFDGfxScalePtr ret = gfxeCreateScale(scale);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Takes the same position, size and area id as createPidgetBox and createClearPattern but
        /// returns a drawing-area handle. Failure again throws Win32Exception.
        /// </summary>
        public static AFDGfxDrawingAreaPtr createDrawingArea(float x, float y, float width, float height, int areaId)
        {
            AFDGfxDrawingAreaPtr ret = gfxeCreateDrawingArea(x, y, width, height, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// The destination and source coordinates are forwarded in the extern's order: destX,
        /// destY, areaId, sourcePage, sourceCopy, sourceAreaId, marginAU. Several are ints with no
        /// distinct types, so misordered arguments compile silently.
        /// </summary>
        public static AFDGfxPatternPtr createPattern(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, int marginAU)
        {
            AFDGfxPatternPtr ret = gfxeCreatePattern(destX, destY, areaId, sourcePage, sourceCopy, sourceAreaId, marginAU);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// The file name is a StringBuilder because the extern declares one. A caller holding a
        /// string wraps it first, e.g. new StringBuilder(path). A zero handle throws.
        /// </summary>
        public static AFDGfxPidgetPtr createPidget(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, StringBuilder aFDfilename, int marginAU)
        {
            AFDGfxPidgetPtr ret = gfxeCreatePidget(destX, destY, areaId, sourcePage, sourceCopy, sourceAreaId, aFDfilename, marginAU);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        public static AFDGfxClearPatternPtr createClearPattern(float x, float y, float width, float height, int areaId)
        {
            AFDGfxClearPatternPtr ret = gfxeCreateClearPattern(x, y, width, height, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// The data array and dataLen go to the native side together. The caller is responsible for
        /// dataLen matching the number of valid elements in data, since no check happens here. A
        /// zero handle throws Win32Exception.
        /// </summary>
        public static AFDGfxDotcodePtr createDotcode(float x, float y, float width, float height, int areaId, ushort messageType, int transpose, StringBuilder encoding, ushort[] data, int dataLen)
        {
            AFDGfxDotcodePtr ret = gfxeCreateDotcode(x, y, width, height, areaId, messageType, transpose, encoding, data, dataLen);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Returns the general element type for any input element. A copy that fails to be created
        /// throws instead of returning zero, so the original handle is unaffected by the failure.
        /// </summary>
        public static AFDGfxElementPtr createCopy(AFDGfxElementPtr gfxElem)
        {
            AFDGfxElementPtr ret = gfxeCreateCopy(gfxElem);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
        /// <summary>
        /// Passes the caller's own variable by reference, so whatever the native call writes to it
        /// is visible to the caller after return. Nothing here checks for a zero handle or reports
        /// an error.
        /// </summary>
        public static void destroy(ref AFDGfxElementPtr gfxElem)
        {
            gfxeDestroy(ref gfxElem);
        }
        /// <summary>
        /// From here to the end, each wrapper forwards its arguments to the same-named extern and
        /// returns the result directly. None reads the last error or throws, so these calls never
        /// raise Win32Exception from this class.
        /// </summary>
        public static int getMemSize(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetMemSize(gfxElem);
        }
        /// <summary>
        /// Returns the native type code as a plain int. Its values are defined by the native side,
        /// and this class maps none of them.
        /// </summary>
        public static int getType(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetType(gfxElem);
        }
        /// <summary>
        /// The has- queries each return the native BOOL as a C# bool for a single property of the
        /// element. They take the general element handle, whatever kind created it.
        /// </summary>
        public static bool hasAreaId(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasAreaId(gfxElem);
        }
        public static bool hasXY(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasXY(gfxElem);
        }
        public static bool hasWidth(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasWidth(gfxElem);
        }
        public static bool hasHeight(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasHeight(gfxElem);
        }
        public static bool hasSourceImagePage(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasSourceImagePage(gfxElem);
        }
        public static bool hasImageFilename(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasImageFilename(gfxElem);
        }
        public static bool hasFont(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasFont(gfxElem);
        }
        public static bool hasFontEncoding(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasFontEncoding(gfxElem);
        }
        public static bool hasText(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasText(gfxElem);
        }
        public static bool hasFontSize(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasFontSize(gfxElem);
        }
        public static bool hasAngle(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasAngle(gfxElem);
        }
        public static bool hasRGB(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasRGB(gfxElem);
        }
        public static bool hasCMYK(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasCMYK(gfxElem);
        }
        public static bool hasScale(AFDGfxElementPtr scaleElem)
        {
            return gfxeHasScale(scaleElem);
        }
        public static bool hasPageAndCopy(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasPageAndCopy(gfxElem);
        }
        /// <summary>
        /// The wrapper keeps the same misspelled name as the extern it calls. Callers therefore
        /// reach it as hasSoureAreaId.
        /// </summary>
        public static bool hasSoureAreaId(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasSoureAreaId(gfxElem);
        }
        public static bool hasMargin(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasMargin(gfxElem);
        }
        public static bool hasSourceAFD(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasSourceAFD(gfxElem);
        }
        public static bool hasThickness(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasThickness(gfxElem);
        }
        public static bool hasFill(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasFill(gfxElem);
        }
        public static bool hasDotcodeproperties(AFDGfxElementPtr gfxElem)
        {
            return gfxeHasDotcodeproperties(gfxElem);
        }
        /// <summary>
        /// Returns the area id as an int straight from the native side. No separate success flag is
        /// returned, unlike the string getters.
        /// </summary>
        public static int getAreaId(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetAreaId(gfxElem);
        }
        public static float getX(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetX(gfxElem);
        }
        public static float getY(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetY(gfxElem);
        }
        public static float getWidth(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetWidth(gfxElem);
        }
        public static float getHeight(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetHeight(gfxElem);
        }
        public static float getAngle(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetAngle(gfxElem);
        }
        public static int getImagePage(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetImagePage(gfxElem);
        }
        /// <summary>
        /// The caller supplies the buffer. For example, new StringBuilder(260) with sizeBuf 260
        /// gives the marshaler a 260-character native buffer and tells the native side the same
        /// size. The bool result is the only indication of whether the name was written.
        /// </summary>
        public static bool getImageFilename(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf)
        {
            return gfxeGetImageFilename(gfxElem, filenameBuf, sizeBuf);
        }
        public static bool getFont(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf)
        {
            return gfxeGetFont(gfxElem, fontBuf, sizeBuf);
        }
        public static bool getFontEncoding(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf)
        {
            return gfxeGetFontEncoding(gfxElem, fontBuf, sizeBuf);
        }
        /// <summary>
        /// Same buffer contract as getImageFilename. textBuf receives the text, and sizeBuf should
        /// match its capacity.
        /// </summary>
        public static bool getText(AFDGfxElementPtr gfxElem, StringBuilder textBuf, int sizeBuf)
        {
            return gfxeGetText(gfxElem, textBuf, sizeBuf);
        }
        public static float getFontSize(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetFontSize(gfxElem);
        }
        public static float getRed(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetRed(gfxElem);
        }
        public static float getGreen(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetGreen(gfxElem);
        }
        public static float getBlue(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetBlue(gfxElem);
        }
        public static float getCyan(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetCyan(gfxElem);
        }
        public static float getMagenta(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetMagenta(gfxElem);
        }
        public static float getYellow(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetYellow(gfxElem);
        }
        public static float getK(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetK(gfxElem);
        }
        /// <summary>
        /// Returns the scale in the same text form that createScale and setScale accept. The caller
        /// supplies the buffer, as with the other string getters.
        /// </summary>
        public static bool getScale(AFDGfxElementPtr gfxElem, StringBuilder scale, int sizeBuf)
        {
            return gfxeGetScale(gfxElem, scale, sizeBuf);
        }
        public static int getPage(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetPage(gfxElem);
        }
        public static int getCopy(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetCopy(gfxElem);
        }
        public static int getSourceAreaId(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetSourceAreaId(gfxElem);
        }
        public static int getMargin(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetMargin(gfxElem);
        }
        public static bool getSourceAFD(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf)
        {
            return gfxeGetSourceAFD(gfxElem, filenameBuf, sizeBuf);
        }
        public static float getThickness(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetThickness(gfxElem);
        }
        public static int getFill(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetFill(gfxElem);
        }
        /// <summary>
        /// Returns the 16-bit message type as ushort. The value is not widened or checked on this
        /// side.
        /// </summary>
        public static ushort getMessageType(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetMessageType(gfxElem);
        }
        public static int getTranspose(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetTranspose(gfxElem);
        }
        public static bool getEncoding(AFDGfxElementPtr gfxElem, StringBuilder encoding, int sizeBuf)
        {
            return gfxeGetEncoding(gfxElem, encoding, sizeBuf);
        }
        /// <summary>
        /// Returns the count straight from the native side as an int. It is the only size-related
        /// value this class offers before getData.
        /// </summary>
        public static int getDataSize(AFDGfxElementPtr gfxElem)
        {
            return gfxeGetDataSize(gfxElem);
        }
        /// <summary>
        /// Passes only the handle and a StringBuilder, with no size. The marshaler allocates its
        /// native buffer from the builder's current capacity, and the text copied back reflects
        /// what the native side wrote into that buffer.
        /// </summary>
        public static bool getData(AFDGfxElementPtr gfxElem, StringBuilder data)
        {
            return gfxeGetData(gfxElem, data);
        }
        /// <summary>
        /// Returns the native BOOL as bool. A false result is the only indication the area id was
        /// not applied, because nothing here throws.
        /// </summary>
        public static bool setAreaId(AFDGfxElementPtr gfxElem, int areaId)
        {
            return gfxeSetAreaId(gfxElem, areaId);
        }
        public static bool setX(AFDGfxElementPtr gfxElem, float x)
        {
            return gfxeSetX(gfxElem, x);
        }
        public static bool setY(AFDGfxElementPtr gfxElem, float y)
        {
            return gfxeSetY(gfxElem, y);
        }
        public static bool setAngle(AFDGfxElementPtr gfxElem, float angle)
        {
            return gfxeSetAngle(gfxElem, angle);
        }
        public static bool setWidth(AFDGfxElementPtr gfxElem, float width)
        {
            return gfxeSetWidth(gfxElem, width);
        }
        public static bool setHeight(AFDGfxElementPtr gfxElem, float height)
        {
            return gfxeSetHeight(gfxElem, height);
        }
        public static bool setImagePage(AFDGfxElementPtr gfxElem, int sourcePage)
        {
            return gfxeSetImagePage(gfxElem, sourcePage);
        }
        /// <summary>
        /// The filename is sent as a read-only ANSI string. Characters outside the ANSI code page
        /// are converted on the way in, as with createImage.
        /// </summary>
        public static bool setImageFilename(AFDGfxElementPtr gfxElem, string filename)
        {
            return gfxeSetImageFilename(gfxElem, filename);
        }
        public static bool setFont(AFDGfxElementPtr gfxElem, string font)
        {
            return gfxeSetFont(gfxElem, font);
        }
        public static bool setFontEncoding(AFDGfxElementPtr gfxElem, string fontEncoding)
        {
            return gfxeSetFontEncoding(gfxElem, fontEncoding);
        }
        /// <summary>
        /// Takes the new text as a string, whereas createText takes a StringBuilder. Callers
        /// holding one form must convert to the other.
        /// </summary>
        public static bool setText(AFDGfxElementPtr gfxElem, string text)
        {
            return gfxeSetText(gfxElem, text);
        }
        public static bool setFontSize(AFDGfxElementPtr gfxElem, float fontSize)
        {
            return gfxeSetFontSize(gfxElem, fontSize);
        }
        public static bool setRed(AFDGfxElementPtr gfxElem, float red)
        {
            return gfxeSetRed(gfxElem, red);
        }
        public static bool setGreen(AFDGfxElementPtr gfxElem, float green)
        {
            return gfxeSetGreen(gfxElem, green);
        }
        public static bool setBlue(AFDGfxElementPtr gfxElem, float blue)
        {
            return gfxeSetBlue(gfxElem, blue);
        }
        public static bool setCyan(AFDGfxElementPtr gfxElem, float c)
        {
            return gfxeSetCyan(gfxElem, c);
        }
        public static bool setMagenta(AFDGfxElementPtr gfxElem, float m)
        {
            return gfxeSetMagenta(gfxElem, m);
        }
        public static bool setYellow(AFDGfxElementPtr gfxElem, float y)
        {
            return gfxeSetYellow(gfxElem, y);
        }
        public static bool setK(AFDGfxElementPtr gfxElem, float k)
        {
            return gfxeSetK(gfxElem, k);
        }
        /// <summary>
        /// Sets the scale from its text form, matching what createScale accepts and getScale
        /// returns.
        /// </summary>
        public static bool setScale(AFDGfxElementPtr scaleElem, string scale)
        {
            return gfxeSetScale(scaleElem, scale);
        }
        public static bool setPage(AFDGfxElementPtr gfxElem, int page)
        {
            return gfxeSetPage(gfxElem, page);
        }
        public static bool setCopy(AFDGfxElementPtr gfxElem, int copy)
        {
            return gfxeSetCopy(gfxElem, copy);
        }
        public static bool setSourceAreaId(AFDGfxElementPtr gfxElem, int sourceAreaId)
        {
            return gfxeSetSourceAreaId(gfxElem, sourceAreaId);
        }
        public static bool setMargin(AFDGfxElementPtr gfxElem, int margin)
        {
            return gfxeSetMargin(gfxElem, margin);
        }
        public static bool setSourceAFD(AFDGfxElementPtr gfxElem, string filename)
        {
            return gfxeSetSourceAFD(gfxElem, filename);
        }
        public static bool setThickness(AFDGfxElementPtr gfxElem, float thickness)
        {
            return gfxeSetThickness(gfxElem, thickness);
        }
        public static bool setFill(AFDGfxElementPtr gfxElem, int fill)
        {
            return gfxeSetFill(gfxElem, fill);
        }
        public static bool setMessageType(AFDGfxElementPtr gfxElem, ushort messageType)
        {
            return gfxeSetMessageType(gfxElem, messageType);
        }
        /// <summary>
        /// Takes the value named orientation and forwards it to the native transpose setter.
        /// getTranspose returns the same int.
        /// </summary>
        public static bool setTranspose(AFDGfxElementPtr gfxElem, int orientation)
        {
            return gfxeSetTranspose(gfxElem, orientation);
        }
        public static bool setEncoding(AFDGfxElementPtr gfxElem, string encoding)
        {
            return gfxeSetEncoding(gfxElem, encoding);
        }
        /// <summary>
        /// Passes the array pinned with dataLen as its only length. This mirrors createDotcode, so
        /// the same rule applies: dataLen must describe the valid part of data. The native BOOL
        /// result comes back unchanged.
        /// </summary>
        public static bool setData(AFDGfxElementPtr gfxElem, ushort[] data, int dataLen)
        {
            return gfxeSetData(gfxElem, data, dataLen);
        }
    }
}
