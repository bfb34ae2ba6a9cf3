namespace com.prilatro.gardetix.impl.engine {



	public sealed class IShortUnstructuredInputInvoker : IUnstructuredInputInvoker {



		private const int SET_COORDINATE_RESOLUTION = 1;



		private const int SET_GUIDE_BOX = 2;

		private const int SET_GUIDE_LINES_1 = 3;

		private const int SET_GUIDE_LINES_2 = 4;

		private const int SET_GUIDE_LINES_3 = 5;



		private const int SET_MULTIPLE_GUIDE_LINES_1 = 6;

		private const int SET_MULTIPLE_GUIDE_LINES_2 = 7;

		private const int SET_MULTIPLE_GUIDE_LINES_3 = 8;



		private const int ADD_STROKE = 9; 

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

			internal short* x;

			internal uint xByteStride;

			internal short* y;

			internal uint yByteStride;

			internal uint pointCount;

		}

	}



}
