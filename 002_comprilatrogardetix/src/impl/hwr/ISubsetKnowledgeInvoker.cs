/*
 * Enables or disables characters in a subset knowledge through the native VO_ISubsetKnowledge
 * interface. The four public calls funnel into two private helpers, one for all characters and one
 * for a given character list, and the slot constant chosen by the caller decides whether the
 * native call enables or disables.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ISubsetKnowledgeInvoker {
    /// <summary>
    /// These values are passed straight as the native function slot, so enable and disable share
    /// code and differ only by slot.
    /// </summary>
    private const int DISABLE_ALL_CHARACTERS = 0;
    private const int ENABLE_ALL_CHARACTERS = 1;
    private const int DISABLE_CHARACTERS = 2;
    private const int ENABLE_CHARACTERS = 3;

    /// <summary>
    /// The all-characters calls need only the engine and the target.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct EnableDisableAllCharactersParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct EnableDisableCharactersParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }

    public void DisableAllCharacters(EngineObject target) {
        // Slot 0 clears the subset; the helper sends no character list.
        EnableDisableAll(target, DISABLE_ALL_CHARACTERS);
    }

    public void EnableAllCharacters(EngineObject target) {
        EnableDisableAll(target, ENABLE_ALL_CHARACTERS);
    }

    public void DisableCharacters(EngineObject target, string characters) {
        // Encodes the characters as UTF-8 with a null charset; a null string makes GetBytes throw
        // ArgumentNullException.
        EnableDisable(target, DISABLE_CHARACTERS, null, System.Text.Encoding.UTF8.GetBytes(characters));
    }

    public void DisableCharacters(EngineObject target, Charset charset, byte[] characters) {
        EnableDisable(target, DISABLE_CHARACTERS, charset, characters);
    }

    public void EnableCharacters(EngineObject target, string characters) {
        EnableDisable(target, ENABLE_CHARACTERS, null, System.Text.Encoding.UTF8.GetBytes(characters));
    }

    public void EnableCharacters(EngineObject target, Charset charset, byte[] characters) {
        EnableDisable(target, ENABLE_CHARACTERS, charset, characters);
    }

    /// <summary>
    /// Invokes the given slot with the engine and target only; a false return goes to GetError.
    /// </summary>
    private unsafe void EnableDisableAll(EngineObject target, int index) {
        void* engine = target.Engine.NativeReference;
        EnableDisableAllCharactersParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ISubsetKnowledge), index, &p, (uint)sizeof(EnableDisableAllCharactersParameters))) Library.GetError(engine);
    }

    /// <summary>
    /// Pins the characters, wraps them as a voString and invokes the given slot; for example
    /// EnableCharacters with "xyz" sends 3 bytes to slot 3.
    /// </summary>
    private unsafe void EnableDisable(EngineObject target, int index, Charset charset, byte[] characters) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ISubsetKnowledge);
        // characters must be non-null, since its Length is read inside the pinned block.
        fixed (byte* b = characters) {
            voString s;
            s.bytes = b;
            s.byteCount = characters.Length;
            EnableDisableCharactersParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.charset = charset == null ? null : charset.NativeReference;
            p.str = &s;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, index, &p, (uint)sizeof(EnableDisableCharactersParameters))) Library.GetError(engine);
        }
    }
}

}
