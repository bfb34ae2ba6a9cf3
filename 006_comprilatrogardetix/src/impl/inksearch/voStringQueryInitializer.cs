/*
 * Fixed sequential layout: two pointers, then three one-byte fields. Reordering the fields or
 * changing a field's type changes the layout the struct describes.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.inksearch
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct voStringQueryInitializer 
    {         
        public unsafe void *   charset;
        public unsafe voString *   str;
        public byte        matchCase;
        public byte        matchAccent;
        public byte        interpretWildcards;
    }
}
