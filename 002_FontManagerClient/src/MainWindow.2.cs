
using System.Dynamic;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace FontManagerClient
{
    public partial class MainWindow : Window
    {

    }
}
