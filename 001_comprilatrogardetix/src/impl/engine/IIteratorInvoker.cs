/*
 * Asks the native engine whether an iterator object has run out, and advances it. Both calls send
 * only the engine and target references to the iterator interface, at index 0 or 1.
 */
namespace com.prilatro.gardetix.impl.engine {
	using com.prilatro.gardetix.engine;




	using System.Runtime.CompilerServices;



	public class IIteratorInvoker {



		private const int IS_AT_END = 0;



		private const int NEXT = IS_AT_END + 1;

        private unsafe struct IsAtEndNextParameters {

			internal void* engine;

			internal void* target;

		}


		public unsafe bool IsAtEnd(EngineObject target)
		{
			IsAtEndNextParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			bool atEnd = Library.InvokeBooleanInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IIterator), IS_AT_END, &p, (uint)sizeof(IsAtEndNextParameters));
			// False means either "not at end" or a failure. GetError tells the two apart by
			// throwing only when the engine has recorded an error code, so in the first case false
			// is returned.
			if (!atEnd)
			{
				Library.GetError(p.engine);
			}
			return atEnd;
		}

		public unsafe void Next(EngineObject target)
		{
			IsAtEndNextParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			if (!Library.InvokeBooleanInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IIterator), NEXT, &p, (uint)sizeof(IsAtEndNextParameters)))
			{
				Library.GetError(p.engine);
			}
		}
	}



}
