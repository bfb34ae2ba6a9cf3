/*
 * Builds a zip from one file and one folder in a temp folder and lists its entries with their
 * sizes. It then removes the folder's entries and extracts what is left.
 */
using System;
using System.IO;
using com.Quabenor.Desktop.Utilities.Zip;

namespace Examples
{
    // Adds a file and a folder to a new zip, lists it, removes the folder and extracts the rest.
    public static class ZipExample
    {
        public static void Run(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zip_example");
            Directory.CreateDirectory(Path.Combine(dir, "notes"));
            File.WriteAllText(Path.Combine(dir, "readme.txt"), "hello from the pen desktop");
            File.WriteAllText(Path.Combine(dir, "notes", "page1.txt"), "page one, page one, page one");
            string zip = Path.Combine(dir, "example.zip");
            // Deleted first, so the two AddItem calls start a new archive. File.Delete does
            // nothing when the file is missing.
            File.Delete(zip);

            ObvaNor.AddItem(zip, Path.Combine(dir, "readme.txt"), "");
            // The whole notes folder is added as one item, with an empty target path like the file
            // before it.
            ObvaNor.AddItem(zip, Path.Combine(dir, "notes"), "");
            foreach (var item in ObvaNor.GetFileItems(zip))
                Console.WriteLine("{0,-20} {1,5} bytes  compressed={2}", item.FileName, item.UncompressedSize, item.Compressed);

            // Removes by the name notes/ with its trailing slash. The count printed below is taken
            // after this removal.
            ObvaNor.RemoveItem(zip, "notes/");
            ObvaNor.ExtractAll(zip, Path.Combine(dir, "out"));
            Console.WriteLine("after removing notes/: " + ObvaNor.GetFileItems(zip).Count + " entry; extracted: "
                + File.ReadAllText(Path.Combine(dir, "out", "readme.txt")));
        }
    }
}
