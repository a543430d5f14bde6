/*
 * Declares window-state fields for the partial MainWindow class: maximize and drag flags, two
 * mouse-down Point values, two sets of left, top, width and height doubles, and two public flags
 * that start false. Nothing in this part of the class reads or writes them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.IO.Pipes;
using System.Web.Script.Serialization;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.WebSockets;

namespace FontManagerClient
{
    public partial class MainWindow : Window
    {
        #region

        private bool booWindowMaximized;        // 窗口是否已经最大化
        private Point ptDpiMouseDownInScreen;   // 鼠标在屏幕上的位置
        private bool booWindowDragging;         // 正在拖动
        private Point ptDpiMouseDownInWindow;   // 鼠标在窗口上的位置

        // 最大化之前窗口的位置和大小
        private double dblWindowDefaultLeft;
        private double dblWindowDefaultTop;
        private double dblWindowDefaultWidth;
        private double dblWindowDefaultHeight;
        /// <summary>
        /// A second left, top, width and height set, kept apart from the Default set above so both
        /// can be held at once.
        /// </summary>
        private double dblWindowNormalLeft;
        private double dblWindowNormalTop;
        private double dblWindowNormalWidth;
        private double dblWindowNormalHeight;


        // 全局：窗体准备完成
        public bool booWindowReady = false;
        // 全局：关闭更新提示
        public bool booStopAppUpdateNotify = false;


        #endregion
    }
}
