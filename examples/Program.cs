/*
 * Finds every type whose name ends in Example and has a public Run method, and keys it by its
 * lower-case name without that suffix. It then runs the one named by the first argument, passing
 * it the remaining arguments.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    // Runs one example by name: mono examples/bin/Examples.exe zip
    static class Program
    {
        static int Main(string[] args)
        {
            var examples = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Name.EndsWith("Example") && t.GetMethod("Run") != null)
                .ToDictionary(t => t.Name.Substring(0, t.Name.Length - 7).ToLowerInvariant());
            if (args.Length == 0 || !examples.ContainsKey(args[0].ToLowerInvariant()))
            {
                Console.WriteLine("usage: Examples.exe <" + string.Join("|", examples.Keys.OrderBy(k => k)) + "> [args]");
                return 1;
            }
            // Run is static, so the target is null. The remaining arguments go in as one string[].
            examples[args[0].ToLowerInvariant()].GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }
    }
}
