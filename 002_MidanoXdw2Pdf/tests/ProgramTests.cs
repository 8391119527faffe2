/*
 * Each test runs Program.Main in-process on files it writes to a temporary folder, then checks the
 * exit code and the page counts of the PDFs left beside the input. A multi-page .xdw must become
 * one PDF named after it, and a .pdf must be split into files numbered 001_, 002_ and so on. Bad
 * input must map to exit codes 1 to 4.
 */
using System;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Midano.Xdw2Pdf.Tests
{
    /// <summary>
    /// Program は静的フィールドに状態を持つため、テストはこのクラス一つにまとめる
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit gives each test its own class instance, so this random name gives every test a
        /// fresh folder, which Dispose deletes together with all output.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ProgramTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static int PageCount(string path)
        {
            using (var pdf = PdfReader.Open(path, PdfDocumentOpenMode.Import))
            {
                return pdf.PageCount;
            }
        }

        [Fact]
        public void XdwOfThreePagesBecomesOnePdf()
        {
            var xdw = Path.Combine(_dir, "three.xdw");
            // The form feeds make three pages in the .xdw format read here.
            File.WriteAllText(xdw, "一\f二\f三");

            Assert.Equal(0, Program.Main(new[] { xdw }));

            Assert.Equal(3, PageCount(Path.Combine(_dir, "three.pdf")));
            Assert.Empty(Directory.GetFiles(_dir, "three_*.pdf"));
        }

        [Fact]
        public void XdwOfOnePageIsWrittenWithoutMerging()
        {
            var xdw = Path.Combine(_dir, "one.xdw");
            File.WriteAllText(xdw, "one page");

            Assert.Equal(0, Program.Main(new[] { xdw, "300" }));

            Assert.Equal(1, PageCount(Path.Combine(_dir, "one.pdf")));
        }

        [Fact]
        public void PdfIsSplitIntoOneFilePerPage()
        {
            var pdf = Path.Combine(_dir, "book.pdf");
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.AddPage();
                document.AddPage();
                document.Save(pdf);
            }

            Assert.Equal(0, Program.Main(new[] { pdf }));

            foreach (var name in new[] { "001_book.pdf", "002_book.pdf", "003_book.pdf" })
            {
                Assert.Equal(1, PageCount(Path.Combine(_dir, name)));
            }
            // No 004_ file means there is exactly one file per page.
            Assert.False(File.Exists(Path.Combine(_dir, "004_book.pdf")));
        }

        [Fact]
        public void WrongUseReturnsItsExitCode()
        {
            var txt = Path.Combine(_dir, "note.txt");
            File.WriteAllText(txt, "text");

            // Main returns 1 for zero or three arguments, 2 for a missing path and 3 for an
            // existing .txt file.
            Assert.Equal(1, Program.Main(new string[0]));
            Assert.Equal(1, Program.Main(new[] { txt, "200", "extra" }));
            Assert.Equal(2, Program.Main(new[] { Path.Combine(_dir, "missing.xdw") }));
            Assert.Equal(3, Program.Main(new[] { txt }));

            var locked = Path.Combine(_dir, "locked.xdw");
            File.WriteAllText(locked, "locked");
            // FileShare.None keeps the file locked until the using block ends, so Main cannot read
            // it and must return 4.
            using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Equal(4, Program.Main(new[] { locked }));
            }
        }
    }
}
