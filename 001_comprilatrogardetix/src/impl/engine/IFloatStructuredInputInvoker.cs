/*
 * Sends structured pen input with float coordinates to the native engine: coordinate resolution, a
 * guide box, guide lines for one line or a repeated set, and strokes. Each setter copies its
 * arguments into a struct led by the engine and target pointers and passes its address and size to
 * the IFloatStructuredInput interface, calling Library.GetError when the call fails. All AddStroke
 * overloads end in the strided one, which checks bounds, pins both arrays and sends pointers with
 * byte strides. Clearing, input units and strings come from the inherited IStructuredInputInvoker.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling IFloatStructuredInput interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public sealed class IFloatStructuredInputInvoker : IStructuredInputInvoker
	{
		/// <summary>
		/// Numbering starts at 5, after the 0 to 4 used by IInputInvoker and
		/// IStructuredInputInvoker; these values are the function indices sent to native code.
		/// </summary>
		private const int SET_COORDINATE_RESOLUTION = 5;
		private const int SET_GUIDE_BOX = 6;
		private const int SET_GUIDE_LINES_1 = 7;
		private const int SET_GUIDE_LINES_2 = 8;
		private const int SET_GUIDE_LINES_3 = 9;
		private const int SET_MULTIPLE_GUIDE_LINES_1 = 10;
		private const int SET_MULTIPLE_GUIDE_LINES_2 = 11;
		private const int SET_MULTIPLE_GUIDE_LINES_3 = 12;
		private const int ADD_STROKE = 13;
		/// <summary>
		/// Field order and types fix the memory layout handed to native code, as in every struct
		/// below.
		/// </summary>
		private struct SetCoordinateResolutionParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal float resolution;
		}
		private struct SetGuideBoxParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal float x;
			internal float y;
			internal float width;
			internal float height;
		}

		private struct SetGuideLines1Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal float baseline;
		}

		private struct SetGuideLines2Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal float baseline;
			internal float toMidline;
		}

		private struct SetGuideLines3Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal float baseline;
			internal float toMidline;
			internal float toAscender;
			internal float toDescender;
		}

		private struct SetMultipleGuideLines1Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint count;
			internal float firstBaseline;
			internal float gap;
		}

		private struct SetMultipleGuideLines2Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint count;
			internal float firstBaseline;
			internal float gap;
			internal float toMidline;
		}

		private struct SetMultipleGuideLines3Parameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint count;
			internal float firstBaseline;
			internal float gap;
			internal float toMidline;
			internal float toAscender;
			internal float toDescender;
		}
		/// <summary>
		/// Strides are in bytes here, while the public AddStroke takes them in elements.
		/// </summary>
		private struct AddStrokeParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe float* x;
			internal uint xByteStride;
			internal unsafe float* y;
			internal uint yByteStride;
			internal uint pointCount;
		}

		/// <summary>
		/// The resolution is sent as given; no check is made on the managed side.
		/// </summary>
		public unsafe void SetCoordinateResolution(EngineObject target, float resolution)
		{
			SetCoordinateResolutionParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.resolution = resolution;
			Invoke(p.engine, SET_COORDINATE_RESOLUTION, &p, (uint)sizeof(SetCoordinateResolutionParameters));
		}

		public unsafe void SetGuideBox(EngineObject target, float x, float y, float width, float height)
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

		public unsafe void SetGuideLines(EngineObject target, float baseline)
		{
			SetGuideLines1Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.baseline = baseline;
			Invoke(p.engine, SET_GUIDE_LINES_1, &p, (uint)sizeof(SetGuideLines1Parameters));
		}

		public unsafe void SetGuideLines(EngineObject target, float baseline, float toMidline)
		{
			SetGuideLines2Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.baseline = baseline;
			p.toMidline = toMidline;
			Invoke(p.engine, SET_GUIDE_LINES_2, &p, (uint)sizeof(SetGuideLines2Parameters));
		}

		public unsafe void SetGuideLines(EngineObject target, float baseline, float toMidline, float toAscender, float toDescender)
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

		/// <summary>
		/// count, firstBaseline and gap go to the native call unchanged.
		/// </summary>
		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, float firstBaseline, float gap)
		{
			SetMultipleGuideLines1Parameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.count = count;
			p.firstBaseline = firstBaseline;
			p.gap = gap;
			Invoke(p.engine, SET_MULTIPLE_GUIDE_LINES_1, &p, (uint)sizeof(SetMultipleGuideLines1Parameters));
		}

		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, float firstBaseline, float gap, float toMidline)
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

		public unsafe void SetMultipleGuideLines(EngineObject target, uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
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

		public void AddStroke(EngineObject target, IFloatStroke stroke)
		{
			// Copies the stroke into new arrays so it can be sent contiguously with stride 1;
			// PointCount is read twice, once per array.
			float[] x = new float[stroke.PointCount], y = new float[stroke.PointCount];
			for (int i = 0; i < x.Length; i++)
			{
				x[i] = stroke.GetX(i);
				y[i] = stroke.GetY(i);
			}
			AddStroke(target, x, y);
		}

		public void AddStroke(EngineObject target, GetPointCount getPointCount, GetFloatX getX, GetFloatY getY)
		{
			// The delegate supplies the length once; getX and getY are then called for each index
			// from 0 upward.
			float[] x = new float[getPointCount()], y = new float[x.Length];
			for (uint i = 0; i < x.Length; i++)
			{
				x[i] = getX(i);
				y[i] = getY(i);
			}
			AddStroke(target, x, y);
		}

		public void AddStroke(EngineObject target, float[] x, float[] y)
		{
			// The whole arrays are sent from offset 0 with stride 1, so the count comes from x
			// alone and y must be at least as long, or the bounds check throws.
			AddStroke(target, x, 0, 1, y, 0, 1, (uint)x.Length);
		}

		public void AddStroke(EngineObject target, float[] x, uint xOffset, float[] y, uint yOffset, uint count)
		{
			// Stride 1 reads consecutive elements from each offset.
			AddStroke(target, x, xOffset, 1, y, yOffset, 1, count);
		}

		/// <summary>
		/// Offsets, strides and count are in elements; every point read must lie inside its array.
		/// </summary>
		public unsafe void AddStroke(EngineObject target, float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
		{
			// The last point read sits at offset + (count - 1) * stride, computed in ulong so the
			// product cannot wrap; with length 10, offset 1, stride 3 and count 4 that is 10 and
			// the call throws, while count 3 gives 7 and passes. A count of 0 skips the check.
			if (count > 0 && (xOffset + (ulong)(count - 1) * xStride >= (ulong)x.Length || yOffset + (ulong)(count - 1) * yStride >= (ulong)y.Length))
			{
				throw new System.IndexOutOfRangeException("invalid stroke: points lie outside the arrays");
			}
			// Pins both arrays only for the native call; an empty array pins to a null pointer.
			fixed (float* px = x, py = y)
			{
				AddStrokeParameters p;
				p.engine = target.Engine.NativeReference;
				p.target = target.NativeReference;
				// Pointer arithmetic is in floats, so xOffset 2 moves 8 bytes.
				p.x = px + xOffset;
				// The element stride is converted to bytes: stride 3 becomes 12.
				p.xByteStride = xStride * sizeof(float);
				p.y = py + yOffset;
				p.yByteStride = yStride * sizeof(float);
				p.pointCount = count;
				Invoke(p.engine, ADD_STROKE, &p, (uint)sizeof(AddStrokeParameters));
			}
		}

		/// <summary>
		/// Shared failure path: a false result from the native call leads to Library.GetError for
		/// the engine.
		/// </summary>
		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_IFloatStructuredInput), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
