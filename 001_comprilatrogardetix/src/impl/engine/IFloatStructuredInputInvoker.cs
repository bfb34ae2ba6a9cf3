namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling IFloatStructuredInput interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public sealed class IFloatStructuredInputInvoker : IStructuredInputInvoker
	{
		private const int SET_COORDINATE_RESOLUTION = 5;
		private const int SET_GUIDE_BOX = 6;
		private const int SET_GUIDE_LINES_1 = 7;
		private const int SET_GUIDE_LINES_2 = 8;
		private const int SET_GUIDE_LINES_3 = 9;
		private const int SET_MULTIPLE_GUIDE_LINES_1 = 10;
		private const int SET_MULTIPLE_GUIDE_LINES_2 = 11;
		private const int SET_MULTIPLE_GUIDE_LINES_3 = 12;
		private const int ADD_STROKE = 13;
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
	}
}
