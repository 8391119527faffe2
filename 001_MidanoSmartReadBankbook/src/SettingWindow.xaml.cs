/*
 * Lets the user view and edit the program's settings, which are kept as JSON in settings.config
 * beside the executable. The constructor finds the executable's folder and then loads the file
 * into the form controls. Save writes every control value back to that same file as one JSON
 * object and closes the window. The write side builds the JSON by hand, and the read side doubles
 * every backslash before parsing, so a folder path stored with single backslashes parses back
 * correctly. Any error while choosing a folder, loading or saving is shown in a message box
 * instead of propagating.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Midano.SmartRead.Bankbook
{
    /// <summary>
    /// SettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary>実行ファイルのフォルダ名</summary>
        private string _executeDir;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public SettingWindow()
        {
            // The controls must exist before ReadSettings fills them, so this call comes first.
            InitializeComponent();

            //実行ファイルの起動パス名・フォルダを取得
            string[] commands = Environment.GetCommandLineArgs();
            // The first command-line argument is the running program's path. Taking its folder
            // ties settings.config to the executable's location rather than to the current working
            // directory.
            _executeDir = Path.GetDirectoryName(commands[0]);

            //設定ファイル読込
            ReadSettings();
        }

        /// <summary>
        /// 「保存先」フォルダ選択ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectSaveDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //「フォルダーの選択」ダイアログ
                using (CommonOpenFileDialog dlg = new CommonOpenFileDialog
                {
                    Title = "フォルダを選択してください",
                    IsFolderPicker = true,
                    RestoreDirectory = true
                })
                {
                    // On cancel, SaveDir is left unchanged.
                    if (dlg.ShowDialog() != CommonFileDialogResult.Ok)
                    {
                        // Returns focus to this window after the modal folder dialog closes.
                        Activate();
                        return;  //キャンセル時の処理
                    }
                    SaveDir.Text = dlg.FileName;
                }

                Activate();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("エラーが発生しました。\n\n" + ex.Message, "エラー", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 「保存」ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Only an empty save folder blocks saving; the API key and check boxes are not
            // validated.
            if (string.IsNullOrEmpty(SaveDir.Text))
            {
                System.Windows.MessageBox.Show("保存先を入力してください", "エラー", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                SaveDir.Focus();
                return;
            }

            try
            {
                //暗号化なし
                string apikey = ApiKey.Password;

                //データを格納
                string jsontext = "{ \"apiKey\":\"" + apikey +
                                  "\",\"savePath\":\"" + SaveDir.Text +
                                  "\",\"yearYYYY\":" + CheckYearYYYY.IsChecked.ToString().ToLower() +
                                  ",\"joinDate\":" + CheckJoinDate.IsChecked.ToString().ToLower() + 
                                  ",\"joinDescription\":" + CheckJoinDescription.IsChecked.ToString().ToLower() +
                                  ",\"errorCheck\":" + CheckErrorCheck.IsChecked.ToString().ToLower() +
                                  ",\"setZero\":" + CheckSetZero.IsChecked.ToString().ToLower() +
                                  ",\"setFileName\":" + CheckSetFileName.IsChecked.ToString().ToLower() + "}";

                //ファイルとして保存
                File.WriteAllText(Path.Combine(_executeDir, "settings.config"), jsontext, Encoding.UTF8);

                System.Windows.MessageBox.Show("保存しました。", "情報", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                // The window closes only after the file write succeeded; on failure it stays open
                // with the entered values.
                Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("エラーが発生しました。\n\n" + ex.Message, "エラー", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 設定ファイルを読み込み、フォームにセットする
        /// </summary>
        private void ReadSettings()
        {
            try
            {
                //データ取得

                //UTF-8で読込
                string filejson = File.ReadAllText(Path.Combine(_executeDir, "settings.config"), Encoding.UTF8);

                //ディレクトリを含む場合に\が認識されないため置き換え
                filejson = filejson.Replace(@"\", @"\\");

                // Deserializing into an ExpandoObject through dynamic lets each JSON key be read
                // as a member, and JSON booleans arrive as bool and assign directly to IsChecked.
                // A key missing from the file throws when it is read, so controls set before it
                // keep their loaded values and later ones keep their defaults.
                dynamic settings = JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(filejson);

                //取得した情報をフォームにセット

                //APIキー
                this.ApiKey.Password = settings.apiKey;

                //保存先
                this.SaveDir.Text = settings.savePath;

                //ヘッダ 年をYYYY表記にする
                this.CheckYearYYYY.IsChecked = settings.yearYYYY;

                //ヘッダ 取引日を結合する
                this.CheckJoinDate.IsChecked = settings.joinDate;

                //ヘッダ 内容を結合する
                this.CheckJoinDescription.IsChecked = settings.joinDescription;

                //OCRエラーチェック
                this.CheckErrorCheck.IsChecked = settings.errorCheck;

                //空白欄に0を設定する
                this.CheckSetZero.IsChecked = settings.setZero;

                //通知をファイル名で行う
                this.CheckSetFileName.IsChecked = settings.setFileName;
            }
            catch (Exception ex)
            {
                // Also reached when settings.config does not exist, which leaves the form at its
                // designer defaults.
                System.Windows.MessageBox.Show("エラーが発生しました。\n\n" + ex.Message, "エラー", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Opens the survey form address through Process.Start.
        /// </summary>
        private void Survey_Click(object sender, RoutedEventArgs e)
        {
            //アンケートフォーム
            Process.Start("https://forms.office.com/r/SURVEY_FORM_ID");
        }

    }
}
