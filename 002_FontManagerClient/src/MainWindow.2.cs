using BitmapUtility;
using ClipboardEx;
using ComUtility;
using Configuration;
using Configuration.Version3;
using DataAlgorithm;
using ExceptionUtility;
using FileOperation;
using FontManagerClient.UI;
using FontManagerClient.Utility;
using FontManagerDataMiner;
using FontManagerDataMiner.UI;
using FontManagerUpgrade;
using IOTransmission;
using Microsoft.WindowsAPICodePack.Dialogs;
using Notifications;
using PictureManipulation;
using Resources;
using SQLDBOperation;
using StringUtility;
using SystemUtility;
using XmlUtility;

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
