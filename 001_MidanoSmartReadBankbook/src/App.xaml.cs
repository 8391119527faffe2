using System.Windows;
namespace Midano.SmartRead.Bankbook
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
    }
}
