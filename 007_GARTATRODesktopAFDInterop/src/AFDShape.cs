/*
 * Wraps a native shape library in static methods that create, copy, clip, transform, measure, load
 * and save shapes held as opaque handles. Each public method forwards to the matching P/Invoke
 * entry point in the same DLL. Every create wrapper except createBoundingBox, plus load, checks
 * the returned handle and turns a zero handle into a Win32Exception built from the last native
 * error code. The remaining wrappers hand back the native bool, int or handle unchanged, so their
 * callers must read failure from that value themselves. The class has no fields, so nothing is
 * shared between calls except the handles the caller passes in.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using System.Linq;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Holds no fields and every member is static, so an instance carries nothing and all work
    /// happens on handles the caller supplies.
    /// </summary>
    public sealed class AFDShape
    {
        #region Unmanaged functions

        /// <summary>
        /// Every import binds by name to an export of one DLL with SetLastError = true, so the
        /// marshaller saves the native thread error right after each call for
        /// Marshal.GetLastWin32Error to read later; CharSet.Ansi matters for the StringBuilder in
        /// shpGets, which is marshalled as a single-byte character buffer.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPointPtr shpCreatePoint(int x, int y);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPointPtr shpCreatePointXYFD(int x, int y, ushort f, ushort d);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDLineSegmentPtr shpCreateLineSegment(int x1, int y1, int x2, int y2);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDRectanglePtr shpCreateRectangle(int left, int top, int right, int bottom);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDEllipsePtr shpCreateEllipse(int left, int top, int right, int bottom);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPolygonPtr shpCreatePolygon(int numvertices);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPolylinePtr shpCreatePolyline(int numvertices);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokePtr shpCreateStroke(int numvertices, ushort vertexType);

        /// <summary>
        /// The collection handle is passed by reference, so the native call can write a new value
        /// into the caller's variable.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDCompositePtr shpCreateComposite(ref AFDAreaCollectionPtr aC);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr shpCreateCopy(AFDShapePtr shape);

        /// <summary>
        /// Passed by reference, so the native side can overwrite the caller's handle variable;
        /// other copies of the same handle value held elsewhere are not touched.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpDestroy(ref AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpGetMemSize(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr shpCreateClipInside(AFDShapePtr shape, AFDShapePtr targetShape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr shpCreateClipOutside(AFDShapePtr shape, AFDShapePtr targetShape);

        /// <summary>
        /// A bool return is marshalled by default as a 4-byte Win32 BOOL, where any nonzero value
        /// becomes true; the same applies to the other bool imports here.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpTranslate(AFDShapePtr shape, int ildx, int ildy);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpScale(AFDShapePtr shape, short origoX, short origoY, int ilsx, int ilsy);

        /// <summary>
        /// The int array is passed as a pointer to one contiguous block with no length argument, so
        /// the native side alone decides how many elements it reads.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpTransform(AFDShapePtr shape, short origoX, short origoY, int[] trans);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpFixSquare(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpRemoveVertex(ref AFDShapePtr shape, int index);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpAddVertex(ref AFDShapePtr shape, int index, short x, short y);

        /// <summary>
        /// The marshaller keeps the delegates alive only for the duration of this call, and iD is
        /// passed by reference so the native call can write it back.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr shpLoad(ref int iD, AFDCommon.AnotoReadFunc readFunc, IntPtr userData);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpSave(AFDShapePtr shape, int iD, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData);

        /// <summary>
        /// Returned as IntPtr and only compared with zero; a string return type would make the
        /// marshaller copy and free that pointer.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr shpGets(AFDShapePtr shape, StringBuilder buffer);
        
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpIntersect(AFDShapePtr shape1, AFDShapePtr shape2);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDRectanglePtr shpCreateBoundingBox(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpIncreaseBB(AFDRectanglePtr boundingBox, int x, int y);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpIncreaseBBwithBB(AFDRectanglePtr boundingBox, AFDRectanglePtr bB);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpGetType(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpGetNbrVertices(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr shpGetReferenceToAC(AFDCompositePtr comp);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int shpGetSize(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPointPtr shpCreateCenterOfMass(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpHasF(AFDShapePtr shape);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool shpHasD(AFDShapePtr shape);

        /// <summary>
        /// shpGetXY and shpGetXYFD write x and y as ushort, while shpGetXYF writes them as short,
        /// so the same coordinate can read back differently depending on the getter.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpGetXY(AFDShapePtr shape, int index, ref ushort x, ref ushort y);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpGetXYF(AFDShapePtr shape, int index, ref short x, ref short y, ref short f);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpGetXYFD(AFDShapePtr shape, int index, ref ushort x, ref ushort y, ref short f, ref ushort d);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpSetXY(AFDShapePtr shape, int index, short x, short y);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpSetXYF(AFDShapePtr shape, int index, short x, short y, short f);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void shpSetXYFD(AFDShapePtr shape, int index, short x, short y, short f, ushort d);

        #endregion

        #region Public member functions
        // Constructor/Destructor

        public static AFDPointPtr createPoint(int x, int y)
        {
            AFDPointPtr result = shpCreatePoint(x, y);
            // A zero handle is the only failure signal the native create call gives.
            if (result == IntPtr.Zero)
            {
                // Read immediately after the call so that no other P/Invoke with SetLastError can
                // replace the saved code first; Win32Exception then takes its message from the
                // system text for that code.
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDPointPtr createPointXYFD(int x, int y, ushort f, ushort d)
        {
            AFDPointPtr result = shpCreatePointXYFD(x, y, f, d);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDLineSegmentPtr createLineSegment(int x1, int y1, int x2, int y2)
        {
            AFDLineSegmentPtr result = shpCreateLineSegment(x1, y1, x2, y2);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDRectanglePtr createRectangle(int left, int top, int right, int bottom)
        {
            AFDRectanglePtr result = shpCreateRectangle(left, top, right, bottom);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDEllipsePtr createEllipse(int left, int top, int right, int bottom)
        {
            AFDEllipsePtr result = shpCreateEllipse(left, top, right, bottom);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDPolygonPtr createPolygon(int numvertices)
        {
            // numvertices reaches the native call unchecked, so zero or negative counts are left
            // to the native side to accept or reject.
            AFDPolygonPtr result = shpCreatePolygon(numvertices);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDPolylinePtr createPolyline(int numvertices)
        {
            AFDPolylinePtr result = shpCreatePolyline(numvertices);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDStrokePtr createStroke(int numvertices, ushort vertexType)
        {
            // vertexType is passed through as is and is not validated on the managed side.
            AFDStrokePtr result = shpCreateStroke(numvertices, vertexType);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDCompositePtr createComposite(ref AFDAreaCollectionPtr aC)
        {
            // The ref write-back happens when the call returns, before the zero check, so aC
            // already holds the native value even when this method throws.
            AFDCompositePtr result = shpCreateComposite(ref aC);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDShapePtr createCopy(AFDShapePtr shape)
        {
            // Returns a second handle; the handle passed in stays with the caller.
            AFDShapePtr result = shpCreateCopy(shape);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static void destroy(ref AFDShapePtr shape)
        {
            // Only the variable passed by ref can see what the native destroy writes back.
            shpDestroy(ref shape);
        }

        public static int getMemSize(AFDShapePtr shape)
        {
            // The size comes back as a raw int with no error check.
            return shpGetMemSize(shape);
        }

        public static AFDShapePtr createClipInside(AFDShapePtr shape, AFDShapePtr targetShape)
        {
            // The argument order matters: shape comes first and targetShape second, exactly as the
            // native call expects.
            AFDShapePtr result = shpCreateClipInside(shape, targetShape);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static AFDShapePtr createClipOutside(AFDShapePtr shape, AFDShapePtr targetShape)
        {
            AFDShapePtr result = shpCreateClipOutside(shape, targetShape);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static bool translate(AFDShapePtr shape, int ildx, int ildy)
        {
            // false is returned as is rather than turned into an exception, so callers must test
            // the result.
            return shpTranslate(shape, ildx, ildy);
        }

        public static bool scale(AFDShapePtr shape, short origoX, short origoY, int ilsx, int ilsy)
        {
            return shpScale(shape, origoX, origoY, ilsx, ilsy);
        }

        public static bool transform(AFDShapePtr shape, short origoX, short origoY, int[][] trans)
        {
            // For example, {{1,2,3},{4,5,6},{7,8,9}} becomes {1,2,3,4,5,6,7,8,9}. Rows of unequal
            // length are concatenated without any check, and a null trans or null row fails inside
            // the flattening before the native call runs.
            bool result = shpTransform(shape, origoX, origoY, trans.SelectMany(row => row).ToArray()); // the matrix row by row
            return result;
        }

        public static void fixSquare(AFDShapePtr shape)
        {
            // There is no return value, so nothing here reports whether the native call succeeded.
            shpFixSquare(shape);
        }

        public static bool removeVertex(ref AFDShapePtr shape, int index)
        {
            // The handle is passed by reference so the native call can replace it, so use this
            // variable after the call rather than an earlier copy of the handle.
            return shpRemoveVertex(ref shape, index);
        }

        public static bool addVertex(ref AFDShapePtr shape, int index, short x, short y)
        {
            // Same by-reference contract as removeVertex; x and y are shorts, limited to
            // -32768..32767.
            return shpAddVertex(ref shape, index, x, y);
        }

        public static AFDShapePtr load(ref int iD, AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {
            // iD may be updated by the native loader, so read it after the call; a zero shape
            // throws, but only after iD has been written back.
            AFDShapePtr result = shpLoad(ref iD, readFunc, userData);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static int save(AFDShapePtr shape, int iD, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {
            // The int result is returned without interpretation or error check.
            return shpSave(shape, iD, writeFunc, userData);
        }

        public static string gets(AFDShapePtr shape, StringBuilder buffer)
        {
            // the native call fills buffer and returns it (NULL on failure)
            IntPtr result = shpGets(shape, buffer);
            // The text is taken from buffer, which the caller must size beforehand through its
            // Capacity; the returned pointer is only tested for zero.
            return result == IntPtr.Zero ? null : buffer.ToString();
        }
		
        public static int intersect(AFDShapePtr shape1, AFDShapePtr shape2)
        {
            return shpIntersect(shape1, shape2);
        }

        public static AFDRectanglePtr createBoundingBox(AFDShapePtr shape)
        {
            // Unlike the other create wrappers there is no zero check here, so callers get the
            // handle exactly as the native call returns it.
            return shpCreateBoundingBox(shape);
        }

        public static void increaseBB(AFDRectanglePtr boundingBox, int x, int y)
        {
            // The rectangle handle is passed by value, so only the native object behind it can
            // change, never the caller's variable.
            shpIncreaseBB(boundingBox, x, y);
        }

        public static void increaseBBwithBB(AFDRectanglePtr boundingBox, AFDRectanglePtr bB)
        {
            // bB is only passed along; both handles remain the caller's to manage.
            shpIncreaseBBwithBB(boundingBox, bB);
        }

        public static int getType(AFDShapePtr shape)
        {
            // The type code is returned as a raw int with no mapping on the managed side.
            return shpGetType(shape);
        }

        public static int getNbrVertices(AFDShapePtr shape)
        {
            return shpGetNbrVertices(shape);
        }

        public static AFDAreaCollectionPtr getReferenceToAC(AFDCompositePtr comp)
        {
            // Returned without a zero check; the composite handle is passed by value.
            return shpGetReferenceToAC(comp);
        }

        public static int getSize(AFDShapePtr shape)
        {
            return shpGetSize(shape);
        }

        public static AFDPointPtr createCenterOfMass(AFDShapePtr shape)
        {
            // The zero-handle check and exception follow the same pattern as the other create
            // wrappers.
            AFDPointPtr result = shpCreateCenterOfMass(shape);
            if (result == IntPtr.Zero)
            {
                int nError = Marshal.GetLastWin32Error();
                throw new Win32Exception(nError);
            }
            return result;
        }

        public static bool hasF(AFDShapePtr shape)
        {
            return shpHasF(shape);
        }

        public static bool hasD(AFDShapePtr shape)
        {
            return shpHasD(shape);
        }

        public static void getXY(AFDShapePtr shape, int index, ref int x, ref int y)
        {
            // The temporaries start at zero, so if the native call writes nothing, x and y come
            // out as 0.
            ushort temp_x = 0;
            ushort temp_y = 0;
            shpGetXY(shape, index, ref temp_x, ref temp_y);
            // Widening the ushort to int keeps the range 0..65535; for example, 40000 stays 40000
            // instead of wrapping to -25536 as a short would.
            x = temp_x;
            y = temp_y;
        }

        public static void getXYF(AFDShapePtr shape, int index, ref short x, ref short y, ref short f)
        {
            // The caller's shorts are passed straight through, so the values are signed, from
            // -32768 to 32767.
            shpGetXYF(shape, index, ref x, ref y, ref f);
        }

        public static void getXYFD(AFDShapePtr shape, int index, ref int x, ref int y, ref short f, ref ushort d)
        {
            // x and y are read through ushort temporaries and widened to int, as in getXY, while f
            // and d go to the native call directly by reference.
            ushort temp_x = 0;
            ushort temp_y = 0;
            shpGetXYFD(shape, index, ref temp_x, ref temp_y, ref f, ref d);
            x = temp_x;
            y = temp_y;
        }

        public static void setXY(AFDShapePtr shape, int index, short x, short y)
        {
            // Callers holding int coordinates must cast them to short; in an unchecked context,
            // (short)40000 becomes -25536 before it reaches the native call.
            shpSetXY(shape, index, x, y);
        }

        public static void setXYF(AFDShapePtr shape, int index, short x, short y, short f)
        {
            shpSetXYF(shape, index, x, y, f);
        }

        public static void setXYFD(AFDShapePtr shape, int index, short x, short y, short f, ushort d)
        {
            shpSetXYFD(shape, index, x, y, f, d);
        }

        #endregion
    }
}
