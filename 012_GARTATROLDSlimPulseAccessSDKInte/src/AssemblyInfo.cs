using System.Runtime.CompilerServices;

// 011 calls PulseNativeAPI and the static wrappers directly.
[assembly: InternalsVisibleTo("GARTATRO.LDSlim.PulseAccessSDK")]
