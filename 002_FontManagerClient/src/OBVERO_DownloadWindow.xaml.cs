/*
 * Code-behind for a small download window that sits at the bottom-right corner of the screen work
 * area and lists the download job queue held by ARAP_FlowDownloadFontDispatcher. The constructor
 * binds that queue to the list and raises a static counter. The UI1_ helpers place and animate the
 * window on entry, on resize and on exit. The close button does not close the window at once: it
 * starts a slide-down fade-out, and when that finishes the window hides and closes. The Closing
 * handler then unbinds the list and the Closed handler lowers the counter.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
    public partial class OBVERO_DownloadWindow
    {
        /// <summary>
        ///     静态参数
        /// </summary>
        public static int intWindowNum = 0;

        /*-----------------------------------------------------------------------------------------------------------------*/
        /// <summary>
        ///     动画护具
        /// </summary>
        // 下载窗口: 锚点
        private static readonly int DOWNLOADWINDOW_Margin_Right = 10;
        /// <summary>
        /// Together with the right margin, keeps the window's bottom-right corner 10 units inside
        /// the work area's bottom-right corner.
        /// </summary>
        private static readonly int DOWNLOADWINDOW_Margin_Bottom = 10;

        //内容框: 消失            
        private static readonly Double DOWNLOADWINDOW_Action_Window_ShowTopShift   = 100;
        /// <summary>
        /// Vertical travel of the exit animation: the window slides down this far from its current
        /// Top while it fades out.
        /// </summary>
        private static readonly Double DOWNLOADWINDOW_Action_Window_HideTopShift   = 100;
        private static readonly Double DOWNLOADWINDOW_Action_Window_ShowOpacity    = 1.0d;
        private static readonly Double DOWNLOADWINDOW_Action_Window_HideOpacity    = 0.0d;
        /// <summary>
        /// The entrance takes 200 ms and the exit 300 ms; the resize replay also uses the entrance
        /// duration.
        /// </summary>
        private static readonly Double DOWNLOADWINDOW_Action_Window_ShowDurationMs = 200;
        private static readonly Double DOWNLOADWINDOW_Action_Window_HideDurationMs = 300;

        /*-----------------------------------------------------------------------------------------------------------------*/
        // 构造函数
        public OBVERO_DownloadWindow()
        {
            // The count rises before InitializeComponent, so it goes up even if building the UI
            // throws; only the Closed handler lowers it.
            OBVERO_DownloadWindow.intWindowNum++;
            this.InitializeComponent();
            // The list shows the shared queue object itself, so jobs added to or removed from it
            // appear here as far as that collection raises change notifications.
            this.UI_DownloadWindow_DownloadList.ItemsSource = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue;
        }
        /*-----------------------------------------------------------------------------------------------------------------*/
        // UI事件
        private void EV_DownloadWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Placement needs ActualWidth and ActualHeight, which stay 0 until layout has run, so
            // entry is done only once the window has loaded.
            UI1_WindowEnter();
        }
        private void EV_DownloadWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any size change re-anchors the window to the corner and replays the slide-up, so a
            // change in height keeps the bottom edge at the same margin.
            UI1_ResizeHeight();
        }
        private void DownloadList_Item_Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Each item container that loads scrolls the list to the bottom, so the newest job at
            // the end of the queue stays in view.
            UI_DownloadWindow_DownloadList_Scroll.ScrollToEnd();
        }
        private void EV_DownloadWindow_CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing happens only when the fade-out animation completes.
            UI1_WindowExit();
        }
        private void EV_DownloadWindow_Closing(object sender, CancelEventArgs e)
        {
            // Unbinding here means the list stops tracking the shared queue once the window starts
            // closing.
            this.UI_DownloadWindow_DownloadList.ItemsSource = null;
        }
        private void EV_DownloadWindow_Closed(object sender, EventArgs e)
        {
            // Pairs with the increment in the constructor.
            OBVERO_DownloadWindow.intWindowNum--;
        }
        /*-----------------------------------------------------------------------------------------------------------------*/
        /* UI效果 */
        private void UI1_WindowEnter()
        {
            // Window: set location
            double dblWorkAreaX     = System.Windows.SystemParameters.WorkArea.Right;           // 全屏: 右那条边的 X坐标
            double dblWorkAreaY     = System.Windows.SystemParameters.WorkArea.Bottom;          // 全屏: 下面那条边的 Y坐标
            // Example: if the work area ends at Right 1920 and Bottom 1040 and the window is
            // 300×400, Left = 1920 − 300 − 10 = 1610 and Top = 1040 − 400 − 10 = 630.
            double dblLocationX     = dblWorkAreaX - this.ActualWidth - DOWNLOADWINDOW_Margin_Right;
            double dblLocationY     = dblWorkAreaY - this.ActualHeight - DOWNLOADWINDOW_Margin_Bottom;
            this.Left               = dblLocationX;
            this.Top                = dblLocationY;

            // Window: set animation
            DoubleAnimation animation_Top       = new DoubleAnimation();
            animation_Top.Duration              = new Duration(TimeSpan.FromMilliseconds(DOWNLOADWINDOW_Action_Window_ShowDurationMs));
            // Starts 100 below the target, so in the example the window rises from 730 to 630.
            animation_Top.From                  = dblLocationY + DOWNLOADWINDOW_Action_Window_ShowTopShift;
            animation_Top.To                    = dblLocationY;
            this.BeginAnimation(Window.TopProperty, animation_Top);
                
            DoubleAnimation animation_Opacity   = new DoubleAnimation();
            animation_Opacity.Duration          = new Duration(TimeSpan.FromMilliseconds(DOWNLOADWINDOW_Action_Window_ShowDurationMs));
            // Fades in from 0 to 1 over the same 200 ms as the slide.
            animation_Opacity.From              = DOWNLOADWINDOW_Action_Window_HideOpacity;
            animation_Opacity.To                = DOWNLOADWINDOW_Action_Window_ShowOpacity;
            this.BeginAnimation(Window.OpacityProperty, animation_Opacity);
        }

        private void UI1_WindowExit()
        {
            double dblLocationX                 = this.Left;
            // The slide starts from wherever the window is now, not from the computed corner.
            double dblLocationY                 = this.Top;

            // Window: set animation
            DoubleAnimation animation_Top       = new DoubleAnimation();
            animation_Top.Duration              = new Duration(TimeSpan.FromMilliseconds(DOWNLOADWINDOW_Action_Window_HideDurationMs));
            animation_Top.From                  = dblLocationY;
            animation_Top.To                    = dblLocationY + DOWNLOADWINDOW_Action_Window_HideTopShift;
            this.BeginAnimation(Window.TopProperty, animation_Top);
                
            DoubleAnimation animation_Opacity   = new DoubleAnimation();
            animation_Opacity.Duration          = new Duration(TimeSpan.FromMilliseconds(DOWNLOADWINDOW_Action_Window_HideDurationMs));
            animation_Opacity.From              = DOWNLOADWINDOW_Action_Window_ShowOpacity;
            animation_Opacity.To                = DOWNLOADWINDOW_Action_Window_HideOpacity;
            // The close is deferred until the fade ends. Hide makes the window vanish at once, and
            // then Close runs the Closing and Closed handlers.
            animation_Opacity.Completed        += (s, a) =>
                { this.Hide(); this.Close(); };
            this.BeginAnimation(Window.OpacityProperty, animation_Opacity);
        }
        private void UI1_ResizeHeight()
        {
            // Window: set location
            double dblWorkAreaX                 = System.Windows.SystemParameters.WorkArea.Right;           // 全屏: 右那条边的 X坐标
            double dblWorkAreaY                 = System.Windows.SystemParameters.WorkArea.Bottom;          // 全屏: 下面那条边的 Y坐标
            double dblLocationX                 = dblWorkAreaX - this.ActualWidth -DOWNLOADWINDOW_Margin_Right;
            double dblLocationY                 = dblWorkAreaY - this.ActualHeight - DOWNLOADWINDOW_Margin_Bottom;
            this.Left                           = dblLocationX;
            this.Top                            = dblLocationY;
            
            // Window: set animation
            DoubleAnimation animation_Top       = new DoubleAnimation();
            // Same placement as the entrance, but only Top is animated. Opacity is left alone, so
            // a resize while the window is visible just replays the 100-unit rise.
            animation_Top.Duration              = new Duration(TimeSpan.FromMilliseconds(DOWNLOADWINDOW_Action_Window_ShowDurationMs));
            animation_Top.From                  = dblLocationY + DOWNLOADWINDOW_Action_Window_ShowTopShift;
            animation_Top.To                    = dblLocationY;
            this.BeginAnimation(Window.TopProperty, animation_Top);
        }
        /*-----------------------------------------------------------------------------------------------------------------*/
    }
}
