/*
 * Sealed wrapper for a native string query. Normalization and matching are done by the engine, and
 * this class exposes only a typed Clone and an internal constructor. ServiceInitializer registers
 * it under VO_StringQuery.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines
    /// <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location of a string in 
    /// the <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> only if the location matches 
    /// both a
    /// normalized substring of string defining the query and the length of the string. A normalized string is a string 
    /// with without upper-case, punctuation and diacritics. These normalization could be sets to false using the
    /// parameters. To be more precise, let the normalized string be
    /// normalize(string). The resulting of the matching the string query above an input unit (without component) 
    /// in the
    /// index is </span><span class="code">
    /// \{
    /// \begin{eqnarray*}
    /// ( f_{normalize(\mathrm{string})}((1.,r2)) )_{span} = (1.,r2)
    /// &amp;\quad&amp;\mbox{if } normalize(\mathrm{item\_label}) \mbox{ starts }
    /// normalize(\mathrm{string}) \\
    /// ( f_{normalize(\mathrm{string})}((0.,0.)) )_{span} = (0.,0.)
    /// &amp;\quad&amp;\mbox{otherwise} \end{eqnarray*} \} </span>
    /// </summary>
	public sealed class StringQuery : Query
	{

		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		new public StringQuery Clone()
		{
			// Hides Query.Clone with the new modifier. The copy comes from EngineObject.Clone
			// through Query.Clone and is narrowed to StringQuery, which throws
			// InvalidCastException if the copy maps to another type.
			return ((StringQuery) base.Clone());
		}

		/// <summary>
		/// Callers outside the assembly cannot build one directly. Construction goes through this
		/// internal constructor with an existing native pointer.
		/// </summary>
		internal unsafe StringQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}
