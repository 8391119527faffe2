// Windows API Code Pack の代替 (stand-in)。どのパッケージ配布元にもないため、
// SettingWindow.SelectSaveDir_Click が呼ぶ部分だけを持ち、フォルダ選択は
// .NET Framework の System.Windows.Forms.FolderBrowserDialog に任せる。
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool RestoreDirectory { get; set; }
        public string FileName { get; private set; }

        /// <summary>
        /// This stub always picks a folder and ignores IsFolderPicker; the Code Pack picks files
        /// when it is false.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }

        public void Dispose()
        {
        }
    }
}
