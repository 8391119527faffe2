using System.Windows;

namespace Midano.SmartRead.Bankbook
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 「設定」ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            //設定画面をダイアログで開く
            var settingWindow = new SettingWindow { Owner = this };
            // ShowDialog blocks until the settings window closes, and Owner keeps that window
            // above this one meanwhile.
            settingWindow.ShowDialog();
        }
    }
}
