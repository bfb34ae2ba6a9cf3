/*
 * Asks the native VO_IDigitalTextMatcher interface whether a string matches the target, sending
 * the text as a pinned byte buffer with an optional charset.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IDigitalTextMatcherInvoker {
    private const int MATCHES = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct MatchesParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }

    public bool Matches(EngineObject target, string str) {
        // The string is encoded as UTF-8 and paired with a null charset; a null string makes
        // GetBytes throw ArgumentNullException.
        return Matches(target, null, System.Text.Encoding.UTF8.GetBytes(str));
    }

    public unsafe bool Matches(EngineObject target, Charset charset, byte[] str) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_IDigitalTextMatcher);
        // Pinning keeps s.bytes valid while native code reads it; s lives on the stack and p.str
        // points to it, so both must stay inside this block.
        fixed (byte* b = str) {
            voString s;
            s.bytes = b;
            s.byteCount = str.Length;
            MatchesParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.charset = charset == null ? null : charset.NativeReference;
            p.str = &s;
            bool matches = Library.InvokeBooleanInterfaceFunction(engine, iface, MATCHES, &p, (uint)sizeof(MatchesParameters));
            // A false result is passed to GetError before it is returned.
            if (!matches) Library.GetError(engine);
            return matches;
        }
    }
}

}
