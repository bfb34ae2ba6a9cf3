/*
 * Writes a small pen document's files into a src folder and packs each top-level entry into
 * notebook.afd with ObvaNor.AddItem. It then loads the file as an LSDocument and prints its
 * summary, page templates, inked pages, licence and user-data folder. Finally it extracts the user
 * data to an out folder and prints the one note back.
 */
using System;
using System.IO;
using System.Linq;
using com.Quabenor.Desktop.Utilities.Zip;
using GARTATRO.Desktop.AFDDB;

namespace Examples
{
    // Writes a small pen document with 005's zip (in the document stand-in's format: 2 templates x 2 copies, ink of two pens,
    // a licence, user data), then reads it through GARTATRO.Desktop.AFDDB: summary, templates, inked pages, user data.
    public static class DocumentsExample
    {
        public static void Run(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "documents_example");
            // Cleared first, so AddItem starts a new archive rather than adding to one left by an
            // earlier run.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            string afd = Path.Combine(dir, "notebook.afd");
            string src = Path.Combine(dir, "src");
            // Writes text to a path relative to src, creating the parent folders first. For
            // example, pages/0/page.txt creates src/pages/0.
            Action<string, string> add = (e, t) =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(src, e)));
                File.WriteAllText(Path.Combine(src, e), t);
            };
            // The document header. Its page range and copy count are what the summary line prints
            // back.
            add("document.txt", "title=Site notebook\nauthor=Ann\npagestart=1.2.3.0\npagestop=1.2.3.4\ncopies=2\n");
            add("pages/0/page.txt", "width=4000\nheight=6000\npattern=1\n");
            add("pages/0/page.area", "256 rect 0,0 2000,1000\n");
            add("pages/0/page.gfx", "image x=0 y=0 w=4000 h=6000 page=0 file=plan.png\n");
            add("pages/1/page.txt", "width=4000\nheight=6000\npattern=1\n");
            // The ink that the inked-page loop prints, with its strokes and pen ids.
            add("pendata.txt", "T 1.2.3.0 11 1700000000000\nS 0 10,10 20,20\nT 1.2.3.3 22 1700000009000\nS 5 1,1 2,2 3,3\n");
            add("licenses/LIC1", "uniqueid=LIC1\nname=Demo licence\ncreated=20240105\nexpires=20301231\n");
            add("userdata/notes/todo.txt", "check the kitchen plan");
            // Only top-level entries are added, each with an empty target path: files directly,
            // and the pages, licenses and userdata folders as whole items.
            foreach (string item in Directory.GetFileSystemEntries(src))
                ObvaNor.AddItem(afd, item, "");

            // The document is disposed at the end of the block, before the user data is extracted
            // from the same file.
            using (LSDocument doc = LSDocument.LoadDocument(afd))
            {
                Console.WriteLine("'{0}' by {1}: {2} templates x {3} copies, pages {4} .. {5}, {6} writable",
                    doc.documentInfo.title, doc.documentInfo.author, doc.numberOfPageTemplates, doc.numberOfCopies,
                    LSPageAddress.ConvertAddressToPA(doc.pageAddressLow), LSPageAddress.ConvertAddressToPA(doc.pageAddressHigh),
                    doc.numberOfWritablePages);
                foreach (LSPageTemplate t in doc.pageTemplates)
                    Console.WriteLine("template {0}: {1}x{2}, {3} graphics, {4} areas", t.pageNumber, t.width, t.height,
                        t.graphicsCollection.Count, t.areaCollection == null ? 0 : t.areaCollection.Count);
                foreach (LSPageInstance p in doc.pageInstances)
                    Console.WriteLine("inked page {0} (template {1}, copy {2}): {3} strokes by pens {4}",
                        LSPageAddress.ConvertAddressToPA(p.pageAddress), p.pageNumber, p.copy, p.NumStrokes,
                        string.Join(",", p.transactionCollection.Select(t => t.penID)));
                // Reads licences[0]; only one licence file is written above.
                Console.WriteLine("licence: {0} until {1:yyyy-MM-dd}", doc.licenses[0].name, doc.licenses[0].expireDate);
                Console.WriteLine("user data: " + string.Join(", ", doc.FileSystem.getDirectoryList("userdata")));
            }
            // The extracted note keeps its userdata/notes path below out, as the read on the next
            // line expects.
            LSDocumentUserDataUtil.ExtractUserData(afd, Path.Combine(dir, "out"));
            Console.WriteLine("extracted: " + File.ReadAllText(Path.Combine(dir, "out", "userdata", "notes", "todo.txt")));
        }
    }
}
