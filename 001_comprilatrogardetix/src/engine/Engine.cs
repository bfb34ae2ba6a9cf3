/*
 * Owns the native engine handle that every EngineObject depends on. Create checks its arguments
 * and builds the engine from a version and certificate bytes. The static constructor fills the
 * version list and the public specification and implementation versions before any of that runs.
 * Dispose destroys the native engine once, after which NativeReference and SpecificationVersion
 * throw and every child object reports Disposed.
 */
#define ENABLE_CHECK_STATE
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    /** The engine. */
    public sealed partial class Engine : System.IDisposable
    {
        public const uint DEFAULT_LIMIT = 128;
        public readonly static Version SPECIFICATION_VERSION;
        public readonly static Version IMPLEMENTATION_VERSION;

        /// <summary>
        /// Holds the Value of each of five versions, from 4.0.0 to 4.2.1, and is filled by the
        /// static constructor.
        /// </summary>
        private static uint[] VALID_VERSIONS;

        static Engine()
        {    
            VALID_VERSIONS = new uint[]{
                    new Version(4, 0, 0).Value,
                    new Version(4, 0, 1).Value,
                    new Version(4, 1, 0).Value,
                    new Version(4, 2, 0).Value,
                    new Version(4, 2, 1).Value
            };
            SPECIFICATION_VERSION = new Version(4, 2, 1);
            IMPLEMENTATION_VERSION = new Version(1, 0, 2);
        }

        public static unsafe void ResetLimit()
        {
            // Calls SetTypeProperty with no engine reference, so it needs no Engine instance.
            Library.SetTypeProperty(null, (int)VO_ENGINE_T.VO_Engine, (int)VO_ENGINE_TPROP.VO_ENGINE_LIMIT, null, 4u);
        }

        /// <summary>
        /// Only null checks happen here; the version and certificate go to the constructor
        /// unchanged.
        /// </summary>
        public static Engine Create(Version version, sbyte[] certificate)
        {
            if (version == null)
            {
                throw new NullReferenceException("invalid version: null is not allowed");
            }
            if (certificate == null)
            {
                throw new NullReferenceException("invalid certificate: null it not allowed");
            }
            return new Engine(version, certificate);
        }

        public static Engine Create(uint major, uint minor, sbyte[] certificate)
        {
            return Create(new Version(major, minor), certificate);
        }

        public static Engine Create(uint major, uint minor, uint revision, sbyte[] certificate)
        {
            return Create(new Version(major, minor, revision), certificate);
        }

        public Version SpecificationVersion
        {
            get
            {
                this.CheckDisposed();
                return this.version;
            }
        }

        public unsafe void Dispose()
        {
            if (!this.Disposed)
            {
                // After this, EngineObject.Disposed is true for every child because it checks the
                // engine, so their own Dispose calls do nothing.
                Library.DestroyEngine(this.reference);
                this.reference = null;
                System.GC.SuppressFinalize(this);
            }
        }

        public unsafe bool Disposed
        {
            get
            {
                return this.reference == null;
            }  
        }

        public unsafe void* NativeReference
        {
            get 
            {
                this.CheckDisposed();
                return this.reference;
            } 
        }

        public unsafe override string ToString()
        {
            if (this.Disposed)
            {
                return "Engine(DISPOSED)";
            }
            return "Engine(" + System.Convert.ToString((uint) this.reference, 16) + ')';
        }

        ~Engine() // finalizer
        {
            this.Dispose();
        }

        /// <summary>
        /// Compiled in only where ENABLE_CHECK_STATE is defined, as it is at the top of this file.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_CHECK_STATE")]
        private unsafe void CheckDisposed()
        {
            if (this.reference == null)
            {
                throw new InvalidStateException("invalid method invocation : object has been disposed of");
            }
        }

        private unsafe Engine(Version version, sbyte[] certificate)
        {
            if (System.Array.IndexOf(VALID_VERSIONS, version.Value) < 0)
            {
                throw new InvalidVersionException("invalid version: " + version);
            }
            this.reference = Library.CreateEngine(version.Value, certificate);
            this.version = version;
            this.NATIVE_VERSION = version.Value;
        }

        private readonly uint NATIVE_VERSION;
        /// <summary>
        /// The value that SpecificationVersion returns.
        /// </summary>
        private readonly Version version;
        private unsafe void* reference;
    }
}
