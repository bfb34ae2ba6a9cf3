using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using com.prilatro.gardetix.engine;

namespace Tests
{
    // The one way tests get an Engine: Engine.Create stays behind its certificate check (the stand-in
    // refuses every certificate), so this builds an Engine around a fresh non-null pointer, which the
    // stand-in keys its objects by and never dereferences.
    public static class TestEngine
    {
        static long next = 0x10000;

        public static Engine New()
        {
            var engine = (Engine)FormatterServices.GetUninitializedObject(typeof(Engine));
            Set(engine, "reference", new System.IntPtr(Interlocked.Add(ref next, 16)));
            Set(engine, "version", Engine.SPECIFICATION_VERSION);
            Set(engine, "NATIVE_VERSION", Engine.SPECIFICATION_VERSION.Value);
            return engine;
        }

        static void Set(Engine engine, string field, object value)
        {
            typeof(Engine).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(engine, value);
        }
    }
}
