/*
 * Feeds a native structured input with markers and text: handwriting recommendation flags, the
 * start and end of input units, and strings in a given charset. Each call packs a stack struct led
 * by the engine and target pointers and passes it to the structured-input interface, consulting
 * Library.GetError on failure; Clear comes from IInputInvoker.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling StructuredInput interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public class IStructuredInputInvoker : IInputInvoker
	{
		/// <summary>
		/// Indices 1 to 4 follow Clear at 0 in IInputInvoker.
		/// </summary>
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

		/// <summary>
		/// Start and end share this struct and differ only by function index.
		/// </summary>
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

		public unsafe void SetHandwritingRecommendations(EngineObject target, HandwritingRecommendations value)
		{
			SetHandwritingRecommendationsParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			// The flags enum is sent as its raw uint bits.
			p.flags = (uint)value;
			Invoke(p.engine, SET_HANDWRITING_RECOMMENDATIONS, &p, (uint)sizeof(SetHandwritingRecommendationsParameters));
		}

		public void StartInputUnit(EngineObject target, InputUnit unit)
		{
			StartEndInputUnit(target, unit, START_INPUT_UNIT);
		}

		public void EndInputUnit(EngineObject target, InputUnit unit)
		{
			StartEndInputUnit(target, unit, END_INPUT_UNIT);
		}

		private static unsafe void StartEndInputUnit(EngineObject target, InputUnit unit, int index)
		{
			StartEndInputUnitParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.type = (uint)unit;
			Invoke(p.engine, index, &p, (uint)sizeof(StartEndInputUnitParameters));
		}

		public void AddString(EngineObject target, string text)
		{
			// Strings are encoded to UTF-8 and sent with a null charset; a null text makes
			// Encoding.GetBytes throw ArgumentNullException.
			AddString(target, null, System.Text.Encoding.UTF8.GetBytes(text));
		}

		public unsafe void AddString(EngineObject target, Charset charset, byte[] text)
		{
			// An empty array pins to a null pointer with byteCount 0; the voString lives on the
			// stack only for this call.
			fixed (byte* bytes = text)
			{
				voString str;
				str.bytes = bytes;
				str.byteCount = text.Length;
				AddStringParameters p;
				p.engine = target.Engine.NativeReference;
				p.target = target.NativeReference;
				p.charset = charset == null ? null : charset.NativeReference;
				p.str = &str;
				Invoke(p.engine, ADD_STRING, &p, (uint)sizeof(AddStringParameters));
			}
		}

		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_IStructuredInput), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
