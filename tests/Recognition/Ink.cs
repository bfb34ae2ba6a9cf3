using System;
using System.IO;
using System.Text;
using com.prilatro.gardetix.engine;

namespace Tests.Recognition
{
    // Test input: ink for the symbols a-d, which are straight strokes (a: -, b: |, c: \, d: /), and
    // objects written in the engine stand-in's stored form (header, then the type's fields).
    static class Ink
    {
        static readonly float[][] Shapes = { new float[] { 0, 5, 10, 5 }, new float[] { 0, 0, 0, 10 }, new float[] { 0, 0, 10, 10 }, new float[] { 0, 10, 10, 0 } };

        // one stroke per letter, 12 apart; a space leaves a word gap
        public static void Write(Action<float[], float[]> addStroke, string text)
        {
            float x = 0;
            foreach (char c in text)
            {
                if (c != ' ')
                {
                    float[] s = Shapes[c - 'a'];
                    addStroke(new[] { x + s[0], x + s[2] }, new[] { s[1], s[3] });
                }
                x += c == ' ' ? 40 : 12;
            }
        }

        public static T Load<T>(Engine engine, int type, Action<BinaryWriter> fields) where T : EngineObject
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("GTXOL"));
            Object(w, type, fields);
            stream.Position = 0;
            return (T)EngineObject.Load(engine, stream);
        }

        // an object: its type, the length of its fields, the fields
        public static void Object(BinaryWriter w, int type, Action<BinaryWriter> fields)
        {
            var body = new MemoryStream();
            fields(new BinaryWriter(body));
            w.Write(type);
            w.Write((int)body.Length);
            w.Write(body.ToArray());
        }

        public static void Text(BinaryWriter w, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            w.Write(b.Length);
            w.Write(b);
        }

        // hand-printed alphabet knowledge (310) of a-d with their prototype strokes
        public static com.prilatro.gardetix.hwr.AlphabetKnowledge Alphabet(Engine engine)
        {
            return Load<com.prilatro.gardetix.hwr.AlphabetKnowledge>(engine, 310, w =>
            {
                w.Write(Shapes.Length);
                for (int i = 0; i < Shapes.Length; i++)
                {
                    Text(w, ((char)('a' + i)).ToString());
                    w.Write(2);
                    foreach (float f in Shapes[i]) w.Write(f);
                }
            });
        }
    }
}
