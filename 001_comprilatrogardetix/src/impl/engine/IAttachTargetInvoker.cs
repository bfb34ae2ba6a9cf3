namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling IAttachTarget interface invoker object.
	/// </summary>
	public sealed class IAttachTargetInvoker
	{

		private const int ATTACH = 0;
		private const int DETACH = 1;
		private const int GET_ATTACHED_COUNT = 2;
		private const int GET_ATTACHED_AT = 3;
		private struct AttachDetachParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe void* obj;
		}

		private struct GetAttachedCountParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
		}
		private struct GetAttachedAtParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal uint index;
		}
	}
}
