namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling StructuredInput interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public class IStructuredInputInvoker : IInputInvoker
	{
		private const int SET_HANDWRITING_RECOMMENDATIONS = 1;
		private const int START_INPUT_UNIT = 2;
		private const int END_INPUT_UNIT = 3;
		private const int ADD_STRING = 4;
		private struct SetHandwritingRecommendationsParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint flags;
		}

		private struct StartEndInputUnitParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint type;
		}

		private struct AddStringParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe void* charset;
			internal unsafe voString* str;
		}
	}
}
