/*
 * Invoker used by OccurrenceCharacterIterator. It extends IIteratorInvoker with label and
 * input-range constants and their parameter structs, whose fields keep declaration order because
 * C# structs default to sequential layout.
 */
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

		public IOccurrenceCharacterIteratorInvoker(){}
	}
}
