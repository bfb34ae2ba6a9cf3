/*
 * Invoker used by OccurrenceIterator. Score, search unit and characters share one struct of an
 * engine pointer and a target pointer, while label and input range add further pointers.
 */
using com.prilatro.gardetix.engine;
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

		public string GetLabel(EngineObject target)
		{
			return System.Text.Encoding.UTF8.GetString(GetLabel(target, null));
		}

		public unsafe byte[] GetLabel(EngineObject target, Charset charset)
		{
			void* engine = target.Engine.NativeReference;
			void* iface = Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceIterator);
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
			void* iface = Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceIterator);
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

		public unsafe float GetScore(EngineObject target)
		{
			void* engine = target.Engine.NativeReference;
			GetScoreSearchUnitOccurrenceCharacterIteratorParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			float score = Library.InvokeFloatInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceIterator), GET_SCORE, &p, (uint) sizeof(GetScoreSearchUnitOccurrenceCharacterIteratorParameters));
			if (score < 0) Library.GetError(engine);
			return score;
		}

		public unsafe short GetSearchUnit(EngineObject target)
		{
			void* engine = target.Engine.NativeReference;
			GetScoreSearchUnitOccurrenceCharacterIteratorParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			short unit = Library.InvokeShortInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceIterator), GET_SEARCH_UNIT, &p, (uint) sizeof(GetScoreSearchUnitOccurrenceCharacterIteratorParameters));
			if (unit == -1) Library.GetError(engine);
			return unit;
		}

		public unsafe com.prilatro.gardetix.inksearch.OccurrenceCharacterIterator GetOccurrenceCharacters(EngineObject target)
		{
			Engine owner = target.Engine;
			void* engine = owner.NativeReference;
			GetScoreSearchUnitOccurrenceCharacterIteratorParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			void* characters = (void*) Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IOccurrenceIterator), GET_CHARACTERS, &p, (uint) sizeof(GetScoreSearchUnitOccurrenceCharacterIteratorParameters));
			if (characters == null) Library.GetError(engine);
			return (com.prilatro.gardetix.inksearch.OccurrenceCharacterIterator) EngineObjectFactory.Create(owner, Library.GetType(engine, characters), characters);
		}

		public IOccurrenceIteratorInvoker(){}
	}
}
