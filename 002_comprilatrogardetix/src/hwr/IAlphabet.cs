using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// <see cref="IEngineObject"/> providing access to all symbols available in an <see cref="AlphabetKnowledge"/>.
/// </summary>
public interface IAlphabet : com.prilatro.gardetix.engine.IEngineObject, global::System.IDisposable {
	/* Properties */

	/// <summary>
	/// Get the number of symbols available in the alphabet knowledge.
	/// </summary>
	/// <returns>The number of symbols available.</returns>
	uint SymbolCount {
	    get;
	}

	/* Methods */

	/// <summary>
	/// Get a copy of a symbol from the alphabet knowledge at a given index.
	/// </summary>
	/// <param name="index">The index of the desired symbol</param>
	/// <returns>The desired symbol or null if index is out of bounds</returns>
	string GetSymbolAt(uint index);

	/// <summary>
	/// Get a copy of a symbol from the alphabet knowledge at a given index.
	/// </summary>
	/// <param name="index">The index of the desired symbol</param>
	/// <param name="charset">The charset of the desired symbol</param>
	/// <returns>The desired symbol or null if the index is out of bounds</returns>
	byte[] GetSymbolAt(uint index, com.prilatro.gardetix.engine.Charset charset);
}

}
