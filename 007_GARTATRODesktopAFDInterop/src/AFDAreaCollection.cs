/*
 * Exposes a native area-collection library as static methods, covering collections of shapes with
 * IDs, stroke collections, shape iterators and stroke streams. Each public method forwards to an
 * extern import of the same name with an "ac" prefix. Methods that return a handle compare it with
 * zero and, on zero, read the thread's last Win32 error and throw a Win32Exception; methods
 * returning bool, int, uint or void pass the native result through unchecked. Handles are freed
 * through destroy, iteratorDestroy and destroyStream, which take the handle by ref, and load, save
 * and the stream openers exchange bytes through read or write callbacks plus a userData pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Linq;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Every member is static and the class holds no fields, so all state lives behind the native
    /// handles passed in and out.
    /// </summary>
    public sealed class AFDAreaCollection
    {

        /// <summary>
        /// SetLastError = true makes the marshaller store the native last error right after the
        /// call, so the wrapper can read this call's code even if later runtime work touches the
        /// thread's error slot.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreate", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr acCreate();

        /// <summary>
        /// Returns a new area-collection handle, the type taken by most methods below; destroy is
        /// the counterpart that takes this handle type by ref.
        /// </summary>
        public static AFDAreaCollectionPtr create()
        {

            AFDAreaCollectionPtr _result = acCreate();


            // The zero test is the only failure check here; any nonzero value is returned as a
            // usable handle.
            if (_result == System.IntPtr.Zero)
            {
                // Must be read before any other interop call on this thread, since a later call
                // with SetLastError would replace the stored code.
                var errorCode = Marshal.GetLastWin32Error();
                // Win32Exception turns the code into the system message text and keeps the number
                // in NativeErrorCode.
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreateStrokeCollection", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokeCollectionPtr acCreateStrokeCollection();

        /// <summary>
        /// Stroke-collection handles are a separate type, taken by addStroke, getLowTime,
        /// getHighTime and saveStrokes, not by the area-collection methods.
        /// </summary>
        public static AFDStrokeCollectionPtr createStrokeCollection()
        {

            AFDStrokeCollectionPtr _result = acCreateStrokeCollection();


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreateCopy", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr acCreateCopy(AFDAreaCollectionPtr aC);

        /// <summary>
        /// Returns a second handle made from the one passed in, checked for zero the same way as
        /// create.
        /// </summary>
        public static AFDAreaCollectionPtr createCopy(AFDAreaCollectionPtr aC)
        {

            AFDAreaCollectionPtr _result = acCreateCopy(aC);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acDestroy", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void acDestroy(ref AFDAreaCollectionPtr aC);

        /// <summary>
        /// The handle goes by ref so the native side can write to the caller's variable; nothing is
        /// checked and no error is raised.
        /// </summary>
        public static void destroy(ref AFDAreaCollectionPtr aC)
        {

            acDestroy(ref aC);

        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acMerge", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void acMerge(AFDAreaCollectionPtr aCTarget, ref AFDAreaCollectionPtr aCSource);

        /// <summary>
        /// Only the source is passed by ref, so only the caller's source variable can be rewritten
        /// by the native call; the target is passed by value and nothing is returned or checked.
        /// </summary>
        public static void merge(AFDAreaCollectionPtr aCTarget, ref AFDAreaCollectionPtr aCSource)
        {

            acMerge(aCTarget, ref aCSource);

        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acAddShape", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acAddShape(AFDAreaCollectionPtr aC, ref AFDShapePtr shape, ulong llShapeID);

        /// <summary>
        /// The bool is marshalled as a 4-byte Win32 BOOL by default and returned unchecked. The
        /// llShapeID given here is the key later used by removeShape, getReferenceToShape, and
        /// returned by intersect and iteratorGetNextShape.
        /// </summary>
        public static bool addShape(AFDAreaCollectionPtr aC, ref AFDShapePtr shape, ulong llShapeID)
        {

            return acAddShape(aC, ref shape, llShapeID);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acAddStroke", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acAddStroke(AFDStrokeCollectionPtr aC,  ref AFDStrokePtr shape, long absoluteStartTime);

        /// <summary>
        /// Works on a stroke collection rather than an area collection; the stroke goes by ref with
        /// a 64-bit start time, and the bool is passed through.
        /// </summary>
        public static bool addStroke(AFDStrokeCollectionPtr aC, ref AFDStrokePtr shape, long absoluteStartTime)
        {

            return acAddStroke(aC, ref shape, absoluteStartTime);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acRemoveShape", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr acRemoveShape(AFDAreaCollectionPtr aC, ulong llShapeID);

        /// <summary>
        /// Any zero handle becomes a Win32Exception, so a caller cannot use a zero result to test
        /// whether an ID is present; that case surfaces as an exception.
        /// </summary>
        public static AFDShapePtr removeShape(AFDAreaCollectionPtr aC, ulong llShapeID)
        {

            AFDShapePtr _result = acRemoveShape(aC, llShapeID);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetReferenceToShape", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr acGetReferenceToShape(AFDAreaCollectionPtr aC, ulong llShapeID);

        /// <summary>
        /// Same zero rule as removeShape: a lookup that yields zero throws instead of returning an
        /// empty handle.
        /// </summary>
        public static AFDShapePtr getReferenceToShape(AFDAreaCollectionPtr aC, ulong llShapeID)
        {

            AFDShapePtr _result = acGetReferenceToShape(aC, llShapeID);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreateBoundingBox", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDRectanglePtr acCreateBoundingBox(AFDAreaCollectionPtr aC);

        /// <summary>
        /// Returns a new rectangle handle for the collection; a zero result throws.
        /// </summary>
        public static AFDRectanglePtr createBoundingBox(AFDAreaCollectionPtr aC)
        {

            AFDRectanglePtr _result = acCreateBoundingBox(aC);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetMemSize", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acGetMemSize(AFDAreaCollectionPtr aC);

        /// <summary>
        /// The three size queries return the native int as is, with no error check, so any failure
        /// signal has to be read from the value itself.
        /// </summary>
        public static int getMemSize(AFDAreaCollectionPtr aC)
        {

            return acGetMemSize(aC);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetNumberOfShapes", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acGetNumberOfShapes(AFDAreaCollectionPtr aC);

        public static int getNumberOfShapes(AFDAreaCollectionPtr aC)
        {

            return acGetNumberOfShapes(aC);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetSize", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acGetSize(AFDAreaCollectionPtr aC);

        public static int getSize(AFDAreaCollectionPtr aC)
        {

            return acGetSize(aC);
        }


        /// <summary>
        /// Returns a new point handle; a zero result throws like the other handle-returning
        /// wrappers.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreateCenterOfMass", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPointPtr acCreateCenterOfMass(AFDAreaCollectionPtr aC);

        public static AFDPointPtr createCenterOfMass(AFDAreaCollectionPtr aC)
        {

            AFDPointPtr _result = acCreateCenterOfMass(aC);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIntersect", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acIntersect(AFDAreaCollectionPtr aC, AFDShapePtr shape, ulong[] shapeIDs, int[] intersectionTypes, int maxIntersects);

        /// <summary>
        /// ulong[] and int[] are blittable, so they are pinned and the native code writes straight
        /// into the caller's arrays. The wrapper does not compare maxIntersects with the array
        /// lengths; keeping it at most the shorter length is up to the caller. The int result is
        /// returned unchecked.
        /// </summary>
        public static int intersect(AFDAreaCollectionPtr aC, AFDShapePtr shape, ulong[] shapeIDs, int[] intersectionTypes, int maxIntersects)
        {

            return acIntersect(aC, shape, shapeIDs, intersectionTypes, maxIntersects);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetLowTime", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern uint acGetLowTime(AFDStrokeCollectionPtr aC);

        /// <summary>
        /// The low and high time queries take a stroke-collection handle and return 32-bit unsigned
        /// values, though addStroke takes its start time as a 64-bit signed value.
        /// </summary>
        public static uint getLowTime(AFDStrokeCollectionPtr aC)
        {

            return acGetLowTime(aC);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acGetHighTime", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern uint acGetHighTime(AFDStrokeCollectionPtr aC);

        public static uint getHighTime(AFDStrokeCollectionPtr aC)
        {

            return acGetHighTime(aC);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acCreateStrokeFromPointCollection", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokePtr acCreateStrokeFromPointCollection(AFDAreaCollectionPtr aC);

        /// <summary>
        /// Takes an area-collection handle and returns a stroke handle; zero throws.
        /// </summary>
        public static AFDStrokePtr createStrokeFromPointCollection(AFDAreaCollectionPtr aC)
        {

            AFDStrokePtr _result = acCreateStrokeFromPointCollection(aC);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acTranslate", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acTranslate(AFDAreaCollectionPtr aC, int ildx, int ildy);

        /// <summary>
        /// The offsets are passed as is; the bool result is returned without a check.
        /// </summary>
        public static bool translate(AFDAreaCollectionPtr aC, int ildx, int ildy)
        {

            return acTranslate(aC, ildx, ildy);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acScale", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acScale(AFDAreaCollectionPtr aC, short origoX, short origoY, int ilsx, int ilsy);

        /// <summary>
        /// The origin is 16-bit while the two factors are 32-bit; values are passed unchanged and
        /// the bool is returned as is.
        /// </summary>
        public static bool scale(AFDAreaCollectionPtr aC, short origoX, short origoY, int ilsx, int ilsy)
        {

            return acScale(aC, origoX, origoY, ilsx, ilsy);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acTransform", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acTransform(AFDAreaCollectionPtr aC, short origoX, short origoY, int[] trans);

        /// <summary>
        /// The jagged matrix is copied into one new flat array before the call, so rows of any
        /// length are simply joined, e.g. {{1,2},{3,4}} becomes {1,2,3,4}. A null transf makes
        /// SelectMany throw ArgumentNullException before the native call.
        /// </summary>
        public static bool transform(AFDAreaCollectionPtr aC, short origoX, short origoY, int[][] transf)
        {

            bool _result = acTransform(aC, origoX, origoY, transf.SelectMany(row => row).ToArray()); // the matrix row by row


            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acLoad", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr acLoad(AFDCommon.AnotoReadFunc readFunc, IntPtr userData);

        /// <summary>
        /// The delegate is kept reachable only for the length of this call; if the native side held
        /// on to the callback afterwards, the caller would have to keep readFunc alive itself.
        /// userData is handed to the native side as is.
        /// </summary>
        public static AFDAreaCollectionPtr load(AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {

            AFDAreaCollectionPtr _result = acLoad(readFunc, userData);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acSave", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acSave(AFDAreaCollectionPtr aC, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData);

        /// <summary>
        /// Takes a write callback and userData; the int result is returned without a check.
        /// </summary>
        public static int save(AFDAreaCollectionPtr aC, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {

            return acSave(aC, writeFunc, userData);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acLoadStrokes", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokeCollectionPtr acLoadStrokes(AFDCommon.AnotoReadFunc readFunc, IntPtr userData);

        /// <summary>
        /// Same callback pattern as load, but yields a stroke-collection handle; zero throws.
        /// </summary>
        public static AFDStrokeCollectionPtr loadStrokes(AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {

            AFDStrokeCollectionPtr _result = acLoadStrokes(readFunc, userData);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acSaveStrokes", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acSaveStrokes(AFDStrokeCollectionPtr aC, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData);

        /// <summary>
        /// Writes a stroke collection through the callback and returns the native int unchecked.
        /// </summary>
        public static int saveStrokes(AFDStrokeCollectionPtr aC, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {

            return acSaveStrokes(aC, writeFunc, userData);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorCreate", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapeIteratorPtr acIteratorCreate(AFDAreaCollectionPtr aC);

        /// <summary>
        /// The iterator handle is used by iteratorStart, iteratorGetNextShape,
        /// iteratorGetNextStroke and iteratorEnd, and freed with iteratorDestroy.
        /// </summary>
        public static AFDShapeIteratorPtr iteratorCreate(AFDAreaCollectionPtr aC)
        {

            AFDShapeIteratorPtr _result = acIteratorCreate(aC);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorDestroy", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void acIteratorDestroy(ref AFDShapeIteratorPtr sI);

        /// <summary>
        /// By ref, like destroy, so the native side can write to the caller's variable; no check is
        /// made.
        /// </summary>
        public static void iteratorDestroy(ref AFDShapeIteratorPtr sI)
        {

            acIteratorDestroy(ref sI);

        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorGetNextShape", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDShapePtr acIteratorGetNextShape(AFDShapeIteratorPtr sI, ref ulong shapeId);

        /// <summary>
        /// shapeId goes by ref so the native side can write into it. Because a zero shape throws, a
        /// loop that must stop without an exception needs a separate end test, which iteratorEnd
        /// offers.
        /// </summary>
        public static AFDShapePtr iteratorGetNextShape(AFDShapeIteratorPtr sI, ref ulong shapeId)
        {

            AFDShapePtr _result = acIteratorGetNextShape(sI, ref shapeId);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorGetNextStroke", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokePtr acIteratorGetNextStroke(AFDShapeIteratorPtr sI, ref long time);

        /// <summary>
        /// Uses the same iterator handle type as the shape variant but yields strokes and writes a
        /// 64-bit time through the ref argument; zero throws.
        /// </summary>
        public static AFDStrokePtr iteratorGetNextStroke(AFDShapeIteratorPtr sI, ref long time)
        {

            AFDStrokePtr _result = acIteratorGetNextStroke(sI, ref time);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorStart", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void acIteratorStart(AFDShapeIteratorPtr sI);

        /// <summary>
        /// Void and unchecked; nothing in the wrapper records that it has been called.
        /// </summary>
        public static void iteratorStart(AFDShapeIteratorPtr sI)
        {

            acIteratorStart(sI);

        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acIteratorEnd", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool acIteratorEnd(AFDShapeIteratorPtr sI);

        public static bool iteratorEnd(AFDShapeIteratorPtr sI)
        {
            // A handle whose typedPointer is zero counts as finished without calling native code,
            // so a loop on such a handle ends at once. This is the only wrapper in the class that
            // inspects its handle before the call.
            if (sI.typedPointer == IntPtr.Zero)
                return true;
            return acIteratorEnd(sI);
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acOpenReadStream", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokeStreamPtr acOpenReadStream(AFDCommon.AnotoReadFunc readFunc, IntPtr userData);

        /// <summary>
        /// Opens a stroke stream fed by the read callback; the same delegate-lifetime note as load
        /// applies, and zero throws.
        /// </summary>
        public static AFDStrokeStreamPtr openReadStream(AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {

            AFDStrokeStreamPtr _result = acOpenReadStream(readFunc, userData);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acOpenWriteStream", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokeStreamPtr acOpenWriteStream(AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData);

        /// <summary>
        /// Write-side counterpart of openReadStream; both return the stroke-stream handle type that
        /// loadStroke, saveStroke and destroyStream take.
        /// </summary>
        public static AFDStrokeStreamPtr openWriteStream(AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {

            AFDStrokeStreamPtr _result = acOpenWriteStream(writeFunc, userData);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acDestroyStream", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void acDestroyStream(ref AFDStrokeStreamPtr sS);

        /// <summary>
        /// By ref like the other destroy calls; no error check.
        /// </summary>
        public static void destroyStream(ref AFDStrokeStreamPtr sS)
        {

            acDestroyStream(ref sS);

        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acLoadStroke", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStrokePtr acLoadStroke(AFDStrokeStreamPtr sS, ref long startTime);

        /// <summary>
        /// startTime goes by ref so the native side can write into it. Any zero stroke throws, so
        /// the caller cannot use zero as an end-of-stream marker.
        /// </summary>
        public static AFDStrokePtr loadStroke(AFDStrokeStreamPtr sS, ref long startTime)
        {

            AFDStrokePtr _result = acLoadStroke(sS, ref startTime);


            if (_result == System.IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }

            return _result;
        }


        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "acSaveStroke", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int acSaveStroke(AFDStrokeStreamPtr sS, AFDStrokePtr stroke, long startTime);

        /// <summary>
        /// Writes one stroke with its start time to the stream and returns the native int
        /// unchecked.
        /// </summary>
        public static int saveStroke(AFDStrokeStreamPtr sS, AFDStrokePtr stroke, long startTime)
        {

            return acSaveStroke(sS, stroke, startTime);
        }


    }
}
