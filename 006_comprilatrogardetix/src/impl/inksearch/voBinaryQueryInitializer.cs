/*
 * Sequential layout with 8-byte packing fixes the order and alignment of the two query pointers.
 */
using System.Runtime.InteropServices;

namespace com.prilatro.gardetix.impl.inksearch
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct voBinaryQueryInitializer 
    {         
        public unsafe void *   query1;
        public unsafe void *   query2;
    }
}
