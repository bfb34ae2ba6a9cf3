namespace com.prilatro.gardetix.impl.engine {



	public sealed class IIntStructuredInputInvoker : IStructuredInputInvoker {



		private const int SET_COORDINATE_RESOLUTION = 5;



		private const int SET_GUIDE_BOX = 6;

		private const int SET_GUIDE_LINES_1 = 7;

		private const int SET_GUIDE_LINES_2 = 8;

		private const int SET_GUIDE_LINES_3 = 9;



		private const int SET_MULTIPLE_GUIDE_LINES_1 = 10;

		private const int SET_MULTIPLE_GUIDE_LINES_2 = 11;

		private const int SET_MULTIPLE_GUIDE_LINES_3 = 12;



		private const int ADD_STROKE = 13;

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

		private unsafe struct AddStrokeParameters {

			internal void* engine;

			internal void* target;

			internal int* x;

			internal uint xByteStride;

			internal int* y;

			internal uint yByteStride;

			internal uint pointCount;

		}

	}



}
