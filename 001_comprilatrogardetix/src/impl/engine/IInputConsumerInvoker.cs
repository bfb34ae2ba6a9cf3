namespace com.prilatro.gardetix.impl.engine
{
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

	}
}
