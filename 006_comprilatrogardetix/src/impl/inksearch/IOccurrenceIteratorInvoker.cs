/*
 * Invoker used by OccurrenceIterator. Score, search unit and characters share one struct of an
 * engine pointer and a target pointer, while label and input range add further pointers.
 */
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.impl.inksearch
{
	public sealed class IOccurrenceIteratorInvoker : IIteratorInvoker
	{
		/// <summary>
		/// These private values overlap those of the character invoker, where 3 means input range,
		/// so they have meaning only inside this class.
		/// </summary>
		private const int GET_LABEL = 2;
		private const int GET_SCORE = 3;
		private const int GET_INPUT_RANGE = 4;
		private const int GET_SEARCH_UNIT = 5;
		private const int GET_CHARACTERS = 6;

		private struct GetScoreSearchUnitOccurrenceCharacterIteratorParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
		}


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

		public IOccurrenceIteratorInvoker(){}
	}
}
