/*
 * Single-pointer struct with fixed sequential layout and 8-byte packing.
 */
using System.Runtime.InteropServices;

namespace com.prilatro.gardetix.impl.inksearch
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct voVocabularyQueryInitializer 
    {         
        public unsafe void *   vocabulary;
    }
}
