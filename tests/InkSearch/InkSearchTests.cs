/*
 * Tests that ink is indexed and that queries find words in it. The Index helper attaches the a–d
 * alphabet, writes the text as strokes into the input type the indexer needs, runs it, and returns
 * its result. Queries are built from byte-level field writers (Str, Two, Words), loaded through
 * Ink.Load, and run by Find against an index. Found flattens the occurrences into "unit:label"
 * strings so that each test can compare hits with one assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.inksearch;
using Tests.Recognition;
using Xunit;

namespace Tests.InkSearch
{
    public class InkSearchTests : IDisposable
    {
        /// <summary>
        /// Object type codes for queries, passed as the type argument to Ink.Load and Two. Each one
        /// selects which query object is built from the fields that follow.
        /// </summary>
        const int Vocabulary = 807, String = 808, Or = 809, And = 810, AndNot = 811, Near = 812;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own engine, and
        /// Dispose releases it.
        /// </summary>
        readonly Engine engine = TestEngine.New();
        public void Dispose() { engine.Dispose(); }

        /// <summary>
        /// Attaches the alphabet first, then the source, then calls Run and reads Result. The
        /// structured indexers are given structured input and all others unstructured input,
        /// because recognizers refuse the wrong input kind (see RunNeedsAlphabetAndSource).
        /// </summary>
        Index Index(Indexer indexer, string text)
        {
            indexer.Attach(Ink.Alphabet(engine));
            if (indexer is StructuredInputIndexer || indexer is StructuredInputSlimIndexer)
            {
                var structured = FloatStructuredInput.Create(engine);
                Ink.Write(structured.AddStroke, text);
                indexer.Source = structured;
            }
            else
            {
                var input = FloatUnstructuredInput.Create(engine);
                Ink.Write(input.AddStroke, text);
                indexer.Source = input;
            }
            indexer.Run();
            return indexer.Result;
        }

        // query fields in the stand-in's form
        static Action<BinaryWriter> Str(string text, bool wildcards = false)
        {
            // Writes two int fields as zero, then the wildcard flag as the int 1 or 0, then the
            // text, length-prefixed in UTF-8 by Ink.Text.
            return w => { w.Write(0); w.Write(0); w.Write(wildcards ? 1 : 0); Ink.Text(w, text); };
        }

        static Action<BinaryWriter> Two(int type1, Action<BinaryWriter> q1, int type2, Action<BinaryWriter> q2)
        {
            // Writes each sub-query as a complete object: its type code, its body length, then its
            // body.
            return w => { Ink.Object(w, type1, q1); Ink.Object(w, type2, q2); };
        }

        static Action<BinaryWriter> Words(params string[] words)   // a compiled lexicon (315)
        {
            return w => Ink.Object(w, 315, l =>
            {
                // The word count comes between the fixed ints written here and the two trailing
                // zeros. Each word is then written length-prefixed.
                l.Write(0); l.Write(1); l.Write(1); l.Write(words.Length);
                foreach (string word in words) Ink.Text(l, word);
                l.Write(0); l.Write(0);
            });
        }

        FindResult Find(Index index, int type, Action<BinaryWriter> query)
        {
            // Runs the steps in this order: index, query, threshold reset, Run.
            // FinderNeedsIndexAndQuery shows that Run throws when either attachment is missing.
            var finder = Finder.Create(engine);
            finder.Attach(index);
            finder.Attach(Ink.Load<Query>(engine, type, query));
            finder.ResetFindScoreThreshold();
            finder.Run();
            return finder.Result;
        }

        static List<string> Found(FindResult result)
        {
            var found = new List<string>();
            // The loop reads from the iterator that result.Occurrences returns and advances it to
            // its end.
            for (OccurrenceIterator it = result.Occurrences; !it.AtEnd; it.Next()) found.Add(it.SearchUnit + ":" + it.GetLabel());
            return found;
        }

        [Fact]
        public void G13_IndexesInk()
        {
            var indexer = UnstructuredInputIndexer.Create(engine);
            indexer.ResetDisableMultipleLines();
            indexer.ResetSizeAccuracyCompromise();
            Index index = Index(indexer, "cab bad cab");
            var stream = new MemoryStream();
            // The index goes to memory and is loaded back. The position is rewound first because
            // Load reads from the stream's current position.
            index.Store(stream);
            stream.Position = 0;
            var loaded = Assert.IsType<Index>(EngineObject.Load(engine, stream));
            // In "cab bad cab" the words are search units 0, 1 and 2. "bad" is unit 1.
            Assert.Equal(new[] { "1:bad" }, Found(Find(loaded, String, Str("bad"))));
        }

        [Fact]
        public void G14_FinderFindsOccurrences()
        {
            Index index = Index(UnstructuredInputIndexer.Create(engine), "cab bad cab");
            // The query is upper case, yet the test expects the label "cab" with score 1.
            FindResult result = Find(index, String, Str("CAB"));
            Assert.Equal(1f, result.GlobalScore, 3);
            OccurrenceIterator it = result.Occurrences;
            it.Next();
            Assert.Equal("cab", it.GetLabel());
            Assert.Equal(2, it.SearchUnit);
            Assert.Equal(1f, it.Score, 3);
            InputRangeElement range = it.InputRange.Elements[0];
            // Ink.Write gives one stroke per letter, so strokes 0–2 are the first "cab", 3–5 are
            // "bad" and 6–8 are the last "cab". The expected occurrence covers components 6 to 8.
            Assert.Equal(new short[] { 6, 8, 1 }, new[] { range.First.ComponentIndex, range.Last.ComponentIndex, range.Last.ItemIndex });
            var chars = new List<string>();
            for (OccurrenceCharacterIterator c = it.Characters; !c.AtEnd; c.Next()) chars.Add(c.GetLabel() + c.InputRange.Elements[0].First.ComponentIndex);
            Assert.Equal(new[] { "c6", "a7", "b8" }, chars);
            it.Next();
            // The test expects exactly one occurrence here. After it, the iterator is at its end
            // and GetLabel throws.
            Assert.True(it.AtEnd);
            Assert.Throws<NoSuchElementException>(() => it.GetLabel());
            FindResult none = Find(index, String, Str("dd"));
            Assert.Empty(Found(none));
            Assert.Equal(0f, none.GlobalScore);
        }

        [Fact]
        public void CombinedQueriesAndWildcards()
        {
            Index index = Index(StructuredInputIndexer.Create(engine), "cab bad cab");
            Assert.Empty(Found(Find(index, And, Two(String, Str("cab"), String, Str("dd")))));
            Assert.Equal(new[] { "0:cab", "2:cab" }, Found(Find(index, AndNot, Two(String, Str("cab"), String, Str("dd")))));
            Assert.Equal(new[] { "1:bad" }, Found(Find(index, Or, Two(String, Str("bad"), String, Str("dd")))));
            // Near takes an extra leading int (1) before its two sub-queries. Because the wildcard
            // flag is set, "c?b" covers both "cab" words, and "bad" covers unit 1.
            Assert.Equal(new[] { "0:cab", "1:bad", "2:cab" }, Found(Find(index, Near, w => { w.Write(1); Two(String, Str("bad"), String, Str("c?b", true))(w); })));
            // Without the wildcard flag, "?" is not treated as a wildcard and nothing matches.
            Assert.Empty(Found(Find(index, String, Str("c?b"))));
        }

        [Fact]
        public void SlimIndexKeepsBestLabelsOnly()
        {
            Index full = Index(UnstructuredInputIndexer.Create(engine), "cab bad cab");
            Index slim = Index(UnstructuredInputSlimIndexer.Create(engine), "cab bad cab");
            // "aab" is the runner-up candidate for "cab" (see G6 in RecognitionTests). The full
            // index finds it in units 0 and 2, so it keeps alternatives. The slim index finds
            // nothing, so it keeps only the best labels.
            Assert.Equal(new[] { "0:aab", "2:aab" }, Found(Find(full, Vocabulary, Words("aab", "dd"))));
            Assert.Empty(Found(Find(slim, Vocabulary, Words("aab", "dd"))));
        }

        [Fact]
        public void FinderNeedsIndexAndQuery()
        {
            var finder = Finder.Create(engine);
            finder.Attach(Ink.Load<Query>(engine, String, Str("cab")));
            Assert.Throws<MissingIndexException>(() => finder.Run());
            var other = Finder.Create(engine);
            other.Attach(Index(StructuredInputSlimIndexer.Create(engine), "cab"));
            Assert.Throws<MissingQueryException>(() => other.Run());
        }
    }
}
