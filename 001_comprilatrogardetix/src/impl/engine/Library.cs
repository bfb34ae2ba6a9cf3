/*
 * Loads the native engine library and wraps its C entry points for the managed engine classes.
 * Most wrappers call one native function, test its failure value (null, false, -1 or
 * INVALID_REFERENCE), then call GetError. GetError reads the engine's error code and throws what
 * ExceptionFactory builds. Objects are streamed through pairs of delegates, and a ReadWriteStub
 * records any stream exception so it becomes the cause of the thrown error. Because the class has
 * an explicit static constructor, it runs before any member is used, so services are initialized
 * before the first call.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.InteropServices;

	using Microsoft.Win32;

	using System.IO;



	public sealed class Library {



		/// <summary>
		/// Compared against voAcquireObject's result. It holds the pointer value uint.MaxValue, and
		/// casting it back to uint gives uint.MaxValue, which the stream callbacks return on
		/// failure.
		/// </summary>
		public static readonly unsafe void* INVALID_REFERENCE;



		/// <summary>
		/// The static field keeps the unloader, and with it the loaded module handle, reachable for
		/// as long as this class is.
		/// </summary>
		private static LibraryUnloader unloader;



		/// <summary>
		/// Initialize services and load the native library.
		/// </summary>
		static unsafe Library() {

			INVALID_REFERENCE = unchecked((void*)uint.MaxValue);

			ServiceInitializer.Initialize();

			// The path comes from a per-user registry key. If the key is missing, nothing is
			// preloaded, and the DllImport declarations locate GardeTixEngine.dll by the normal
			// search when first called.
			RegistryKey library = Registry.CurrentUser.OpenSubKey("Software\\Vision Objects\\GardeTix Engine\\Library");

			if (library != null) {

				// A key without a Path value falls back to the bare file name.
				void* handle = LoadLibrary((string)library.GetValue("Path", "GardeTixEngine.dll"));

				library.Close();

				// LoadLibrary returns null on failure, which is reported as DllNotFoundException.
				if (handle == null) {

					throw new System.DllNotFoundException("unable to find the native GardeTixEngine library");

				}

				unloader = new LibraryUnloader(handle);

			}

		}



#region Invoke

		/// <summary>
		/// These entry points all call function index of the interface at address with parameters
		/// as a raw block of sizeOfParameters bytes. They differ only in return type.
		/// </summary>
		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeVoidInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe void InvokeVoidInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		/// <summary>
		/// U1 reads the native return value as a one-byte boolean instead of the default four-byte
		/// Win32 BOOL.
		/// </summary>
		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeBooleanInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		public static extern unsafe bool InvokeBooleanInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeByteInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe byte InvokeByteInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeShortInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe short InvokeShortInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeIntInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe int InvokeIntInterfaceFunction(void* engine, void* address,int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeLongInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe long InvokeLongInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeFloatInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe float InvokeFloatInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

		

		[DllImport("GardeTixEngine.dll", EntryPoint = "voInvokeDoubleInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]

		public static extern unsafe double InvokeDoubleInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters);		



#endregion



#region Types

		[DllImport("GardeTixEngine.dll", EntryPoint = "voTypeToServiceName", CallingConvention = CallingConvention.Cdecl)]

		internal static extern unsafe System.IntPtr voTypeToServiceName(void* engine, int type);		

#endregion



#region Utils

		[DllImport("GardeTixEngine.dll", EntryPoint = "voDelegateToFunctionPointer", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voDelegateToFunctionPointer(System.Delegate d);



		/// <summary>
		/// The returned pointer is only usable while d stays reachable. IRunnableInvoker keeps its
		/// delegate alive with GC.KeepAlive for this reason.
		/// </summary>
		public static unsafe void* GetFunctionPointerForDelegate(System.Delegate d) {

			return voDelegateToFunctionPointer(d);

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voIsAuthorized", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voIsAuthorized(void* engine, int arg1, int arg2);



		public static unsafe bool IsAuthorized(void* engine, int arg1, int arg2) {

			return voIsAuthorized(engine, arg1, arg2);

		}



#endregion



		/// <summary>
		/// Passes null to GetError, so the error code is read without an engine reference.
		/// </summary>
		public static unsafe void DestroyEngine(void* engine) {

			bool destroyed = voDestroyEngine(engine);

			if (!destroyed) {
				GetError(null);
			}

		}



		/// <summary>
		/// Marshaled by address: a pointer to the certificate bytes and their count.
		/// </summary>
		private struct voCertificate {

			internal unsafe sbyte* bytes;

			internal uint length;

		}



		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]

		private static extern unsafe void* LoadLibrary(string dllname);



		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]

		private static extern unsafe void* FreeLibrary(void* handle);



		[DllImport("GardeTixEngine.dll", EntryPoint = "voCreateEngine", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voCreateEngine(uint version, voCertificate* certificate, void* options);



		/// <summary>
		/// The certificate is pinned only during voCreateEngine, and its array length becomes the
		/// byte count. A null engine means creation failed; the error is then read with a null
		/// engine, since none exists.
		/// </summary>
		public static unsafe void* CreateEngine(uint version, sbyte[] certificate) {

			fixed (sbyte* bytes = certificate) {

				voCertificate voCertificate;
				voCertificate.bytes = bytes;
				voCertificate.length = (uint)certificate.Length;
				void* engine = voCreateEngine(version, &voCertificate, null);
				if (engine == null) {
					GetError(null);
				}
				return engine;
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voDestroyEngine", CallingConvention = CallingConvention.Cdecl)]

		[return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voDestroyEngine(void* engine);



		[DllImport("GardeTixEngine.dll", EntryPoint = "voGetError", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe int voGetError(void* engine);



		/// <summary>
		/// An error code of 0 means no error, and this returns normally, so the caller goes on to
		/// return its own result. Any other code throws the exception ExceptionFactory.Create
		/// builds for it.
		/// </summary>
		public static unsafe void GetError(void* engine) {

			int errorCode = voGetError(engine);

			if (errorCode != 0) {
				throw ExceptionFactory.Create(errorCode);
			}

		}



		/// <summary>
		/// The other overloads make the same zero check but pass a message, a cause, or both to the
		/// factory.
		/// </summary>
		public static unsafe void GetError(void* engine, string message) {

			int errorCode = voGetError(engine);

			if (errorCode != 0) {
				throw ExceptionFactory.Create(errorCode, message);
			}


		}



		public static unsafe void GetError(void* engine, System.Exception cause) {

			int errorCode = voGetError(engine);

			if (errorCode != 0) {
				throw ExceptionFactory.Create(errorCode, cause);
			}

		}



		public static unsafe void GetError(void* engine, string message, System.Exception cause) {

			int errorCode = voGetError(engine);

			if (errorCode != 0) {
				throw ExceptionFactory.Create(errorCode, message, cause);
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voGetInterface", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voGetInterface(void* engine, int iface);

		

		// A string comes back in two calls: the first sets its byte count, the second fills its bytes.
		public static unsafe byte[] InvokeStringInterfaceFunction(void* engine, void* address, int index, void* parameters, uint sizeOfParameters, voString* str) {
			if (!InvokeBooleanInterfaceFunction(engine, address, index, parameters, sizeOfParameters)) GetError(engine);
			// The array is sized from str->byteCount as the first call left it, and pinned only
			// while the second call fills it.
			byte[] bytes = new byte[str->byteCount];
			fixed (byte* b = bytes) {
				str->bytes = b;
				if (!InvokeBooleanInterfaceFunction(engine, address, index, parameters, sizeOfParameters)) GetError(engine);
			}
			return bytes;
		}

		public static unsafe void* GetInterface(void* engine, int iface) {

			void* @interface = voGetInterface(engine, iface);

			// A null interface pointer is the failure signal.
			if (@interface == null) {
				GetError(engine);
			}

			return @interface;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voImplements", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe int voImplements(void* engine, int type, int iface);



		/// <summary>
		/// Three-way result: 1 is true and -1 is an error. Any other value, such as 0, returns
		/// false without checking for an error.
		/// </summary>
		public static unsafe bool Implements(void* engine, int type, int iface) {

			int res = voImplements(engine, type, iface);

			if (res == -1) {
				GetError(engine);
			}

			return res == 1;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voIsCompatible", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe int voIsCompatible(void* engine, int type1, int type2);



		/// <summary>
		/// Same result convention as Implements.
		/// </summary>
		public static unsafe bool IsCompatible(void* engine, int type1, int type2) {

			int res = voIsCompatible(engine, type1, type2);

			if (res == -1) {
				GetError(engine);
			}

			return res == 1;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voGetTypeProperty", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voGetTypeProperty(void* engine, int type, int property, void* address, uint size);



		/// <summary>
		/// The caller passes a buffer of size bytes at address for the native side. A false return
		/// is the failure signal.
		/// </summary>
		public static unsafe void GetTypeProperty(void* engine, int type, int property, void* address, uint size) {

			bool gotProperty = voGetTypeProperty(engine, type, property, address, size);

			if (!gotProperty) {
				GetError(engine);
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voSetTypeProperty", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voSetTypeProperty(void* engine, int type, int property, void* address, uint size);



		/// <summary>
		/// Reads the new value from the caller's buffer at address, size bytes long. False means
		/// failure.
		/// </summary>
		public static unsafe void SetTypeProperty(void* engine, int type, int property, void* address, uint size) {

			bool setProperty = voSetTypeProperty(engine, type, property, address, size);

			if (!setProperty) {
				GetError(engine);
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voCreateObject", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voCreateObject(void* engine, int type);



		public static unsafe void* CreateObject(void* engine, int type) {

			void* obj = voCreateObject(engine, type);

			// A null object pointer is the failure signal.
			if (obj == null) {
				GetError(engine);
			}

			return obj;

		}



		private delegate bool voNotifyProgressFunc(uint amountDone, uint amountToDo, com.prilatro.gardetix.engine.Progress progress);



		[DllImport("GardeTixEngine.dll", EntryPoint = "voCreateObjectEx", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voCreateObjectEx(void* engine, int type, void* address, uint size);



		/// <summary>
		/// Same as CreateObject, but also passes an initializer block of size bytes.
		/// </summary>
		public static unsafe void* CreateObject(void* engine, int type, void* initializer, uint size) {

			void* obj = voCreateObjectEx(engine, type, initializer, size);

			if (obj == null) {
				GetError(engine);
			}

			return obj;

		}



		private unsafe delegate uint voReadFunc(void* buffer, uint bufferLength, StreamRead streamRead);



		private delegate int StreamRead(byte[] buffer, int offset, int count);



		/// <summary>
		/// Adapts a managed stream delegate to the native buffer callbacks. A fresh stub is made
		/// for each load or store, so InnerException belongs to that one call.
		/// </summary>
		private sealed class ReadWriteStub {

			private System.Exception innerException;



			internal System.Exception InnerException {

				get {

					return innerException;

				}

			}



			/// <summary>
			/// Reads up to bufferLength bytes into a managed array, then copies only the bytes
			/// actually read to the native buffer. For example, 4096 requested and 100 read copies
			/// 100 bytes and returns 100; end of stream returns 0.
			/// </summary>
			internal unsafe uint readFunc(void* buffer, uint bufferLength, StreamRead streamRead) {

				try {

					byte[] array = new byte[bufferLength];

					int length = streamRead(array, 0, (int)bufferLength);

					Marshal.Copy(array, 0, new System.IntPtr(buffer), length);

					return (uint)length;

				} catch (System.Exception cause) {

					// Catches the exception here instead of letting it pass through native frames.
					// It is stored, and uint.MaxValue is returned so the native side sees a
					// failure.
					innerException = cause;

					return (uint) INVALID_REFERENCE;

				}

			}



			/// <summary>
			/// Copies all bufferLength bytes out of native memory and writes them in one call. The
			/// full length is reported as written once Write returns.
			/// </summary>
			internal unsafe uint writeFunc(void* buffer, uint bufferLength, StreamWrite streamWrite) {

				try {

					byte[] array = new byte[bufferLength];

					Marshal.Copy(new System.IntPtr(buffer), array, 0, (int)bufferLength);

					streamWrite(array, 0, (int)bufferLength);

					return bufferLength;

				} catch (System.Exception cause) {

					innerException = cause;

					return (uint) INVALID_REFERENCE;

				}

			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voLoadObject", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voLoadObject(void* engine, voReadFunc readFunc, StreamRead streamRead);

		/// <summary>
		/// stream.Read is wrapped in a delegate that voLoadObject hands back to readFunc on each
		/// read. On a null result, a recorded stream exception supplies both message and cause;
		/// otherwise the engine's own error code is used.
		/// </summary>
		public static unsafe void* LoadObject(void* engine, Stream stream) {

			StreamRead read = new StreamRead(stream.Read);

			ReadWriteStub readWriteStub = new ReadWriteStub();

			voReadFunc readFunc = new voReadFunc(readWriteStub.readFunc);

			void* obj = voLoadObject(engine, readFunc, read);

			if (obj == null) {

				if (readWriteStub.InnerException != null) {
					GetError(engine, readWriteStub.InnerException.Message, readWriteStub.InnerException);
				} else {
					GetError(engine);
				}

			}

			return obj;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voMakeObject", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voMakeObject(void* engine, void* data, uint size);



		/// <summary>
		/// Builds an object from length bytes at data. Null is the failure signal.
		/// </summary>
		public static unsafe void* MakeObject(void* engine, void* data, uint length) {

			void* obj = voMakeObject(engine, data, length);

			if (obj == null) {
				GetError(engine);
			}

			return obj;

		}



		private unsafe delegate uint voWriteFunc(void* buffer, uint bufferLength, StreamWrite streamWrite);

		private delegate void StreamWrite(byte[] buffer, int offset, int count);

		[DllImport("GardeTixEngine.dll", EntryPoint = "voStoreObject", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voStoreObject(void* engine, void* obj, voWriteFunc writeFunc, StreamWrite streamWrite, uint options);

		

		/// <summary>
		/// Mirror of LoadObject: stream.Write is called once per native write, and a failed store
		/// prefers the recorded stream exception over the bare engine error.
		/// </summary>
		public static unsafe void StoreObject(void* engine, void* obj, Stream stream, uint options) {

			StreamWrite write = new StreamWrite(stream.Write);

			ReadWriteStub readWriteStub = new ReadWriteStub();

			voWriteFunc writeFunc = new voWriteFunc(readWriteStub.writeFunc);

			bool stored = voStoreObject(engine, obj, writeFunc, write, options);

			if (!stored) {

				if (readWriteStub.InnerException != null) {

					GetError(engine, readWriteStub.InnerException.Message, readWriteStub.InnerException);

				} else {

					GetError(engine);

				}

				

			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voAcquireObject", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe void* voAcquireObject(void* engine, void* obj);



		/// <summary>
		/// Unlike the other object wrappers, this one signals failure with INVALID_REFERENCE, not
		/// null.
		/// </summary>
		public static unsafe void* AcquireObject(void* engine, void* obj) {

			void* @ref = voAcquireObject(engine, obj);

			if (@ref == INVALID_REFERENCE) {
				GetError(engine);
			}

			return @ref;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voReleaseObject", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voReleaseObject(void* engine, void* obj);



		/// <summary>
		/// A false result from voReleaseObject is the failure signal.
		/// </summary>
		public static unsafe void ReleaseObject(void* engine, void* obj) {

			bool released = voReleaseObject(engine, obj);

			if (!released) {
				GetError(engine);
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voIsSame", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe int voIsSame(void* engine, void* obj1, void* obj2);



		/// <summary>
		/// 1 means the same object and -1 means an error. Any other value returns false.
		/// </summary>
		public static unsafe bool IsSame(void* engine, void* obj1, void* obj2) {

			int res = voIsSame(engine, obj1, obj2);

			if (res == -1) {
				GetError(engine);
			}

			return res == 1;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voGetType", CallingConvention = CallingConvention.Cdecl)]

		private static extern unsafe int voGetType(void* engine, void* obj);



		/// <summary>
		/// -1 is the failure signal; any other value is returned as the type.
		/// </summary>
		public static unsafe int GetType(void* engine, void* obj) {

			int type = voGetType(engine, obj);

			if (type == -1) {
				GetError(engine);
			}

			return type;

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voGetProperty", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voGetProperty(void* engine, void* obj, int property, void* address, uint size);

		public static unsafe void GetProperty(void* engine, void* obj, int property, void* address, uint size) {

			bool gotProperty = voGetProperty(engine, obj, property, address, size);

			if (!gotProperty) {
				GetError(engine);
			}

		}



		[DllImport("GardeTixEngine.dll", EntryPoint = "voSetProperty", CallingConvention = CallingConvention.Cdecl)]

		 [return: MarshalAs(UnmanagedType.U1)]

		private static extern unsafe bool voSetProperty(void* engine, void* obj, int property, void* address, uint size);



		public static unsafe void SetProperty(void* engine, void* obj, int property, void* address, uint size) {

			bool setProperty = voSetProperty(engine, obj, property, address, size);

			if (!setProperty) {
				GetError(engine);
			}

		}



		/// <summary>
		/// When collected, its finalizer passes the stored handle to FreeLibrary. Only the static
		/// unloader field refers to it.
		/// </summary>
		private sealed class LibraryUnloader {

			private unsafe void* handle;



			internal unsafe LibraryUnloader(void* handle) {

				this.handle = handle;

			}

			unsafe ~LibraryUnloader() {

				if (handle != null) {

					FreeLibrary(handle);

				}

			}

		}

		

		/// <summary>
		/// Private, so the class cannot be instantiated; every member is static.
		/// </summary>
		private Library() {

		}

	}

}
