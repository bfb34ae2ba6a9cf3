/*
 * Tests for handwriting recognition on strokes for a–d from Ink. The tests attach alphabet,
 * lexicon, lexical-unit, subset and archive resources to recognizers and compare the top labels.
 * Helpers build unstructured input from text and build lexicons, and Recognize attaches resources
 * in the order given, sets the source, runs, and returns the best text label. Other tests check
 * the order of calls these objects need (compile before use, source and alphabet before Run), text
 * matching against vocabularies, and writer adaptation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;
using Xunit;

namespace Tests.Recognition
{
    public class RecognitionTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own engine from TestEngine, and Dispose releases it.
        /// </summary>
        readonly Engine engine = TestEngine.New();
        public void Dispose() { engine.Dispose(); }

        FloatUnstructuredInput Input(string text)
        {
            var input = FloatUnstructuredInput.Create(engine);
            Ink.Write(input.AddStroke, text);
            return input;
        }

        Lexicon Lexicon(bool retrieval, params string[] words)
        {
            // The retrieval flag is passed straight to Create. LexiconRules shows that a lexicon
            // made with false refuses Words once it is compiled.
            var lexicon = com.prilatro.gardetix.hwr.Lexicon.Create(engine, retrieval);
            foreach (string w in words) lexicon.AddWord(w);
            return lexicon;
        }

        string Recognize(string text, params EngineObject[] resources)
        {
            var recognizer = UnstructuredInputRecognizer.Create(engine);
            foreach (var r in resources) recognizer.Attach(r);
            recognizer.Source = Input(text);
            recognizer.Run();
            // Returns the label of the first text candidate only.
            return recognizer.Result.Candidates.GetLabel();
        }

        static List<string> Labels(CandidateIterator it)
        {
            var labels = new List<string>();
            // Advances the iterator it is given until it is at its end.
            for (; !it.AtEnd; it.Next()) labels.Add(it.GetLabel());
            return labels;
        }

        [Fact]
        public void G6_RecognizesInk()
        {
            var recognizer = UnstructuredInputRecognizer.Create(engine);
            recognizer.Attach(Ink.Alphabet(engine));
            recognizer.Source = Input("cab bad");
            recognizer.ResetTextCandidateListSize();
            recognizer.ResetDisableMultipleLines();
            recognizer.Run();
            RecognitionResult result = recognizer.Result;
            CandidateIterator text = result.Candidates;
            Assert.Equal("cab bad", text.GetLabel());
            Assert.Equal(1f, text.NormalizedRecognitionScore, 3);
            Assert.Equal(1f, result.ResemblanceScore, 3);
            SegmentIterator words = text.Segments;
            InputRangeElement range = words.InputRange.Elements[0];
            // "cab bad" gives strokes 0–5. The first word is expected in unit 0, from component 0
            // item 0 to component 2 item 1.
            Assert.Equal(new short[] { 0, 0, 0, 0, 2, 1 }, new[] { range.First.UnitIndex, range.First.ComponentIndex, range.First.ItemIndex, range.Last.UnitIndex, range.Last.ComponentIndex, range.Last.ItemIndex });
            Assert.Equal(0u, words.SelectedCandidateIndex);
            CandidateIterator word = words.Candidates;
            // For the first word, "aab" is the runner-up to "cab". The slim index test and G8 use
            // this.
            Assert.Equal(new[] { "cab", "aab" }, Labels(words.Candidates));
            SegmentIterator chars = word.Segments;
            Assert.Equal(new[] { "c", "a" }, Labels(chars.Candidates));
            words.Next();
            // The second word starts at stroke 3, the "b" of "bad".
            Assert.Equal(3, words.InputRange.Elements[0].First.ComponentIndex);
            words.Next();
            Assert.True(words.AtEnd);
            text.Next();
            // The second text candidate reads the final "d" as "a" and must score below 1.
            Assert.Equal("cab baa", text.GetLabel());
            Assert.True(text.NormalizedRecognitionScore < 1);
        }

        [Fact]
        public void StructuredInputUnitsAndTypedText()
        {
            var input = FloatStructuredInput.Create(engine);
            input.StartInputUnit(InputUnit.WORD);
            Ink.Write(input.AddStroke, "ab");
            input.EndInputUnit(InputUnit.WORD);
            // The typed string follows the ink word and comes back as its own word in unit 1,
            // giving "ab dc".
            input.AddString("dc");
            var recognizer = StructuredInputRecognizer.Create(engine);
            recognizer.Attach(Ink.Alphabet(engine));
            recognizer.Source = input;
            recognizer.Run();
            CandidateIterator text = recognizer.Result.Candidates;
            Assert.Equal("ab dc", text.GetLabel());
            SegmentIterator words = text.Segments;
            words.Next();
            InputRangeElement range = words.InputRange.Elements[0];
            Assert.Equal(new short[] { 1, 0, 0, 1 }, new[] { range.First.UnitIndex, range.First.ComponentIndex, range.First.ItemIndex, range.Last.ItemIndex });
        }

        [Fact]
        public void RunNeedsAlphabetAndSource()
        {
            var recognizer = UnstructuredInputRecognizer.Create(engine);
            recognizer.Source = Input("ab");
            Assert.Throws<MissingAlphabetKnowledgeException>(() => recognizer.Run());
            var other = StructuredInputRecognizer.Create(engine);
            other.Attach(Ink.Alphabet(engine));
            Assert.Throws<MissingSourceException>(() => other.Run());
            // A structured recognizer rejects an unstructured input as its source.
            Assert.Throws<InvalidObjectException>(() => other.Source = Input("ab"));
        }

        [Fact]
        public void G7_LexiconConstrainsRecognition()
        {
            Lexicon lexicon = Lexicon(true, "dab", "bad", "dab");
            var words = new List<string>();
            for (WordIterator it = lexicon.Words; !it.AtEnd; it.Next()) words.Add(it.Get());
            // The duplicate "dab" is kept once, and words are listed in the order they were first
            // added.
            Assert.Equal(new[] { "dab", "bad" }, words);
            lexicon.Compile();
            Assert.True(lexicon.Compiled);
            lexicon.ResetFrequencyScale();
            lexicon.ResetDisableCasingRules();
            // The compiled lexicon holds no "cab", so the first word comes out as "dab".
            Assert.Equal("dab bad", Recognize("cab bad", Ink.Alphabet(engine), lexicon));
            lexicon.Decompile();
            Assert.False(lexicon.Compiled);
            Assert.Throws<NotCompiledException>(() => Recognize("cab", Ink.Alphabet(engine), lexicon));
        }

        [Fact]
        public void LexiconRules()
        {
            Lexicon lexicon = Lexicon(false, "cab");
            Assert.Equal("cab", lexicon.Words.Get());
            lexicon.Compile();
            Assert.Throws<InvalidStateException>(() => lexicon.Words);
            Assert.Throws<ModificationAccessDeniedException>(() => lexicon.AddWord("bad"));
            // An empty word is rejected as an argument.
            Assert.Throws<ArgumentException>(() => Lexicon(true, ""));
        }

        [Fact]
        public void LexicalUnitRegexImportAndErrors()
        {
            Lexicon lexicon = Lexicon(true, "cab");
            lexicon.Compile();
            var unit = LexicalUnit.Create(engine);
            unit.DefineRegex("v", "[ab]");
            unit.ImportVocabulary("lex", lexicon);
            // A word matches if it is one or more of a/b, or a lexicon word ("cab") followed by
            // any number of d.
            unit.DefineMainRegex("{v}+|{lex}d*");
            unit.Compile();
            var matcher = DigitalTextMatcher.Create(engine);
            matcher.Attach(unit);
            // "abba" matches {v}+ and "cabdd" matches {lex}d*. "abc" matches neither, because c is
            // outside [ab] and "abc" is not "cab".
            Assert.True(matcher.Matches("abba cabdd"));
            Assert.False(matcher.Matches("abc"));
            // "bad" fits neither branch, so recognition falls back to "baa", which fits {v}+.
            Assert.Equal("cab baa", Recognize("cab bad", Ink.Alphabet(engine), unit));
            var fresh = LexicalUnit.Create(engine);
            // Each malformed pattern has its own exception: an unclosed group, a reference {w}
            // that was never defined, an unclosed set, and an operator with nothing before it.
            Assert.Throws<RegexSubExpImbalanceException>(() => fresh.DefineMainRegex("(ab"));
            Assert.Throws<RegexInvalidReferenceException>(() => fresh.DefineMainRegex("{w}"));
            Assert.Throws<RegexUnmatchedOpenSetException>(() => fresh.DefineMainRegex("[ab"));
            Assert.Throws<RegexUnescapedOperatorException>(() => fresh.DefineMainRegex("*a"));
            Assert.Throws<InvalidOperationException>(() => fresh.Decompile());
        }

        [Fact]
        public void G8_SubsetKnowledgeFiltersSymbols()
        {
            var subset = SubsetKnowledge.Create(engine);
            subset.DisableCharacters("c");
            // With "c" disabled, the first letter falls to its runner-up, "a".
            Assert.Equal("aab", Recognize("cab", Ink.Alphabet(engine), subset));
            subset.DisableAllCharacters();
            subset.EnableCharacters("bd");
            // Only b and d are allowed, so the "c" stroke is read as "d" and the "a" stroke as
            // "b".
            Assert.Equal("bdb", Recognize("cab", Ink.Alphabet(engine), subset));
            subset.EnableAllCharacters();
            // The same subset object is changed between calls, and enabling everything brings back
            // the unconstrained result.
            Assert.Equal("cab", Recognize("cab", Ink.Alphabet(engine), subset));
        }

        [Fact]
        public void G9_AlphabetSymbols()
        {
            AlphabetKnowledge alphabet = Ink.Alphabet(engine);
            Assert.IsType<HandPrintedAlphabetKnowledge>(alphabet);
            Assert.Equal(4u, alphabet.SymbolCount);
            Assert.Equal("c", alphabet.GetSymbolAt(2));
            // The index is zero-based over the 4 symbols, so 4 is out of range.
            Assert.Throws<IndexOutOfRangeException>(() => alphabet.GetSymbolAt(4));
        }

        [Fact]
        public void G10_ArchiveHoldsResources()
        {
            var archive = Archive.Create(engine);
            AlphabetKnowledge alphabet = Ink.Alphabet(engine);
            Lexicon lexicon = Lexicon(true, "bad");
            lexicon.Compile();
            archive.Attach(alphabet);
            archive.Attach(lexicon);
            Assert.Equal(2u, archive.AttachedCount);
            // Attached resources keep their order, so the alphabet is at index 0.
            Assert.True(archive.GetAttachedAt(0).IsSame(alphabet));
            Assert.Throws<InvalidObjectException>(() => archive.Attach(Input("a")));
            var stream = new MemoryStream();
            archive.Store(stream);
            // Store has already captured both resources. Detaching afterwards changes only the
            // live archive.
            archive.Detach(alphabet);
            Assert.Equal(1u, archive.AttachedCount);
            stream.Position = 0;
            var loaded = (Archive)EngineObject.Load(engine, stream);
            Assert.Equal(2u, loaded.AttachedCount);
            Assert.Equal(4u, ((AlphabetKnowledge)loaded.GetAttachedAt(0)).SymbolCount);
            // The loaded archive alone provides the alphabet and the lexicon. Its only word is
            // "bad", so "cab" is read as "bad".
            Assert.Equal("bad", Recognize("cab", loaded));
        }

        [Fact]
        public void G11_MatcherChecksTextAgainstVocabulary()
        {
            Lexicon lexicon = Lexicon(true, "cab", "bad");
            var matcher = DigitalTextMatcher.Create(engine);
            matcher.Attach(lexicon);
            Assert.Throws<NotCompiledException>(() => matcher.Matches("cab"));
            lexicon.Compile();
            Assert.True(matcher.Matches("bad cab"));
            // Every word of the text must be in the vocabulary, and "dab" is not.
            Assert.False(matcher.Matches("cab dab"));
        }

        [Fact]
        public void G12_TrainerAdaptsAlphabet()
        {
            var trainer = WriterAdaptationTrainer.Create(engine);
            trainer.Attach(Ink.Alphabet(engine));
            var input = FloatUnstructuredInput.Create(engine);
            trainer.Source = input;
            // Run with no recorded samples throws.
            Assert.Throws<IncompleteTrainingSetException>(() => trainer.Run());
            // A three-point hook shape that no a–d prototype has, recorded as the new symbol "e".
            input.AddStroke(new float[] { 0, 10, 10 }, new float[] { 0, 0, 10 });   // a hook: "e"
            trainer.RecordSample("e");
            // Three spaces move x to 120, so this "b" stroke is drawn at x = 120.
            Ink.Write(input.AddStroke, "   b");
            trainer.RecordSample("b");
            trainer.Run();
            var stream = new MemoryStream();
            trainer.Result.Store(stream);
            stream.Position = 0;
            var trained = (AlphabetKnowledge)EngineObject.Load(engine, stream);
            // The trained alphabet has the four original symbols plus "e".
            Assert.Equal(5u, trained.SymbolCount);
            var ink = Input("ab");
            // The hook is added after "ab", at x = 24 where the third letter would go, so the
            // expected text is "abe".
            ink.AddStroke(new float[] { 24, 34, 34 }, new float[] { 0, 0, 10 });
            var recognizer = UnstructuredInputRecognizer.Create(engine);
            recognizer.Attach(trained);
            recognizer.Source = ink;
            recognizer.Run();
            Assert.Equal("abe", recognizer.Result.Candidates.GetLabel());
        }
    }
}
