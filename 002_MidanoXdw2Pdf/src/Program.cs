/*
 * Converts a DocuWorks file into one PDF, or splits a PDF into one file per page, and writes the
 * output into the input's own directory. Main checks the arguments and sets the static path,
 * directory and resolution fields. Both converters read those fields, so Main must set them before
 * either one runs. XDW pages are exported one by one through the DocuWorks toolkit and, when there
 * are several, merged with PdfSharp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FujiXerox.DocuWorks.Toolkit;
using static FujiXerox.DocuWorks.Toolkit.Xdwapi;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Midano.Xdw2Pdf
{
    public class Program
    {
        //読み込みファイルパス
        static string _basePath;
        //保存ディレクトリ
        static string _saveDir;
        //解像度
        static int _dpi;

        /// <summary>
        /// Takes the input path and an optional resolution. It returns 0 on success, 1 for a wrong
        /// argument count, 2 for a missing file, 3 for an unsupported extension and 4 when the XDW
        /// cannot be opened.
        /// </summary>
        public static int Main(string[] args)
        {
            //変換ツールの引数チェック
            if (!(args.Length == 1 || args.Length == 2))
            {
                Console.Write("コマンドライン引数が不正です");
                return 1;
            }
            _basePath = args[0];
            if (!File.Exists(_basePath))
            {
                Console.Write("変換ファイルが存在しません");
                return 2;
            }
            // Defaults to 200. A non-numeric second argument makes int.Parse throw instead of
            // returning an exit code.
            _dpi = args.Length >= 2 ? int.Parse(args[1]) : 200;
            _saveDir = Path.GetDirectoryName(_basePath);
            // The extension is lower-cased, so ".XDW" and ".Pdf" are also accepted.
            var extension = Path.GetExtension(_basePath)?.ToLower();
            if (extension == ".xdw")
            {
                if (!ConvertDocuworks())
                {
                    Console.Write("変換ファイルを開けません");
                    return 4;
                }
            }
            else if (extension == ".pdf")
            {
                PaginationPdf();
            }
            else
            {
                Console.Write("XDW/PDF以外のファイルは変換できません");
                return 3;
            }
            return 0;
        }

        public static bool ConvertDocuworks()
        {
            var document = new XDW_DOCUMENT_HANDLE();
            var openMode = new XDW_OPEN_MODE_EX();
            openMode.Option = 1;
            openMode.AuthMode = 1;
            var ret = Xdwapi.XDW_OpenDocumentHandle(_basePath, ref document, openMode);
            // A negative toolkit result means the open failed, and Main reports this as exit code
            // 4.
            if (ret < 0)
            {
                return false;
            }
            //ドキュワークス情報の取得
            var docInfo = new XDW_DOCUMENT_INFO();
            Xdwapi.XDW_GetDocumentInformation(document, ref docInfo);
            int numberPages = docInfo.Pages;       //ページ数
            //ドキュワークスからPDFへの設定
            var imageOption = new XDW_IMAGE_OPTION_EX();
            imageOption.ImageType = 3;    //ファイル形式
            imageOption.Dpi = _dpi;    //解像度
            imageOption.Color = 1;      //色形式

            var pageFiles = new List<string>();
            for (int i = 1; i <= numberPages; i++)
            {
                var saveFilePath = string.Empty;
                // A single page is written straight to the final name. For example, a three-page
                // "doc.xdw" first produces doc_001.pdf to doc_003.pdf, which are later merged into
                // doc.pdf.
                if (numberPages > 1)
                {
                    saveFilePath = Path.Combine(_saveDir,
                        $"{Path.GetFileNameWithoutExtension(_basePath)}_{i:000}.pdf");
                }
                else
                {
                    saveFilePath = Path.Combine(_saveDir,
                        $"{Path.GetFileNameWithoutExtension(_basePath)}.pdf");
                }
                // Any file already at the target path is deleted before the page is written there.
                if (File.Exists(saveFilePath))
                {
                    File.Delete(saveFilePath);
                }
                //ページ変換
                Xdwapi.XDW_ConvertPageToImageFile(document, i, saveFilePath, imageOption);
                pageFiles.Add(saveFilePath);
            }
            //ページ別PDFを結合
            if (numberPages > 1)
            {
                using (var mergedDocument = new PdfDocument())
                {
                    foreach (var file in pageFiles)
                    {
                        // Import mode is needed so that the pages can be added to another
                        // document.
                        PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import);
                        foreach (PdfPage page in pdf.Pages)
                        {
                            mergedDocument.AddPage(page);
                        }
                        pdf.Close();
                    }
                    var savePath = Path.Combine(_saveDir, $"{Path.GetFileNameWithoutExtension(_basePath)}.pdf");
                    mergedDocument.Save(savePath);
                    mergedDocument.Close();
                }
                // The per-page files are removed only after the merged document has been saved.
                foreach (var file in pageFiles)
                {
                    File.Delete(file);
                }
            }
            //ドキュワークス解放
            Xdwapi.XDW_CloseDocumentHandle(document);
            // Finalize is called after the handle is closed, because the toolkit is not used
            // again.
            Xdwapi.XDW_Finalize();
            return true;
        }

        public static void PaginationPdf()
        {
            // Import mode lets each page be copied into its own new document.
            var doc = PdfReader.Open(_basePath, PdfDocumentOpenMode.Import);
            var pageNum = 1;
            foreach (var page in doc.Pages)
            {
                using (var pageDocument = new PdfDocument())
                {
                    pageDocument.AddPage(page);
                    // The page number is a three-digit prefix. For example, page 2 of "a.pdf" is
                    // saved as "002_a.pdf".
                    var saveFile = Path.Combine(_saveDir, $"{pageNum:000}_{Path.GetFileNameWithoutExtension(_basePath)}.pdf");
                    pageDocument.Save(saveFile);
                    pageDocument.Close();
                    Console.WriteLine("Pagination:" + Path.GetFileNameWithoutExtension(saveFile));
                }
                pageNum++;
            }
            doc.Close();
        }
    }
}
