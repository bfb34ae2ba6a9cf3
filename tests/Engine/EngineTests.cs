/*
 * Tests the engine wrapper: creating and disposing engines, storing and loading engine objects,
 * the per-engine object limit, charset conversion and ink inputs. Each test instance gets its own
 * engine from TestEngine.New and its own temp folder, and Dispose releases both. Stored and Loaded
 * pass objects through memory streams, so many checks compare stored byte arrays, where equal
 * bytes stand for equal content. Disposing an engine also disposes the objects made from it, and
 * using them afterwards throws InvalidStateException.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using Xunit;
using Version = com.prilatro.gardetix.engine.Version;

namespace Tests.EngineCore
{
    public class EngineTests : IDisposable
    {
        readonly Engine engine = TestEngine.New();
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "enginetest_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            engine.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the complete serialized form; StoringOptions select, for example, the byte
        /// order.
        /// </summary>
        static byte[] Stored(EngineObject o, StoringOptions options = StoringOptions.DEFAULT)
        {
            var stream = new MemoryStream();
            o.Store(stream, options);
            return stream.ToArray();
        }

        static EngineObject Loaded(Engine engine, byte[] bytes) => EngineObject.Load(engine, new MemoryStream(bytes));

        [Fact]
        public unsafe void G1_CreateStaysBehindTheCertificateCheck()
        {
            // Certificate bytes that are made up are refused, and so is an empty certificate.
            // Version 4.3 gives a version error instead, and a null version throws
            // NullReferenceException.
            Assert.Throws<InvalidCertificateException>(() => Engine.Create(4, 2, 1, new sbyte[] { 1, 2, 3 }));
            Assert.Throws<InvalidCertificateException>(() => Engine.Create(Version.ValueOf("4.0"), new sbyte[0]));
            Assert.Throws<InvalidVersionException>(() => Engine.Create(4, 3, new sbyte[] { 1 }));
            Assert.Throws<NullReferenceException>(() => Engine.Create(null, new sbyte[] { 1 }));

            var e = TestEngine.New();
            var charset = Charset.Create(e);
            e.Dispose();
            // A second Dispose call does not throw.
            e.Dispose();
            // Disposing the engine also disposed the charset made from it.
            Assert.True(e.Disposed && charset.Disposed);
            Assert.Equal("Engine(DISPOSED)", e.ToString());
            Assert.Throws<InvalidStateException>(() => (IntPtr)e.NativeReference);
            Assert.Throws<InvalidStateException>(() => charset.CharacterEncodingScheme);
        }

        [Fact]
        public void G2_StoreAndLoadObjects()
        {
            var input = IntStructuredInput.Create(engine);
            input.SetCoordinateResolution(300);
            input.StartInputUnit(InputUnit.WORD);
            input.AddStroke(new[] { 1, 2, 3 }, new[] { 4, 5, 6 });
            input.AddString("pen");
            input.EndInputUnit(InputUnit.WORD);
            byte[] little = Stored(input), big = Stored(input, StoringOptions.BIG_ENDIAN);
            Assert.NotEqual(little, big);
            // Loading recognises the object type from the stream and returns an
            // IntStructuredInput.
            var loaded = Loaded(engine, big);
            Assert.IsType<IntStructuredInput>(loaded);
            // Storing the loaded object with default options reproduces the first bytes, so the
            // big-endian form loads back to the same content.
            Assert.Equal(little, Stored(loaded));

            string path = Path.Combine(dir, "charset.bin");
            var charset = Charset.Create(engine);
            charset.CharacterEncodingScheme = CharacterEncodingScheme.CHAR16;
            charset.AddMapping(0x41, 0x3B1);
            charset.Store(path);
            var back = (Charset)EngineObject.Load(engine, path);
            Assert.Equal(CharacterEncodingScheme.CHAR16, back.CharacterEncodingScheme);
            // With a null target, Convert returns UTF-8: the CHAR16 unit 0x41, 0 maps through the
            // added mapping to U+03B1, which is α.
            Assert.Equal("α", Encoding.UTF8.GetString(back.Convert(null, new byte[] { 0x41, 0 })));
        }

        [Fact]
        public void G2_LoadRejectsShortOrForeignStreams()
        {
            byte[] stored = Stored(FloatUnstructuredInput.Create(engine));
            // Dropping the last byte gives a truncation error, while bytes of an unrelated format
            // give InvalidObjectException.
            Assert.Throws<PrematureEndOfDataException>(() => Loaded(engine, stored.Take(stored.Length - 1).ToArray()));
            Assert.Throws<InvalidObjectException>(() => Loaded(engine, Encoding.ASCII.GetBytes("PK\x03\x04 not an engine object")));
            stored[5] = 99; // type 99 is none of the engine's
            Assert.Throws<NoSuchTypeException>(() => Loaded(engine, stored));
            // Asking for both byte orders at once is rejected.
            Assert.Throws<InvalidOptionException>(() => Stored(FloatUnstructuredInput.Create(engine), StoringOptions.BIG_ENDIAN | StoringOptions.LITTLE_ENDIAN));
            Assert.Throws<FileNotFoundException>(() => EngineObject.Load(engine, Path.Combine(dir, "missing.bin")));
        }

        [Fact]
        public void G3_LifetimeAndLimits()
        {
            var charset = Charset.Create(engine);
            var clone = charset.Clone();
            Assert.NotSame(charset, clone);
            // Clone makes a new wrapper, while IsSame compares the objects the wrappers refer to.
            Assert.True(charset.IsSame(clone));
            var other = Charset.Create(engine);
            Assert.False(charset.IsSame(other));
            clone.Dispose();
            clone.Dispose();
            Assert.True(clone.Disposed);
            // Disposing the clone leaves the original usable.
            Assert.Equal(CharacterEncodingScheme.UTF_8, charset.CharacterEncodingScheme);
            Assert.Throws<InvalidStateException>(() => clone.IsSame(charset));
            // IsSame throws if either side has been disposed.
            Assert.Throws<InvalidStateException>(() => charset.IsSame(clone));

            // Both counters are reset so that objects left over from other tests do not count
            // toward this limit.
            Engine.ResetLimit();
            EngineObject.ResetUserLimit(engine);
            // the user object limit (DEFAULT_USER_LIMIT) counts the engine's live objects: two so far
            var made = Enumerable.Range(0, EngineObject.DEFAULT_USER_LIMIT - 2).Select(_ => (EngineObject)ShortUnstructuredInput.Create(engine)).ToList();
            Assert.Throws<LimitExceededException>(() => ShortUnstructuredInput.Create(engine));
            // Disposing one object frees a slot, so the next Create succeeds.
            made[0].Dispose();
            ShortUnstructuredInput.Create(engine);
            // Keeps other reachable up to here, so it cannot be collected while the count depends
            // on it.
            GC.KeepAlive(other);
            Assert.Throws<NullReferenceException>(() => EngineObject.ResetUserLimit(null));
        }

        [Fact]
        public void G4_CharsetsConvert()
        {
            var utf8 = Charset.Create(engine);
            Assert.Equal(CharacterEncodingScheme.UTF_8, utf8.CharacterEncodingScheme);
            // A one-byte charset that shares the UTF-8 charset's coded character set and uses '#'
            // for characters it cannot map.
            var latin = Charset.Create(engine, utf8.CodedCharacterSet, CharacterEncodingScheme.CHAR8, '#');
            Assert.Equal('#', latin.GetDefaultCharacter());
            Assert.True(latin.CodedCharacterSet.IsSame(utf8.CodedCharacterSet));
            latin.AddMapping((char)0xA4, 0x20AC);          // 0xA4 is the euro sign in this charset
            byte[] text = Encoding.UTF8.GetBytes("a€ж");
            // 'a' passes through as 0x61, € maps to 0xA4, and ж has no mapping, so it becomes the
            // default character.
            Assert.Equal(new byte[] { 0x61, 0xA4, (byte)'#' }, utf8.Convert(latin, text));
            latin.SetDefaultCharacter('?');
            Assert.Equal(new byte[] { 0x61, 0xA4, (byte)'?' }, utf8.Convert(latin, text));
            // The reverse direction turns 0xA4 back into € in a new UTF-8 charset.
            Assert.Equal("a€", Encoding.UTF8.GetString(latin.Convert(Charset.Create(engine), new byte[] { 0x61, 0xA4 })));
            latin.CharacterEncodingScheme = CharacterEncodingScheme.CHAR32;
            // CHAR32 writes four bytes per character, low byte first here.
            Assert.Equal(new byte[] { 0xA4, 0, 0, 0 }, utf8.Convert(latin, Encoding.UTF8.GetBytes("€")));
            Assert.Empty(utf8.Convert(latin, new byte[0]));

            Assert.Throws<ArgumentException>(() => utf8.Convert(latin, new byte[] { 0xE2, 0x82 }));   // cut UTF-8
            // Three bytes are not a whole CHAR32 unit; -1 is rejected as a default character, and
            // so is the scheme value 7.
            Assert.Throws<ArgumentException>(() => latin.Convert(utf8, new byte[] { 1, 2, 3 }));     // not whole CHAR32 units
            Assert.Throws<ArgumentException>(() => latin.SetDefaultCharacter(-1));
            Assert.Throws<ArgumentException>(() => latin.CharacterEncodingScheme = (CharacterEncodingScheme)7);
        }

        [Fact]
        public void G5_InkInputs()
        {
            // every AddStroke form of every input kind keeps the same points
            var ints = new[] { IntStructuredInput.Create(engine), IntStructuredInput.Create(engine), IntStructuredInput.Create(engine), IntStructuredInput.Create(engine), IntStructuredInput.Create(engine) };
            ints[0].AddStroke(new[] { 10, 20, 30 }, new[] { 5, 6, 7 });
            // Offsets only: x from index 1 and y from index 0, 3 points, giving 10,5 20,6 30,7.
            ints[1].AddStroke(new[] { 0, 10, 20, 30 }, 1, new[] { 5, 6, 7, 0 }, 0, 3);
            // Offset and stride: x at indexes 0, 2, 4 gives 10, 20, 30, and y at indexes 1, 2, 3
            // gives 5, 6, 7.
            ints[2].AddStroke(new[] { 10, 0, 20, 0, 30 }, 0, 2, new[] { 0, 5, 6, 7 }, 1, 1, 3);
            // A count and per-index functions: for i = 0 to 2, x = 10i + 10 and y = 5 + i give the
            // same three points.
            ints[3].AddStroke(() => 3, i => 10 * (int)i + 10, i => 5 + (int)i);
            ints[4].AddStroke(new IntStroke());
            foreach (var i in ints.Skip(1)) Assert.Equal(Stored(ints[0]), Stored(i));

            var floats = new[] { FloatUnstructuredInput.Create(engine), FloatUnstructuredInput.Create(engine) };
            floats[0].AddStroke(new[] { 1.5f, 2.5f }, new[] { 3f, 4f });
            // Two points, i = 0 and 1: x = 1.5 and 2.5, y = 3 and 4, the same as floats[0].
            floats[1].AddStroke(() => 2, i => 1.5f + i, i => 3f + i);
            Assert.Equal(Stored(floats[0]), Stored(floats[1]));
            floats[0].SetGuideBox(0, 0, 100.5f, 40);
            floats[0].SetMultipleGuideLines(3, 20, 30.5f, 10, 15, 5);
            var shorts = ShortStructuredInput.Create(engine);
            shorts.AddStroke(new short[] { 1, -2 }, 0, new short[] { 3, 4 }, 0, 2);
            shorts.SetGuideLines(20, 10, 15, 5);
            shorts.HandwritingRecommendations = HandwritingRecommendations.SEPARATE_LETTERS;

            var input = FloatStructuredInput.Create(engine);
            // The stored size of an input with nothing in it, the baseline for the checks below.
            int empty = Stored(input).Length;
            input.StartInputUnit(InputUnit.MULTI_LINE_TEXT);
            input.StartInputUnit(InputUnit.WORD);
            input.AddStroke(new[] { 0f, 1f }, new[] { 0f, 1f });
            // A string in another charset: 0x41, 0 is one CHAR16 unit.
            input.AddString(Charset.Create(engine, Charset.Create(engine).CodedCharacterSet, CharacterEncodingScheme.CHAR16, '?'), new byte[] { 0x41, 0 });
            input.AddString("ink");
            input.EndInputUnit(InputUnit.WORD);
            // After WORD has ended, the open unit is MULTI_LINE_TEXT, so ending SINGLE_LINE_TEXT
            // does not match; once MULTI_LINE_TEXT has ended nothing is open.
            Assert.Throws<UnmatchedInputUnitException>(() => input.EndInputUnit(InputUnit.SINGLE_LINE_TEXT));
            input.EndInputUnit(InputUnit.MULTI_LINE_TEXT);
            Assert.Throws<UnmatchedInputUnitException>(() => input.EndInputUnit(InputUnit.MULTI_LINE_TEXT));
            Assert.True(Stored(input).Length > empty);
            input.Clear(true);
            // Clear(true) brings the stored size back to the empty baseline.
            Assert.Equal(empty, Stored(input).Length);
        }

        [Fact]
        public void G5_InputsRejectBadStrokesAndSettings()
        {
            var input = IntUnstructuredInput.Create(engine);
            Assert.Throws<IndexOutOfRangeException>(() => input.AddStroke(new[] { 1, 2 }, new[] { 1 }));
            // A stride of 2 from offset 0 for 3 points needs x index 4, but the array has only 3
            // items.
            Assert.Throws<IndexOutOfRangeException>(() => input.AddStroke(new[] { 1, 2, 3 }, 0, 2, new[] { 1, 2, 3 }, 0, 1, 3));
            // An empty stroke, a resolution of 0, a negative guide-box width and zero guide lines
            // are argument errors, not range errors.
            Assert.Throws<ArgumentException>(() => input.AddStroke(new int[0], new int[0]));
            Assert.Throws<ArgumentException>(() => input.SetCoordinateResolution(0));
            Assert.Throws<ArgumentException>(() => input.SetGuideBox(0, 0, -1, 10));
            Assert.Throws<ArgumentException>(() => input.SetMultipleGuideLines(0, 10, 10));
            var structured = ShortStructuredInput.Create(engine);
            Assert.Throws<ArgumentException>(() => structured.StartInputUnit((InputUnit)5));
            // A lone 0xFF byte is not valid UTF-8 for the default charset.
            Assert.Throws<ArgumentException>(() => structured.AddString(Charset.Create(engine), new byte[] { 0xFF }));
            input.Dispose();
            Assert.Throws<InvalidStateException>(() => input.AddStroke(new[] { 1 }, new[] { 1 }));
        }

        [Fact]
        public void G15_VersionsAndErrorCodes()
        {
            Assert.Equal("4.2.1", Engine.SPECIFICATION_VERSION.ToString());
            Assert.Equal(Engine.SPECIFICATION_VERSION, engine.SpecificationVersion);
            // A missing third part reads as 0.
            Assert.Equal(new Version(4, 1, 0), Version.ValueOf("4.1"));
            Assert.Throws<ArgumentException>(() => Version.ValueOf("four"));
            Assert.Throws<ArgumentException>(() => new Version(128, 0));
            // An error code with no known exception still has its number in the message.
            Assert.Contains("12345", ExceptionFactory.Create(12345).Message);
        }

        [Fact]
        public unsafe void UnknownTypesAreWrappedAsUnknown()
        {
            var charset = Charset.Create(engine);
            // Type 999 has no wrapper class, so the factory wraps the clone's native reference as
            // Unknown, and that still refers to the same object as charset.
            var unknown = EngineObjectFactory.Create(engine, 999, charset.Clone().NativeReference);
            Assert.Equal("Unknown", unknown.GetType().Name);
            Assert.True(unknown.IsSame(charset));
            // a type that the engine names a service for, but that no class registers
            Assert.Equal("Unknown", EngineObjectFactory.Create(engine, 0, charset.Clone().NativeReference).GetType().Name);
        }

        /// <summary>
        /// Gives the same three points as the delegate form in G5: x = 10i + 10 and y = 5 + i.
        /// </summary>
        class IntStroke : IIntStroke
        {
            public int PointCount => 3;
            public int GetX(int i) => 10 * i + 10;
            public int GetY(int i) => 5 + i;
        }
    }
}
