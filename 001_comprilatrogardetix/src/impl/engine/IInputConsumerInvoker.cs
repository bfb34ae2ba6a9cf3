/*
 * Links a native input consumer to its input source and clears it: SetSource and GetSource set and
 * read the source object, and Clear resets the consumer, with a flag for keeping its memory.
 * Setters go through Invoke, which calls Library.GetError on failure.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling InputConsumer interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public sealed class IInputConsumerInvoker
	{
		private const int CLEAR = 0;
		private const int SET_SOURCE = 1;
		private const int GET_SOURCE = 2;
		private struct ClearParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			/// <summary>
			/// The native boolean travels as one byte: 1 for true, 0 for false.
			/// </summary>
			internal byte keepMemory;
		}

		private struct SetSourceParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe void* source;
		}

		private struct GetSourceParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
		}


		public unsafe void Clear(EngineObject target, bool keepMemory)
		{
			ClearParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.keepMemory = keepMemory ? (byte)1 : (byte)0;
			Invoke(p.engine, CLEAR, &p, (uint)sizeof(ClearParameters));
		}

		public unsafe void SetSource(EngineObject target, IInput source)
		{
			SetSourceParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			// A null source is sent as a null pointer.
			p.source = source == null ? null : source.NativeReference;
			Invoke(p.engine, SET_SOURCE, &p, (uint)sizeof(SetSourceParameters));
		}

		public unsafe IInput GetSource(EngineObject target)
		{
			GetSourceParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			void* source = (void*)Library.InvokeLongInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IInputConsumer), GET_SOURCE, &p, (uint)sizeof(GetSourceParameters));
			// A null native result consults GetError and, if that returns, yields null.
			if (source == null)
			{
				Library.GetError(p.engine);
				return null;
			}
			// The source's native type code picks its managed class; the result is cast to IInput,
			// so the registered class must implement it.
			return (IInput)EngineObjectFactory.Create(target.Engine, Library.GetType(p.engine, source), source);
		}

		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_IInputConsumer), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
