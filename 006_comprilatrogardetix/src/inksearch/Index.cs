/*
 * Opaque handle to an index, obtained from Indexer.Result. The managed class holds nothing beyond
 * the engine and native pointer, and Clone narrows the EngineObject copy back to Index.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines the result part of an InkSearch.Indexer object.
    /// </summary>
	public sealed class Index : EngineObject
	{
		/// <summary>
		///  Duplicates the recognition result. The clone recognition result will be an independant copy of the original recognition 
		///  result.
		/// </summary>
		/// <returns>An independent copy of the recognition result.</returns>
		public Index Clone()
		{
			return ((Index) base.Clone());
		}

		internal unsafe Index(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}
