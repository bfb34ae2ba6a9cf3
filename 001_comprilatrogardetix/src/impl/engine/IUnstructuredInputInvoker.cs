namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling UnstructuredInput interface invoker object.
	/// 
	/// @since 2.8
	/// </summary>
	public class IUnstructuredInputInvoker : IInputInvoker
	{
	}
}
