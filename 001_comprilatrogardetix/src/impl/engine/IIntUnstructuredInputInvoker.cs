/*
 * Passes unstructured-input settings and strokes for an engine object to the native engine. Each
 * public method packs the engine and target references and its arguments into a matching private
 * struct and passes the struct's address and size, with a function index, to Invoke. Invoke
 * resolves the interface pointer with Library.GetInterface, calls
 * Library.InvokeBooleanInterfaceFunction, and on a false result asks Library.GetError to throw for
 * the engine's error code. All AddStroke overloads end in the one that pins the arrays and checks
 * bounds, so there is a single path into native code.
 */
namespace com.prilatro.gardetix.impl.engine {
	using com.prilatro.gardetix.engine;




	public sealed class IIntUnstructuredInputInvoker : IUnstructuredInputInvoker {



		/// <summary>
		/// Function indexes passed to Invoke, numbered 1 to 9. The structured invokers send the
		/// same operations as 5 to 13.
		/// </summary>
		private const int SET_COORDINATE_RESOLUTION = 1;



		private const int SET_GUIDE_BOX = 2;

		private const int SET_GUIDE_LINES_1 = 3;

		private const int SET_GUIDE_LINES_2 = 4;

		private const int SET_GUIDE_LINES_3 = 5;



		private const int SET_MULTIPLE_GUIDE_LINES_1 = 6;

		private const int SET_MULTIPLE_GUIDE_LINES_2 = 7;

		private const int SET_MULTIPLE_GUIDE_LINES_3 = 8;



		private const int ADD_STROKE = 9; 

		/// <summary>
		/// Fields are laid out sequentially, as C# does for structs by default, so their order is
		/// the memory layout the native call receives. Engine and target come first in every struct
		/// of this class.
		/// </summary>
		private unsafe struct SetCoordinateResolutionParameters {

			internal void* engine;

			internal void* target;

			internal int resolution;			

		}



		private unsafe struct SetGuideBoxParameters {

			internal void* engine;

			internal void* target;

			internal int x;

			internal int y;

			internal int width;

			internal int height;			

		}



		private unsafe struct SetGuideLines1Parameters {

			internal void* engine;

			internal void* target;

			internal int baseline;			

		}

		private unsafe struct SetGuideLines2Parameters {

			internal void* engine;

			internal void* target;

			internal int baseline;

			internal int toMidline;

		}

		private unsafe struct SetGuideLines3Parameters {

			internal void* engine;

			internal void* target;

			internal int baseline;

			internal int toMidline;

			internal int toAscender;

			internal int toDescender;

		}



		private unsafe struct SetMultipleGuideLines1Parameters {

			internal void* engine;

			internal void* target;

			internal uint count;

			internal int firstBaseline;

			internal int gap;

		}

		private unsafe struct SetMultipleGuideLines2Parameters {

			internal void* engine;

			internal void* target;

			internal uint count;

			internal int firstBaseline;

			internal int gap;

			internal int toMidline;

		}

		private unsafe struct SetMultipleGuideLines3Parameters {

			internal void* engine;

			internal void* target;

			internal uint count;

			internal int firstBaseline;

			internal int gap;

			internal int toMidline;

			internal int toAscender;

			internal int toDescender;

		}

		/// <summary>
		/// Holds pointers to the first x and y elements to read, plus byte strides, so the two
		/// coordinate sequences can be interleaved or separate.
		/// </summary>
		private unsafe struct AddStrokeParameters {

			internal void* engine;

			internal void* target;

			internal int* x;

			internal uint xByteStride;

			internal int* y;

			internal uint yByteStride;

			internal uint pointCount;

		}




		/// <summary>
		/// target.Engine must be set, because its NativeReference is read for every call. Results
		/// are not returned; a failure becomes an exception in Invoke.
		/// </summary>
		public unsafe void SetCoordinateResolution(EngineObject target, int resolution)
		{
			SetCoordinateResolutionParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.resolution = resolution;
			Invoke(p.engine, SET_COORDINATE_RESOLUTION, &p, (uint)sizeof(SetCoordinateResolutionParameters));
		}

		public unsafe void SetGuideBox(EngineObject target, int x, int y, int width, int height)
		{
			SetGuideBoxParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.x = x;
			p.y = y;
			p.width = width;
			p.height = height;
			Invoke(p.engine, SET_GUIDE_BOX, &p, (uint)sizeof(SetGuideBoxParameters));
		}

		public unsafe void SetGuideLines(EngineObject target, int baseline)
		{
			SetGuideLines1Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.baseline = baseline;
			Invoke(p.engine, SET_GUIDE_LINES_1, &p, (uint)sizeof(SetGuideLines1Parameters));
		}

		public unsafe void SetGuideLines(EngineObject target, int baseline, int toMidline)
		{
			SetGuideLines2Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.baseline = baseline;
			p.toMidline = toMidline;
			Invoke(p.engine, SET_GUIDE_LINES_2, &p, (uint)sizeof(SetGuideLines2Parameters));
		}

		public unsafe void SetGuideLines(EngineObject target, int baseline, int toMidline, int toAscender, int toDescender)
		{
			SetGuideLines3Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.baseline = baseline;
			p.toMidline = toMidline;
			p.toAscender = toAscender;
			p.toDescender = toDescender;
			Invoke(p.engine, SET_GUIDE_LINES_3, &p, (uint)sizeof(SetGuideLines3Parameters));
		}

		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, int firstBaseline, int gap)
		{
			SetMultipleGuideLines1Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.count = count;
			p.firstBaseline = firstBaseline;
			p.gap = gap;
			Invoke(p.engine, SET_MULTIPLE_GUIDE_LINES_1, &p, (uint)sizeof(SetMultipleGuideLines1Parameters));
		}

		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, int firstBaseline, int gap, int toMidline)
		{
			SetMultipleGuideLines2Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.count = count;
			p.firstBaseline = firstBaseline;
			p.gap = gap;
			p.toMidline = toMidline;
			Invoke(p.engine, SET_MULTIPLE_GUIDE_LINES_2, &p, (uint)sizeof(SetMultipleGuideLines2Parameters));
		}

		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender)
		{
			SetMultipleGuideLines3Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.count = count;
			p.firstBaseline = firstBaseline;
			p.gap = gap;
			p.toMidline = toMidline;
			p.toAscender = toAscender;
			p.toDescender = toDescender;
			Invoke(p.engine, SET_MULTIPLE_GUIDE_LINES_3, &p, (uint)sizeof(SetMultipleGuideLines3Parameters));
		}

		/// <summary>
		/// Copies the stroke's points into new contiguous arrays that can be pinned. PointCount is
		/// read for both allocations, then GetX and GetY are called once per index.
		/// </summary>
		public void AddStroke(EngineObject target, IIntStroke stroke)
		{
			int[] x = new int[stroke.PointCount], y = new int[stroke.PointCount];
			for (int i = 0; i < x.Length; i++)
			{
				x[i] = stroke.GetX(i);
				y[i] = stroke.GetY(i);
			}
			AddStroke(target, x, y);
		}

		/// <summary>
		/// Calls getPointCount only once and uses it for both arrays. The uint loop index matches
		/// the delegate parameters. A count of 0 yields a zero-point stroke.
		/// </summary>
		public void AddStroke(EngineObject target, GetPointCount getPointCount, GetIntX getX, GetIntY getY)
		{
			int[] x = new int[getPointCount()], y = new int[x.Length];
			for (uint i = 0; i < x.Length; i++)
			{
				x[i] = getX(i);
				y[i] = getY(i);
			}
			AddStroke(target, x, y);
		}

		/// <summary>
		/// The point count is x.Length with stride 1 on both axes, so y must be at least as long or
		/// the check throws.
		/// </summary>
		public void AddStroke(EngineObject target, int[] x, int[] y)
		{
			AddStroke(target, x, 0, 1, y, 0, 1, (uint)x.Length);
		}

		public void AddStroke(EngineObject target, int[] x, uint xOffset, int[] y, uint yOffset, uint count)
		{
			AddStroke(target, x, xOffset, 1, y, yOffset, 1, count);
		}

		/// <summary>
		/// Offsets, strides and count are in elements; every point read must lie inside its array.
		/// </summary>
		public unsafe void AddStroke(EngineObject target, int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count)
		{
			// Checks, for each axis, that offset + (count - 1) * stride stays below the length,
			// using ulong to avoid uint wraparound. Example: yOffset 1, yStride 2 and count 3 read
			// indexes 1, 3 and 5, so y needs 6 elements. A count of 0 passes without a check.
			if (count > 0 && (xOffset + (ulong)(count - 1) * xStride >= (ulong)x.Length || yOffset + (ulong)(count - 1) * yStride >= (ulong)y.Length))
			{
				throw new System.IndexOutOfRangeException("invalid stroke: points lie outside the arrays");
			}
			// The arrays stay pinned only for the native call, so their raw pointers cannot be
			// moved by the garbage collector while they are read.
			fixed (int* px = x, py = y)
			{
				AddStrokeParameters p;
				p.engine = target.Engine.NativeReference;
				p.target = target.NativeReference;
				p.x = px + xOffset;
				// The byte stride is the element stride times 4, since each element is an int.
				p.xByteStride = xStride * sizeof(int);
				p.y = py + yOffset;
				p.yByteStride = yStride * sizeof(int);
				p.pointCount = count;
				Invoke(p.engine, ADD_STROKE, &p, (uint)sizeof(AddStrokeParameters));
			}
		}

		/// <summary>
		/// GetError throws only if the engine reports a nonzero error code. A false return with
		/// code 0 leaves the caller to carry on normally.
		/// </summary>
		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_ILongUnstructuredInput), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}



}
