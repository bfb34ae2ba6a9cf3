/*
 * Wraps a native character-set object. It covers creation through the engine, the coded character
 * set and encoding scheme, a default character, mappings from code points to internal characters,
 * and byte-string conversion involving a second charset. Every operation passes this wrapper to
 * one shared static invoker, which does the native work.
 */
using System;
using System.Text;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed partial class Charset : com.prilatro.gardetix.engine.EngineObject
    {
        /// <summary>
        /// Shared by all Charset instances, and each call passes the target object explicitly.
        /// </summary>
        private static readonly com.prilatro.gardetix.impl.engine.ICharsetInvoker iCharsetInvoker = new com.prilatro.gardetix.impl.engine.ICharsetInvoker();

        public static unsafe Charset Create(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            // Creates the native object with this class's fixed constant and then wraps it. A
            // disposed engine throws InvalidStateException from NativeReference before anything is
            // created.
            return new Charset(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_Charset));
        }

        public static Charset Create(Engine engine, CodedCharacterSet codedCharacterSet, CharacterEncodingScheme characterEncodingScheme, char defaultCharacter)
        {
            return com.prilatro.gardetix.engine.Charset.Create(engine, codedCharacterSet, characterEncodingScheme, defaultCharacter & 0xFFFF);
        }

        public static unsafe Charset Create(Engine engine, CodedCharacterSet codedCharacterSet, CharacterEncodingScheme characterEncodingScheme, int defaultCharacter)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            voCharsetInitializer initializer;
            initializer.ccs = codedCharacterSet.NativeReference;
            initializer.ces = (int)characterEncodingScheme;
            initializer.defaultChar = defaultCharacter;
            return new Charset(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_Charset, &initializer, (uint)sizeof(voCharsetInitializer)));
        }

        public CodedCharacterSet CodedCharacterSet
        {
            get
            {
                return iCharsetInvoker.GetCodedCharacterSet(this);
            }
        }

        public CharacterEncodingScheme CharacterEncodingScheme
        {
            get
            {
                return iCharsetInvoker.GetCharacterEncodingScheme(this);
            }

            set 
            { 
                iCharsetInvoker.SetCharacterEncodingScheme(this, value);
            }
        }

        /// <summary>
        /// Returned as an int code point, so the value is not limited to the char range.
        /// </summary>
        public int GetDefaultCharacter()
        {
            return iCharsetInvoker.GetDefaultCharacter(this);
        }

        public void SetDefaultCharacter(char defaultCharacter)
        {
            this.SetDefaultCharacter(defaultCharacter & 0xFFFF);
        }

        public void SetDefaultCharacter(int codePoint)
        {
            iCharsetInvoker.SetDefaultCharacter(this, codePoint);
        }

        public void AddMapping(char character, int internalCharacter)
        {
            // Widens the char the same way as Create, so both AddMapping overloads reach the
            // invoker with an int code point.
            this.AddMapping(character & 0xFFFF, internalCharacter);

        }
        public void AddMapping(int codePoint, int internalCharacter)
        {
            iCharsetInvoker.AddMapping(this, codePoint, internalCharacter);
        }

        public byte[] Convert(com.prilatro.gardetix.engine.Charset charset, byte[] str)
        {
            return iCharsetInvoker.Convert(this, charset, str);
        }

        /// <summary>
        /// Hides the base Clone to return the typed wrapper. The cast holds because MemberwiseClone
        /// keeps the runtime type.
        /// </summary>
        public new com.prilatro.gardetix.engine.Charset Clone()
        {
            return (com.prilatro.gardetix.engine.Charset)base.Clone();
        }

        internal unsafe Charset(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
