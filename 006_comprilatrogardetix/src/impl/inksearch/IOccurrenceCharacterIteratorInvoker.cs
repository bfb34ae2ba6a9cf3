/*
 * Invoker used by OccurrenceCharacterIterator. It extends IIteratorInvoker with label and
 * input-range constants and their parameter structs, whose fields keep declaration order because
 * C# structs default to sequential layout.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.impl.inksearch
{
	public sealed class IOccurrenceCharacterIteratorInvoker : IIteratorInvoker
	{
		private const int GET_LABEL = 2;
		private const int GET_INPUT_RANGE = 3;


		/// <summary>
		/// Engine and target pointers come first, followed by a pointer to the range record.
		/// </summary>
		private struct GetInputRangeParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
				internal unsafe voInputRange* range;
		}

	    private struct GetLabelParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
				internal unsafe void * charset;
				internal unsafe voString* label;
		}

		public string GetLabel(EngineObject target)
		{
			return System.Text.Encoding.UTF8.GetString(GetLabel(target, null));
		}

		public unsafe byte[] GetLabel(EngineObject target, Charset charset)
		{
			void* engine = target.Engine.NativeReference;
			void* iface = Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceCharacterIterator);
			voString label = new voString();
			GetLabelParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			p.charset = charset == null ? null : charset.NativeReference;
			p.label = &label;
			return Library.InvokeStringInterfaceFunction(engine, iface, GET_LABEL, &p, (uint)sizeof(GetLabelParameters), &label);
		}

		public unsafe voInputRangeElement[] GetInputRange(EngineObject target)
		{
			void* engine = target.Engine.NativeReference;
			void* iface = Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceCharacterIterator);
			voInputRange range = new voInputRange();
			GetInputRangeParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			p.range = &range;
			if (!Library.InvokeBooleanInterfaceFunction(engine, iface, GET_INPUT_RANGE, &p, (uint) sizeof(GetInputRangeParameters))) Library.GetError(engine);
			voInputRangeElement[] elements = new voInputRangeElement[range.count];
			fixed (voInputRangeElement* e = elements)
			{
				range.elements = e;
				if (!Library.InvokeBooleanInterfaceFunction(engine, iface, GET_INPUT_RANGE, &p, (uint) sizeof(GetInputRangeParameters))) Library.GetError(engine);
			}
			return elements;
		}

		public IOccurrenceCharacterIteratorInvoker(){}
	}
}
