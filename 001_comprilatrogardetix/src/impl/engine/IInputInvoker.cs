namespace com.prilatro.gardetix.impl.engine
{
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
	}
}
