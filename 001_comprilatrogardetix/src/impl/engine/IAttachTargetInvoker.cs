/*
 * Calls the native attach-target interface to attach objects to a target, detach them, count them
 * and fetch them by index. Each method fills a small parameter struct on the stack, starting with
 * the engine and target pointers, and passes its address, its size and a function index to the
 * native dispatcher; a failure result leads to Library.GetError.
 */
namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling IAttachTarget interface invoker object.
	/// </summary>
	public sealed class IAttachTargetInvoker
	{

		/// <summary>
		/// Function indices within the native interface; these values and the struct layouts must
		/// stay in step with it.
		/// </summary>
		private const int ATTACH = 0;
		private const int DETACH = 1;
		private const int GET_ATTACHED_COUNT = 2;
		private const int GET_ATTACHED_AT = 3;
		/// <summary>
		/// Shared by Attach and Detach, which differ only in the function index.
		/// </summary>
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

		public unsafe void Attach(EngineObject target, EngineObject obj)
		{
			AttachDetachParameters p;
			// Both calls take the engine from target; obj's own engine is not consulted.
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.obj = obj.NativeReference;
			Invoke(p.engine, ATTACH, &p, (uint)sizeof(AttachDetachParameters));
		}

		public unsafe void Detach(EngineObject target, EngineObject obj)
		{
			AttachDetachParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.obj = obj.NativeReference;
			Invoke(p.engine, DETACH, &p, (uint)sizeof(AttachDetachParameters));
		}

		public unsafe uint GetAttachedCount(EngineObject target)
		{
			GetAttachedCountParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			// A count of -1 is the native failure signal.
			int count = Library.InvokeIntInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IAttachTarget), GET_ATTACHED_COUNT, &p, (uint)sizeof(GetAttachedCountParameters));
			if (count == -1)
			{
				Library.GetError(p.engine);
			}
			return (uint)count;
		}

		public unsafe EngineObject GetAttachedAt(EngineObject target, uint index)
		{
			GetAttachedAtParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			p.index = index;
			void* obj = (void*)Library.InvokeLongInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IAttachTarget), GET_ATTACHED_AT, &p, (uint)sizeof(GetAttachedAtParameters));
			if (obj == null)
			{
				Library.GetError(p.engine);
			}
			// The returned pointer's native type code picks the managed wrapper class through
			// EngineObjectFactory.
			return EngineObjectFactory.Create(target.Engine, Library.GetType(p.engine, obj), obj);
		}

		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_IAttachTarget), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
