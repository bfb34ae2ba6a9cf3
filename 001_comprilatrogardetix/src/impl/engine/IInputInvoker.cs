/*
 * Clears a native input object through function 0 of the input interface, sending keepMemory as a
 * byte 1 or 0; a false native result leads to Library.GetError, and the structured and
 * unstructured input invokers derive from it.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling Input interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public class IInputInvoker
	{
		private const int CLEAR = 0;

		private struct ClearParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal byte keepMemory;
		}

		public unsafe void Clear(EngineObject target, bool keepMemory)
		{
			ClearParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.keepMemory = keepMemory ? (byte)1 : (byte)0;
			if (!Library.InvokeBooleanInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IInput), CLEAR, &p, (uint)sizeof(ClearParameters)))
			{
				Library.GetError(p.engine);
			}
		}
	}
}
