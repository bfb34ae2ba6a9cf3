using System;
using System.Text;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    public class AFDGraphicsElement
    {
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxTextPtr gfxeCreateText(float x, float y, float angle, string font, string fontEncoding, StringBuilder text, float textSize, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxImagePtr gfxeCreateImage(float x, float y, float width, float height, int sourcePage, string filename, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxBoxPtr gfxeCreateBox(float x, float y, float width, float height, float thickness, int fill, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPidgetBoxPtr gfxeCreatePidgetBox(float x, float y, float width, float height, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxRGBColorPtr gfxeCreateRGBColor(float red, float green, float blue);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxCMYKColorPtr gfxeCreateCMYKColor(float c, float m, float y, float k);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxScalePtr gfxeCreateScale(string scale);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxDrawingAreaPtr gfxeCreateDrawingArea(float x, float y, float width, float height, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPatternPtr gfxeCreatePattern(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, int marginAU);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxPidgetPtr gfxeCreatePidget(float destX, float destY, int areaId, int sourcePage, int sourceCopy, int sourceAreaId, StringBuilder aFDfilename, int marginAU);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxClearPatternPtr gfxeCreateClearPattern(float x, float y, float width, float height, int areaId);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxDotcodePtr gfxeCreateDotcode(float x, float y, float width, float height, int areaId, ushort messageType, int transpose, StringBuilder encoding, ushort[] data, int dataLen);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDGfxElementPtr gfxeCreateCopy(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void gfxeDestroy(ref AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetMemSize(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetType(AFDGfxElementPtr gfxElem);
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
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern ushort gfxeGetMessageType(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetTranspose(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetEncoding(AFDGfxElementPtr gfxElem, StringBuilder encoding, int sizeBuf);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int gfxeGetDataSize(AFDGfxElementPtr gfxElem);
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeGetData(AFDGfxElementPtr gfxElem, StringBuilder data);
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
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool gfxeSetData(AFDGfxElementPtr gfxElem, ushort[] data, int dataLen);
        public static AFDGfxTextPtr createText(float x, float y, float angle, string font, string fontEncoding, StringBuilder text, float textSize, int areaId)
        {
            AFDGfxTextPtr ret = gfxeCreateText(x, y, angle, font, fontEncoding, text, textSize, areaId);
            if (ret == IntPtr.Zero)
            {
                int code = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(code);
            }
            return ret;
        }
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
        public static void destroy(ref AFDGfxElementPtr gfxElem)
        {
            gfxeDestroy(ref gfxElem);
        }
        public static int getMemSize(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetMemSize(gfxElem);
            return ret;
        }
        public static int getType(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetType(gfxElem);
            return ret;
        }
        public static bool hasAreaId(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasAreaId(gfxElem);
            return ret;
        }
        public static bool hasXY(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasXY(gfxElem);
            return ret;
        }
        public static bool hasWidth(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasWidth(gfxElem);
            return ret;
        }
        public static bool hasHeight(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasHeight(gfxElem);
            return ret;
        }
        public static bool hasSourceImagePage(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasSourceImagePage(gfxElem);
            return ret;
        }
        public static bool hasImageFilename(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasImageFilename(gfxElem);
            return ret;
        }
        public static bool hasFont(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasFont(gfxElem);
            return ret;
        }
        public static bool hasFontEncoding(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasFontEncoding(gfxElem);
            return ret;
        }
        public static bool hasText(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasText(gfxElem);
            return ret;
        }
        public static bool hasFontSize(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasFontSize(gfxElem);
            return ret;
        }
        public static bool hasAngle(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasAngle(gfxElem);
            return ret;
        }
        public static bool hasRGB(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasRGB(gfxElem);
            return ret;
        }
        public static bool hasCMYK(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasCMYK(gfxElem);
            return ret;
        }
        public static bool hasScale(AFDGfxElementPtr scaleElem)
        {
            bool ret = gfxeHasScale(scaleElem);
            return ret;
        }
        public static bool hasPageAndCopy(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasPageAndCopy(gfxElem);
            return ret;
        }
        public static bool hasSoureAreaId(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasSoureAreaId(gfxElem);
            return ret;
        }
        public static bool hasMargin(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasMargin(gfxElem);
            return ret;
        }
        public static bool hasSourceAFD(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasSourceAFD(gfxElem);
            return ret;
        }
        public static bool hasThickness(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasThickness(gfxElem);
            return ret;
        }
        public static bool hasFill(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasFill(gfxElem);
            return ret;
        }
        public static bool hasDotcodeproperties(AFDGfxElementPtr gfxElem)
        {
            bool ret = gfxeHasDotcodeproperties(gfxElem);
            return ret;
        }
        public static int getAreaId(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetAreaId(gfxElem);
            return ret;
        }
        public static float getX(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetX(gfxElem);
            return ret;
        }
        public static float getY(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetY(gfxElem);
            return ret;
        }
        public static float getWidth(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetWidth(gfxElem);
            return ret;
        }
        public static float getHeight(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetHeight(gfxElem);
            return ret;
        }
        public static float getAngle(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetAngle(gfxElem);
            return ret;
        }
        public static int getImagePage(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetImagePage(gfxElem);
            return ret;
        }
        public static bool getImageFilename(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf)
        {
            bool ret = gfxeGetImageFilename(gfxElem, filenameBuf, sizeBuf);
            return ret;
        }
        public static bool getFont(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf)
        {
            bool ret = gfxeGetFont(gfxElem, fontBuf, sizeBuf);
            return ret;
        }
        public static bool getFontEncoding(AFDGfxElementPtr gfxElem, StringBuilder fontBuf, int sizeBuf)
        {
            bool ret = gfxeGetFontEncoding(gfxElem, fontBuf, sizeBuf);
            return ret;
        }
        public static bool getText(AFDGfxElementPtr gfxElem, StringBuilder textBuf, int sizeBuf)
        {
            bool ret = gfxeGetText(gfxElem, textBuf, sizeBuf);
            return ret;
        }
        public static float getFontSize(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetFontSize(gfxElem);
            return ret;
        }
        public static float getRed(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetRed(gfxElem);
            return ret;
        }
        public static float getGreen(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetGreen(gfxElem);
            return ret;
        }
        public static float getBlue(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetBlue(gfxElem);
            return ret;
        }
        public static float getCyan(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetCyan(gfxElem);
            return ret;
        }
        public static float getMagenta(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetMagenta(gfxElem);
            return ret;
        }
        public static float getYellow(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetYellow(gfxElem);
            return ret;
        }
        public static float getK(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetK(gfxElem);
            return ret;
        }
        public static bool getScale(AFDGfxElementPtr gfxElem, StringBuilder scale, int sizeBuf)
        {
            bool ret = gfxeGetScale(gfxElem, scale, sizeBuf);
            return ret;
        }
        public static int getPage(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetPage(gfxElem);
            return ret;
        }
        public static int getCopy(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetCopy(gfxElem);
            return ret;
        }
        public static int getSourceAreaId(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetSourceAreaId(gfxElem);
            return ret;
        }
        public static int getMargin(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetMargin(gfxElem);
            return ret;
        }
        public static bool getSourceAFD(AFDGfxElementPtr gfxElem, StringBuilder filenameBuf, int sizeBuf)
        {
            bool ret = gfxeGetSourceAFD(gfxElem, filenameBuf, sizeBuf);
            return ret;
        }
        public static float getThickness(AFDGfxElementPtr gfxElem)
        {
            float ret = gfxeGetThickness(gfxElem);
            return ret;
        }
        public static int getFill(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetFill(gfxElem);
            return ret;
        }
        public static ushort getMessageType(AFDGfxElementPtr gfxElem)
        {
            ushort ret = gfxeGetMessageType(gfxElem);
            return ret;
        }
        public static int getTranspose(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetTranspose(gfxElem);
            return ret;
        }
        public static bool getEncoding(AFDGfxElementPtr gfxElem, StringBuilder encoding, int sizeBuf)
        {
            bool ret = gfxeGetEncoding(gfxElem, encoding, sizeBuf);
            return ret;
        }
        public static int getDataSize(AFDGfxElementPtr gfxElem)
        {
            int ret = gfxeGetDataSize(gfxElem);
            return ret;
        }
        public static bool getData(AFDGfxElementPtr gfxElem, StringBuilder data)
        {
            bool ret = gfxeGetData(gfxElem, data);
            return ret;
        }
        public static bool setAreaId(AFDGfxElementPtr gfxElem, int areaId)
        {
            bool ret = gfxeSetAreaId(gfxElem, areaId);
            return ret;
        }
        public static bool setX(AFDGfxElementPtr gfxElem, float x)
        {
            bool ret = gfxeSetX(gfxElem, x);
            return ret;
        }
        public static bool setY(AFDGfxElementPtr gfxElem, float y)
        {
            bool ret = gfxeSetY(gfxElem, y);
            return ret;
        }
        public static bool setAngle(AFDGfxElementPtr gfxElem, float angle)
        {
            bool ret = gfxeSetAngle(gfxElem, angle);
            return ret;
        }
        public static bool setWidth(AFDGfxElementPtr gfxElem, float width)
        {
            bool ret = gfxeSetWidth(gfxElem, width);
            return ret;
        }
        public static bool setHeight(AFDGfxElementPtr gfxElem, float height)
        {
            bool ret = gfxeSetHeight(gfxElem, height);
            return ret;
        }
        public static bool setImagePage(AFDGfxElementPtr gfxElem, int sourcePage)
        {
            bool ret = gfxeSetImagePage(gfxElem, sourcePage);
            return ret;
        }
        public static bool setImageFilename(AFDGfxElementPtr gfxElem, string filename)
        {
            bool ret = gfxeSetImageFilename(gfxElem, filename);
            return ret;
        }
        public static bool setFont(AFDGfxElementPtr gfxElem, string font)
        {
            bool ret = gfxeSetFont(gfxElem, font);
            return ret;
        }
        public static bool setFontEncoding(AFDGfxElementPtr gfxElem, string fontEncoding)
        {
            bool ret = gfxeSetFontEncoding(gfxElem, fontEncoding);
            return ret;
        }
        public static bool setText(AFDGfxElementPtr gfxElem, string text)
        {
            bool ret = gfxeSetText(gfxElem, text);
            return ret;
        }
        public static bool setFontSize(AFDGfxElementPtr gfxElem, float fontSize)
        {
            bool ret = gfxeSetFontSize(gfxElem, fontSize);
            return ret;
        }
        public static bool setRed(AFDGfxElementPtr gfxElem, float red)
        {
            bool ret = gfxeSetRed(gfxElem, red);
            return ret;
        }
        public static bool setGreen(AFDGfxElementPtr gfxElem, float green)
        {
            bool ret = gfxeSetGreen(gfxElem, green);
            return ret;
        }
        public static bool setBlue(AFDGfxElementPtr gfxElem, float blue)
        {
            bool ret = gfxeSetBlue(gfxElem, blue);
            return ret;
        }
        public static bool setCyan(AFDGfxElementPtr gfxElem, float c)
        {
            bool ret = gfxeSetCyan(gfxElem, c);
            return ret;
        }
        public static bool setMagenta(AFDGfxElementPtr gfxElem, float m)
        {
            bool ret = gfxeSetMagenta(gfxElem, m);
            return ret;
        }
        public static bool setYellow(AFDGfxElementPtr gfxElem, float y)
        {
            bool ret = gfxeSetYellow(gfxElem, y);
            return ret;
        }
        public static bool setK(AFDGfxElementPtr gfxElem, float k)
        {
            bool ret = gfxeSetK(gfxElem, k);
            return ret;
        }
        public static bool setScale(AFDGfxElementPtr scaleElem, string scale)
        {
            bool ret = gfxeSetScale(scaleElem, scale);
            return ret;
        }
        public static bool setPage(AFDGfxElementPtr gfxElem, int page)
        {
            bool ret = gfxeSetPage(gfxElem, page);
            return ret;
        }
        public static bool setCopy(AFDGfxElementPtr gfxElem, int copy)
        {
            bool ret = gfxeSetCopy(gfxElem, copy);
            return ret;
        }
        public static bool setSourceAreaId(AFDGfxElementPtr gfxElem, int sourceAreaId)
        {
            bool ret = gfxeSetSourceAreaId(gfxElem, sourceAreaId);
            return ret;
        }
        public static bool setMargin(AFDGfxElementPtr gfxElem, int margin)
        {
            bool ret = gfxeSetMargin(gfxElem, margin);
            return ret;
        }
        public static bool setSourceAFD(AFDGfxElementPtr gfxElem, string filename)
        {
            bool ret = gfxeSetSourceAFD(gfxElem, filename);
            return ret;
        }
        public static bool setThickness(AFDGfxElementPtr gfxElem, float thickness)
        {
            bool ret = gfxeSetThickness(gfxElem, thickness);
            return ret;
        }
        public static bool setFill(AFDGfxElementPtr gfxElem, int fill)
        {
            bool ret = gfxeSetFill(gfxElem, fill);
            return ret;
        }
        public static bool setMessageType(AFDGfxElementPtr gfxElem, ushort messageType)
        {
            bool ret = gfxeSetMessageType(gfxElem, messageType);
            return ret;
        }
        public static bool setTranspose(AFDGfxElementPtr gfxElem, int orientation)
        {
            bool ret = gfxeSetTranspose(gfxElem, orientation);
            return ret;
        }
        public static bool setEncoding(AFDGfxElementPtr gfxElem, string encoding)
        {
            bool ret = gfxeSetEncoding(gfxElem, encoding);
            return ret;
        }
        public static bool setData(AFDGfxElementPtr gfxElem, ushort[] data, int dataLen)
        {
            bool ret = gfxeSetData(gfxElem, data, dataLen);
            return ret;
        }
    }
}
