using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// A custom subset knowledge filter can be used to select the list of characters recognized by a recognizer. You can
/// select all the characters that can be recognized with a custom subset knowledge by calling the method
/// enableAllCharacters() and remove characters from the subset on your need with the methods
/// disableCharacters(). Or you can remove all the characters from the subset with the method
/// disableAllCharacters() and add characters on your need with the methods enableCharacters().
/// </summary>
public sealed class SubsetKnowledge : Resource {
	/// <summary>
    /// The invoker of the engine object API.
    /// </summary>
	private static readonly com.prilatro.gardetix.impl.hwr.ISubsetKnowledgeInvoker iSubsetKnowledgeInvoker = new com.prilatro.gardetix.impl.hwr.ISubsetKnowledgeInvoker(); // final

	/* Statics */

    /// <summary>
    /// Create a new subset knowledge.
    /// </summary>
    /// <param name="engine">The parent engine</param>
    /// <returns>The requested subset knowledge</returns>
    public static unsafe SubsetKnowledge Create(com.prilatro.gardetix.engine.Engine engine) {
        if (engine == null) {
            throw new global::System.NullReferenceException("invalid parent engine: null is not allowed");
        }
        return new SubsetKnowledge(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, (int)com.prilatro.gardetix.impl.hwr.VO_HWR_T.VO_SubsetKnowledge));
    }
    /* Methods */

	/// <summary>
	/// Remove all characters from the subset.
	/// </summary>
    public void DisableAllCharacters() {
        iSubsetKnowledgeInvoker.DisableAllCharacters(this);
	}

	/// <summary>
	/// Add all characters from the recognizer's language supported charset to the subset knowledge.
	/// </summary>
    public void EnableAllCharacters() {
        iSubsetKnowledgeInvoker.EnableAllCharacters(this);
    }

	/// <summary>
	/// Remove a set of characters from the subset.
	/// </summary>
	/// <param name="characters">The list of characters to be removed from the list</param>
	public void DisableCharacters(string characters) {
        iSubsetKnowledgeInvoker.DisableCharacters(this, characters);
    }

	/// <summary>
	/// Remove a set of characters from the subset.
	/// </summary>
	/// <param name="charset">The list's charset</param>
	/// <param name="characters">The list of characters to be removed from the list</param>
    public void DisableCharacters(com.prilatro.gardetix.engine.Charset charset, byte[] characters) {
        iSubsetKnowledgeInvoker.DisableCharacters(this, charset, characters);
    }

	/// <summary>
	/// Add a set of characters to the subset.
	/// </summary>
	/// <param name="characters">The list of characters to be added to the list</param>
    public void EnableCharacters(string characters) {
        iSubsetKnowledgeInvoker.EnableCharacters(this, characters);
    }

	/// <summary>
	/// Add a set of characters to the subset.
	/// </summary>
	/// <param name="charset">The list's charset</param>
	/// <param name="characters">The list of characters to be added to the list</param>
    public void EnableCharacters(com.prilatro.gardetix.engine.Charset charset, byte[] characters) {
        iSubsetKnowledgeInvoker.EnableCharacters(this, charset, characters);
    }
	
    /// <summary>
    /// {@inheritDoc} 
    /// </summary>
    public SubsetKnowledge Clone() {
		return (SubsetKnowledge)base.Clone();
	}

    /* Constructors */

    internal unsafe SubsetKnowledge(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}
