// DocuWorks Toolkit の代替 (stand-in)。本物の Toolkit はどのパッケージ配布元にもないため、
// Program.cs が呼ぶ型と関数だけを持つ。
// 代替の .xdw 形式: UTF-8 のテキストファイルで、ページの区切りは改ページ文字 (\f)。
// ページ変換は、そのページのテキストを PDFsharp で描いた 1 ページの PDF を書く。
using System.IO;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;

namespace FujiXerox.DocuWorks.Toolkit
{
    public static class Xdwapi
    {
        public class XDW_DOCUMENT_HANDLE
        {
            internal string[] PageTexts;
        }

        public class XDW_OPEN_MODE_EX
        {
            public int Option;
            public int AuthMode;
        }

        public class XDW_DOCUMENT_INFO
        {
            public int Pages;
        }

        public class XDW_IMAGE_OPTION_EX
        {
            public int ImageType;
            public int Dpi;
            public int Color;
        }

        public static int XDW_OpenDocumentHandle(string filePath, ref XDW_DOCUMENT_HANDLE handle, XDW_OPEN_MODE_EX mode)
        {
            try
            {
                handle.PageTexts = File.ReadAllText(filePath, Encoding.UTF8).Split('\f');
                return 0;
            }
            catch (IOException)
            {
                return -1;
            }
        }

        public static int XDW_GetDocumentInformation(XDW_DOCUMENT_HANDLE handle, ref XDW_DOCUMENT_INFO info)
        {
            info.Pages = handle.PageTexts.Length;
            return 0;
        }

        /// <summary>
        /// The option is ignored and a one-page PDF is always written, unlike DocuWorks, which
        /// writes an image as the option asks.
        /// </summary>
        public static int XDW_ConvertPageToImageFile(XDW_DOCUMENT_HANDLE handle, int page, string outputPath, XDW_IMAGE_OPTION_EX option)
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FailsafeFontResolver();
            }
            using (var document = new PdfDocument())
            {
                var pdfPage = document.AddPage();
                using (var gfx = XGraphics.FromPdfPage(pdfPage))
                {
                    var font = new XFont("Arial", 12);
                    var y = 40.0;
                    foreach (var line in handle.PageTexts[page - 1].Split('\n'))
                    {
                        gfx.DrawString(line.TrimEnd('\r'), font, XBrushes.Black, 40, y);
                        y += 16;
                    }
                }
                document.Save(outputPath);
            }
            return 0;
        }

        public static int XDW_CloseDocumentHandle(XDW_DOCUMENT_HANDLE handle)
        {
            handle.PageTexts = null;
            return 0;
        }

        public static int XDW_Finalize()
        {
            return 0;
        }
    }
}
