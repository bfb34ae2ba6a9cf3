namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling ICharset interface invoker object.
	/// </summary>
	public sealed class ICharsetInvoker
	{

		private const int GET_CODED_CHARACTER_SET = 0;
		private const int GET_CHARACTER_ENCODING_SCHEME = 1;
		private const int GET_DEFAULT_CHARACTER = 2;
		private const int ADD_MAPPING = 3;
		private const int SET_CHARACTER_ENCODING_SCHEME = 6;
		private const int SET_DEFAULT_CHARACTER = 7;
		private const int CONVERT = 10;
		private struct GetParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
		}

		private struct SetParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal int val;
		}

		private struct AddMappingParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal int codePoint;
			internal int internalCharacter;
		}

		private struct ConvertParameters
		{
			internal unsafe void* engine;
			internal unsafe void* inCharset;
			internal unsafe voString* inString;
			internal unsafe void* outCharset;
			internal unsafe voString* outString;
		}
	}
}
