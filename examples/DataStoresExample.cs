/*
 * Points the application folder at a temp folder and adds three notebooks to a notebook store. It
 * reports the stored file as encrypted when its first byte is not '<'. It then lists pen P1's
 * notebooks, writes a bundle store with a firmware version and two entries, and looks one entry up
 * by file name alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.Quabenor.LDSlim.DAL;
using com.Quabenor.LDSlim.Model;
using com.Quabenor.LDSlim.Utils;

namespace Examples
{
    // Data stores (010): an encrypted notebook store and a plain bundle store, made in a temp folder and read back.
    public static class DataStoresExample
    {
        public static void Run(string[] args)
        {
            string root = Path.Combine(Path.GetTempPath(), "datastores_example");
            // Deleted first, so each run starts with no stored files left from an earlier run.
            if (Directory.Exists(root)) Directory.Delete(root, true);
            // Set before any store is created below.
            Paths.MyQuabenorFolder = root;

            NotebookDAL notebooks = NotebookDAL.CreateInstance();
            foreach (var nb in new[] { ("A-1", "P1"), ("B-2", "P1"), ("C-3", "P2") })
                notebooks.UpdateModel(new NotebookModel { IsNew = true, NotebookSerialNo = nb.Item1, NotebookName = "Notebook " + nb.Item1,
                    FileName = "/library/" + nb.Item1 + ".nb", SourceID = nb.Item2, NotebookSource = NotebookModel.ENoteBookSource.Pen, DateAddedToLibrary = DateTime.Now });
            byte[] raw = File.ReadAllBytes(notebooks.DBName);
            // A plain XML store starts with '<'. Any other first byte is printed as encrypted.
            Console.WriteLine("{0}: {1} bytes, encrypted: {2}", notebooks.DBName, raw.Length, raw[0] != (byte)'<');
            // Of the three notebooks, A-1 and B-2 are given source P1, so two lines are expected.
            foreach (NotebookModel nb in notebooks.SelectNotebooksForPen("P1"))
                Console.WriteLine("  pen P1 notebook {0}: {1} ({2})", nb.NotebookID, nb.NotebookName, nb.NotebookSerialNo);

            BundleDAL bundle = BundleDAL.CreateInstance(Path.Combine(root, "update.bnd"));
            bundle.FirmwareVersion = "3.2";
            bundle.UpdateModels(new List<BundleModel> {
                new BundleModel { IsNew = true, FileName = "/pkg/firmware.bin", Name = "firmware", SizeInBytes = 4096 },
                new BundleModel { IsNew = true, FileName = "/pkg/notes.app", Name = "notes", SizeInBytes = 512 } });
            Console.WriteLine("{0}: {1}", bundle.DBName, bundle.Description);
            // Passed without the /pkg/ folder that the entry was stored with.
            BundleModel fw = bundle.SelectByFileNameWithoutPath("firmware.bin");
            Console.WriteLine("  entry {0}: {1} bytes", fw.FileName, fw.SizeInBytes);
        }
    }
}
