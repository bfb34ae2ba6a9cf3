/*
 * Wraps the native charset interface: reading a charset's coded character set, encoding scheme and
 * default character, setting the last two, adding code-point mappings and converting byte strings
 * between charsets. Integer getters and setters share GetInt and SetInt, which differ only in
 * function index. Every call passes a stack struct led by the engine and target pointers, and a
 * failed call leads to Library.GetError.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling ICharset interface invoker object.
	/// </summary>
	public sealed class ICharsetInvoker
	{

		/// <summary>
		/// Function indices in the native interface; the gaps between them are not used here.
		/// </summary>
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

		/// <summary>
		/// inString and outString point at locals of Convert, which stay valid only while that call
		/// runs.
		/// </summary>
		private struct ConvertParameters
		{
			internal unsafe void* engine;
			internal unsafe void* inCharset;
			internal unsafe voString* inString;
			internal unsafe void* outCharset;
			internal unsafe voString* outString;
		}

		public unsafe CodedCharacterSet GetCodedCharacterSet(EngineObject target)
		{
			GetParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			void* ccs = (void*)Library.InvokeLongInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_ICharset), GET_CODED_CHARACTER_SET, &p, (uint)sizeof(GetParameters));
			if (ccs == null)
			{
				Library.GetError(p.engine);
			}
			// If no class is registered for the returned type code, the factory yields its Unknown
			// wrapper and this cast throws InvalidCastException.
			return (CodedCharacterSet)EngineObjectFactory.Create(target.Engine, Library.GetType(p.engine, ccs), ccs);
		}

		public CharacterEncodingScheme GetCharacterEncodingScheme(EngineObject target)
		{
			return (CharacterEncodingScheme)GetInt(target, GET_CHARACTER_ENCODING_SCHEME);
		}

		public int GetDefaultCharacter(EngineObject target)
		{
			return GetInt(target, GET_DEFAULT_CHARACTER);
		}

		private static unsafe int GetInt(EngineObject target, int index)
		{
			GetParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			int value = Library.InvokeIntInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_ICharset), index, &p, (uint)sizeof(GetParameters));
			// -1 is read as the failure signal, so a real result of -1 also makes GetError be
			// consulted.
			if (value == -1)
			{
				Library.GetError(p.engine);
			}
			return value;
		}

		public void SetCharacterEncodingScheme(EngineObject target, CharacterEncodingScheme value)
		{
			// The enum's numeric value is sent as the int.
			SetInt(target, SET_CHARACTER_ENCODING_SCHEME, (int)value);
		}

		public void SetDefaultCharacter(EngineObject target, int codePoint)
		{
			SetInt(target, SET_DEFAULT_CHARACTER, codePoint);
		}

		private static unsafe void SetInt(EngineObject target, int index, int value)
		{
			SetParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.val = value;
			Invoke(p.engine, index, &p, (uint)sizeof(SetParameters));
		}

		public unsafe void AddMapping(EngineObject target, int codePoint, int internalCharacter)
		{
			AddMappingParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.codePoint = codePoint;
			p.internalCharacter = internalCharacter;
			Invoke(p.engine, ADD_MAPPING, &p, (uint)sizeof(AddMappingParameters));
		}

		/// <summary>
		/// Converts str from the target charset to charset: a first call asks for the size, a second fills the bytes.
		/// </summary>
		public unsafe byte[] Convert(EngineObject target, Charset charset, byte[] str)
		{
			// Pins str for the native call; a null str throws at str.Length, and an empty array
			// pins to a null pointer with a byte count of 0.
			fixed (byte* bytes = str)
			{
				voString inString, outString;
				inString.bytes = bytes;
				inString.byteCount = str.Length;
				// The output starts with no bytes and zero length; InvokeStringInterfaceFunction,
				// which also receives its address, produces the returned array.
				outString.bytes = null;
				outString.byteCount = 0;
				ConvertParameters p;
				p.engine = target.Engine.NativeReference;
				p.inCharset = target.NativeReference;
				p.inString = &inString;
				// A null charset goes to native code as a null pointer.
				p.outCharset = charset == null ? null : charset.NativeReference;
				p.outString = &outString;
				return Library.InvokeStringInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_ICharset), CONVERT, &p, (uint)sizeof(ConvertParameters), &outString);
			}
		}

		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_ICharset), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
