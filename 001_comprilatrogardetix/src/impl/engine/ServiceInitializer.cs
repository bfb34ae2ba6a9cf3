/*
 * Fills two lookup tables once per process. A static constructor registers each native engine type
 * ID with the managed class that wraps it in EngineObjectFactory, and each native error code with
 * the exception type to raise in ExceptionFactory. The public Initialize method has an empty body,
 * so calling it does nothing except make the runtime run the static constructor first, exactly
 * once. Callers need to call Initialize before relying on either factory to map an ID or a code.
 */
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    /// 	<para>Class providing an <see cref="Initialize()" /> method that forces the
    ///     registration of the engine object types and exceptions.</para>
    /// </summary>
    public sealed class ServiceInitializer
    {
        /// <summary>
        /// The private constructor blocks instances, so the class serves only as a carrier for its
        /// static constructor.
        /// </summary>
        private ServiceInitializer()
        {
        }

        /// <summary>
        /// As an explicit static constructor, this runs once, on the first access to a static
        /// member such as Initialize. Any exception thrown here surfaces to that caller as a
        /// TypeInitializationException and leaves the type unusable for the rest of the process.
        /// </summary>
        static ServiceInitializer()
        {
            // Register the type IDs to the corresponding class.
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_Charset, typeof(Charset));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_CodedCharacterSet, typeof(CodedCharacterSet));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_FloatStructuredInput, typeof(FloatStructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_FloatUnstructuredInput, typeof(FloatUnstructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_Input, typeof(Input));
            // The Long native IDs are paired with the Int classes, so VO_LongStructuredInput (109)
            // resolves to IntStructuredInput and VO_LongUnstructuredInput (105) to
            // IntUnstructuredInput.
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_LongStructuredInput, typeof(IntStructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_LongUnstructuredInput, typeof(IntUnstructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_ShortStructuredInput, typeof(ShortStructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_ShortUnstructuredInput, typeof(ShortUnstructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_StructuredInput, typeof(StructuredInput));
            EngineObjectFactory.Register((int) VO_ENGINE_T.VO_UnstructuredInput, typeof(UnstructuredInput));

            // Register exceptions.
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_ARGUMENT, typeof(System.ArgumentException));
            // Codes that have a matching framework exception map to System types
            // (ArgumentException, InvalidOperationException, IndexOutOfRangeException,
            // OutOfMemoryException, IOException), so callers can catch them with ordinary
            // handlers. The rest map to this library's own exception classes.
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_OPERATION, typeof(System.InvalidOperationException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_STATE, typeof(InvalidStateException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_RUNTIME_ERROR, typeof(RuntimeErrorException));

            // Each code is registered by its numeric value from VO_ENGINE_ERR. A code with no line
            // here, such as VO_NO_ERROR, gets no mapping from this class.
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_REFERENCE, typeof(NoSuchReferenceException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_ENGINE, typeof(NoSuchEngineException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_OBJECT, typeof(NoSuchObjectException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_VERSION, typeof(InvalidVersionException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_CERTIFICATE, typeof(InvalidCertificateException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INDEX_OUT_OF_BOUNDS,
                typeof(System.IndexOutOfRangeException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_OBJECT, typeof(InvalidObjectException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_OPTION, typeof(InvalidOptionException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_SIZE, typeof(InvalidSizeException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_ELEMENT, typeof(NoSuchElementException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_USER_BUFFER, typeof(InvalidUserBufferException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INVALID_CALLBACK, typeof(InvalidCallbackException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_TYPE, typeof(NoSuchTypeException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_TYPE_NOT_CONCRETE, typeof(TypeNotConcreteException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_CONSTRUCTOR, typeof(NoSuchConstructorException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_INTERFACE, typeof(NoSuchInterfaceException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NO_SUCH_PROPERTY, typeof(NoSuchPropertyException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_READ_ONLY_PROPERTY, typeof(ReadOnlyPropertyException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_UNSUPPORTED_SERIALIZATION,
                typeof(UnsupportedSerializationException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_LIMIT_EXCEEDED, typeof(LimitExceededException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_NOT_COMPILED, typeof(NotCompiledException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_MODIFICATION_ACCESS_DENIED,
                typeof(ModificationAccessDeniedException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_UNMATCHED_INPUT_UNIT, typeof(UnmatchedInputUnitException));

            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_OUT_OF_MEMORY, typeof(System.OutOfMemoryException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_IO_FAILURE, typeof(System.IO.IOException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_PREMATURE_END_OF_DATA,
                typeof(PrematureEndOfDataException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_INTERNAL_ERROR, typeof(InternalErrorException));
            ExceptionFactory.Register((int) VO_ENGINE_ERR.VO_CANCELED, typeof(CanceledException));
        }

        /// <summary>
        /// Initializes the engine.
        /// </summary>
        public static void Initialize()
        {
            // Do nothing else than forcing the ServiceInitializer class to be loaded to
            // run its static initializer code block.
        }
    }
}
