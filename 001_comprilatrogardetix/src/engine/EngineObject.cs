/*
 * Base wrapper that pairs a native object reference with the Engine that owns it; every typed
 * engine object derives from it. Static Load reads a native object from a stream or file, and
 * EngineObjectFactory picks the subclass from the type the library reports; Store writes the
 * object back. Engine and NativeReference both go through CheckDisposed, so a wrapper is unusable
 * once it or its parent engine is disposed. Clone asks the library for another reference to the
 * same native object, and Dispose or the finalizer releases this wrapper's reference once.
 */
#define ENABLE_CHECK_STATE
using com.prilatro.gardetix.impl.engine;
using System;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// Subclasses get a native reference only through the protected internal constructor, and they
    /// add behaviour by passing themselves to static invoker objects.
    /// </summary>
    public abstract class EngineObject : IEngineObject, System.IDisposable, System.ICloneable
    {
        public const int DEFAULT_USER_LIMIT = 128;

        /// <summary>
        /// Parent engine. Dispose sets it to null, and it is one of the three conditions that
        /// Disposed checks.
        /// </summary>
        private Engine engine;
        /// <summary>
        /// Native handle of this object. It is never null after construction, and Dispose nulls it
        /// so that a second Dispose or the finalizer does nothing.
        /// </summary>
        private unsafe void* reference;

        /// <summary>
        /// Calls SetTypeProperty with fixed arguments against this engine's native reference,
        /// whereas Engine.ResetLimit calls it with a null engine reference. A disposed engine makes
        /// NativeReference throw InvalidStateException first.
        /// </summary>
        public unsafe static void ResetUserLimit(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invald engine: null is not allowed");
            }
            com.prilatro.gardetix.impl.engine.Library.SetTypeProperty(engine.NativeReference, (int)VO_ENGINE_T.VO_EngineObject, (int)VO_ENGINEOBJECT_TPROP.VO_USER_OBJ_LIMIT, null, 4u);
        }

        /// <summary>
        /// All checks run before any native call. The stream is not closed here, so the caller
        /// keeps ownership of it.
        /// </summary>
        public unsafe static EngineObject Load(Engine engine, System.IO.Stream stream)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            if (stream == null)
            {
                throw new System.NullReferenceException("invalid stream: null is not allowed");
            }
            if (!stream.CanRead)
            {
                throw new System.ArgumentException("invalid stream: cannot read");
            }
            void* engine_reference = engine.NativeReference;
            // The library reads the object and then reports its type, so the factory can build the
            // matching wrapper subclass around this same reference.
            void* object_reference = com.prilatro.gardetix.impl.engine.Library.LoadObject(engine_reference, stream);
            int type = com.prilatro.gardetix.impl.engine.Library.GetType(engine_reference, object_reference);
            return com.prilatro.gardetix.impl.engine.EngineObjectFactory.Create(engine, type, object_reference);
        }

        /// <summary>
        /// Opens the file read-only and closes it in the finally block, whether loading succeeds or
        /// throws. A missing file raises the FileStream exception before the engine reference is
        /// read.
        /// </summary>
        public static EngineObject Load(Engine engine, string path)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            if (path == null)
            {
                throw new System.NullReferenceException("invalid path: null is not allowed");
            }
            if (path.Length == 0)
            {
                throw new System.ArgumentException("invalid path: empty string is not allowed");
            }
            System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            try
            {
                return Load(engine, stream);
            }
            finally
            {
                stream.Close();
            }
        }

        public void Store(System.IO.Stream stream)
        {
            this.Store(stream, StoringOptions.DEFAULT);
        }

        public unsafe void Store(System.IO.Stream stream, StoringOptions storingOptions)
        {
            if (stream == null)
            {
                throw new System.NullReferenceException("invalid stream: null is not allowed");
            }
            if (!stream.CanWrite)
            {
                throw new System.ArgumentException("invalid stream: cannot write");
            }
            // The options reach the library as their raw unsigned value. If this object or its
            // engine is disposed, this.Engine and this.NativeReference throw
            // InvalidStateException.
            com.prilatro.gardetix.impl.engine.Library.StoreObject(this.Engine.NativeReference, this.NativeReference, stream, (uint)storingOptions);
        }

        public void Store(string path)
        {
            this.Store(path, StoringOptions.DEFAULT);
        }

        public unsafe void Store(string path, StoringOptions storingOptions)
        {
            if (path == null)
            {
                throw new System.NullReferenceException("invalid path: null is not allowed");
            }
            if (path.Length == 0)
            {
                throw new System.ArgumentException("invalid path: empty string is not allowed");
            }
            // FileMode.Create replaces an existing file, so any previous contents are gone as soon
            // as the stream opens.
            System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            try
            {
                com.prilatro.gardetix.impl.engine.Library.StoreObject(this.Engine.NativeReference, this.NativeReference, stream, (uint)storingOptions);
            }
            finally
            {
                stream.Close();
            }
        }

        public Engine Engine
        {
            get
            {
                this.CheckDisposed();
                return this.engine;
            }
        }

        /// <summary>
        /// Raw pointer for Library calls. It is guarded like Engine, so a released handle is never
        /// returned from here.
        /// </summary>
        public unsafe void* NativeReference
        {
            get
            {
                this.CheckDisposed();
                return this.reference;
            }
        }

        /// <summary>
        /// Releases the object through the parent's native reference, so the release only happens
        /// while the engine is alive. If the engine was disposed first, Disposed is already true
        /// and this does nothing. Nulling both fields makes repeated calls and the finalizer
        /// no-ops.
        /// </summary>
        public unsafe void Dispose()
        {
            if (!this.Disposed)
            {
                void* engine_reference = this.engine.NativeReference;
                com.prilatro.gardetix.impl.engine.Library.ReleaseObject(engine_reference, this.reference);
                this.engine = null;
                this.reference = null;
                System.GC.SuppressFinalize(this);
            }
        }

        public unsafe bool Disposed
        {
            get
            {
                // True when either this wrapper or its parent engine has been disposed, so an
                // object never appears usable after its engine is gone.
                return this.engine == null || this.reference == null || this.engine.Disposed;
            }
        }

        /// <summary>
        /// The same wrapper returns true at once. Otherwise both wrappers must share a parent
        /// engine before the library compares the two native references. Reading other.Engine runs
        /// the check on other too, so a disposed other throws InvalidStateException instead of
        /// returning false.
        /// </summary>
        public unsafe bool IsSame(EngineObject other)
        {
            this.CheckDisposed();
            if (this == other)
            {
                return true;
            }
            return other != null && this.engine == other.Engine && com.prilatro.gardetix.impl.engine.Library.IsSame(this.engine.NativeReference, this.reference, other.NativeReference);
        }

        public unsafe override string ToString()
        {
            string name = this.GetType().Name;
            // The capacity is only a starting size, and the builder grows as needed.
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(name.Length + 17);
            buffer.Append(name);
            if (this.Disposed)
            {
                buffer.Append("(DISPOSED)");
            }
            else
            {
                buffer.Append('(');
                // Convert.ToString with base 16 writes lowercase hex without a prefix. For
                // example, a Charset with engine reference 16 and object reference 255 prints
                // "Charset(10,ff)".
                buffer.Append(System.Convert.ToString((uint)this.engine.NativeReference, 16));
                buffer.Append(',');
                buffer.Append(System.Convert.ToString((uint)this.reference, 16));
                buffer.Append(')');
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Sealed so that subclasses keep identity semantics. Two wrappers of the same native
        /// object, such as a clone and its source, are not Equal; IsSame asks the library instead.
        /// </summary>
        public sealed override bool Equals(object other)
        {
            return this == other;
        }

        /// <summary>
        /// Uses the identity hash so that it agrees with the identity-based Equals.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// MemberwiseClone keeps the runtime type and the engine field. The reference is then
        /// replaced with one from AcquireObject, so the original and the clone each hold their own
        /// reference and can be disposed separately.
        /// </summary>
        public unsafe object Clone()
        {
            this.CheckDisposed();
            EngineObject clone = (EngineObject) this.MemberwiseClone();
            clone.reference = com.prilatro.gardetix.impl.engine.Library.AcquireObject(this.engine.NativeReference, this.reference);
            return clone;
        }

        /// <summary>
        /// A null engine throws NullReferenceException and a null reference throws
        /// ArgumentException, so a constructed wrapper always starts with both fields set.
        /// </summary>
        protected internal unsafe EngineObject(Engine engine, void* reference)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            if (reference == null)
            {
                throw new System.ArgumentException("invalid reference: null is not allowed");
            }
            this.engine = engine;
            this.reference = reference;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only where
        /// ENABLE_CHECK_STATE is defined; the #define at the top of this file keeps the calls made
        /// here.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_CHECK_STATE")]
        protected internal unsafe void CheckDisposed()
        {
            // Checks this object's own fields first, so the message tells disposing this object
            // apart from disposing its engine.
            if (this.engine == null || this.reference == null)
            {
                throw new InvalidStateException("invalid method invocation : this " + this.ToString() + " object has been disposed of");
            }
            if (this.engine.Disposed)
            {
                throw new InvalidStateException("invalid method invocation : the parent Engine object of this " + this.ToString() + " object has been disposed of");
            }
        }

        /// <summary>
        /// Releases wrappers that were never disposed explicitly. Dispose suppresses this finalizer
        /// once it has run.
        /// </summary>
        ~EngineObject()
        {
            this.Dispose();
        }
    }
}
