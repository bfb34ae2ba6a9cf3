/*
 * Turns a native object pointer and its integer type code into a managed EngineObject by looking
 * up a registered class in a static table shared by all callers. When a code is missing, it asks
 * the native library for the type's service name, loads the matching service assembly and runs
 * that assembly's static Initialize method, which is expected to call Register, then looks again.
 * Any type still unknown is wrapped in the Unknown placeholder.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless engine object factory.
	/// </summary>
	public sealed class EngineObjectFactory
	{
		private const int INITIAL_SIZE = 17;
		/// <summary>
		/// Maps int type codes to Type objects; a missing key reads back as null.
		/// </summary>
		private static readonly IDictionary registry = new Hashtable(INITIAL_SIZE);

		internal sealed class Unknown : com.prilatro.gardetix.engine.EngineObject
		{
			internal unsafe Unknown(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
			{
			}
		}

		public static unsafe com.prilatro.gardetix.engine.EngineObject Create(com.prilatro.gardetix.engine.Engine engine, int type, void* reference)
		{
			Type concrete = (Type)registry[type];

			if (concrete == null)
			{
				/* load a service initializer */
				string voTypeAsUTF8 = Marshal.PtrToStringAnsi(Library.voTypeToServiceName(engine.NativeReference, type));
				// A null native pointer gives a null name, which skips loading; otherwise the name
				// is lowercased with the invariant culture, so "Text" leads to the assembly
				// com.prilatro.gardetix.text.
				string serviceName = voTypeAsUTF8 == null ? null : voTypeAsUTF8.ToLower(CultureInfo.InvariantCulture);
				if (serviceName != null)
				{
					Assembly engineAssembly = null;
					// A missing or failing service assembly is not an error here; the object then
					// falls back to Unknown.
					try
					{
						engineAssembly = Assembly.Load("com.prilatro.gardetix." + serviceName);
					}
					catch (Exception)
					{
					}
					if (engineAssembly != null)
					{
						/* data -> com.prilatro.gardetix.impl.data.ServiceInitailizer */
						string className = "com.prilatro.gardetix.impl." + serviceName + ".ServiceInitializer";
						try
						{
							Type klass = engineAssembly.GetType(className);
							MethodInfo initTable = klass.GetMethod("Initialize", BindingFlags.Static | BindingFlags.Public | BindingFlags.ExactBinding);
							initTable.Invoke(klass, null);
							concrete = (Type)registry[type];
						}
						catch (Exception)
						{
						}
					}
				}
			}
			if (concrete == null)
			{
				return new Unknown(engine, reference);
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.ExactBinding;
			// Registered classes need a non-public instance constructor taking exactly (Engine,
			// void*); the pointer is passed boxed as an IntPtr.
			ConstructorInfo constructor = concrete.GetConstructor(flags, null, new Type[] {typeof(com.prilatro.gardetix.engine.Engine), typeof(void*)}, null);
			return (com.prilatro.gardetix.engine.EngineObject) constructor.Invoke(new object[] {engine, new IntPtr(reference)});
		}

		public static void Register(int type, Type concrete)
		{
			registry[type] = concrete;
		}
		private EngineObjectFactory()
		{
		}
	}
}
