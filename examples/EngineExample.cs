using System;
using System.IO;
using com.prilatro.gardetix.engine;

namespace Examples
{
    // Reads a certificate file and asks for a recognition engine: the engine checks the version first,
    // then the certificate, and refuses any certificate it is not licensed for.
    public static class EngineExample
    {
        public static void Run(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "engine_example");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "certificate.bin");
            File.WriteAllBytes(path, new byte[] { 0x47, 0x54, 0x58, 0x01, 0x02, 0x03 });
            sbyte[] certificate = (sbyte[])(Array)File.ReadAllBytes(path);

            Console.WriteLine("engine specification " + Engine.SPECIFICATION_VERSION + ", implementation " + Engine.IMPLEMENTATION_VERSION);
            foreach (var version in new[] { new com.prilatro.gardetix.engine.Version(4, 2, 1), new com.prilatro.gardetix.engine.Version(5, 0) })
            {
                try
                {
                    using (Engine engine = Engine.Create(version, certificate))
                        Console.WriteLine("engine " + version + " created: " + engine);
                }
                catch (Exception e)
                {
                    Console.WriteLine("engine " + version + " refused: " + e.GetType().Name);
                }
            }
        }
    }
}
