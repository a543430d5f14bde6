/*
 * Shows one notification balloon in the bottom-right corner of the work area, stacked above any
 * other open balloons. The constructor chooses the icon, the button visibility and the follow-up
 * action from the item's balloon type, and Loaded slides and fades the window in, starting an
 * auto-hide timer when a show time is set. Every way of dismissing it runs the exit animation,
 * which calls Close once the fade ends. Closing clears the item's displaying flag. Closed opens
 * the chosen page in the main window, removes this window from the shared
 * ARAP_Balloon.bwListBalloonWindow list and moves the remaining balloons to their new slots, so a
 * window's position depends on its index in that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static FontManagerClient.ARAP_NewsList;
using static FontManagerClient.ARAP_Balloon;
using static FontManagerClient.ARAP_Timer;

namespace FontManagerClient {
    public partial class OBVERO_BalloonWindow : Window {

        /// <summary>
        /// Created only in Loaded when the item's show time is positive; otherwise it stays null,
        /// which is why the close paths check it before stopping it.
        /// </summary>
        private ARAP_DispatcherTimer dTimerAutoHideBalloon;

        private enum NextStep { None, OpenNewsList, OpenOrderList, OpenFontList, OpenWebPage };
        /// <summary>
        /// Set in the constructor and reset to None by the mute, later, close-button and timer
        /// paths; a click on the balloon body keeps it, so that click leads Closed to open the
        /// page.
        /// </summary>
        private NextStep emNextStep;

        /// <summary>
        /// Offsets in WPF device-independent units. Between is added below each stacked balloon,
        /// and Bottom is added once under the whole stack.
        /// </summary>
        private static readonly int BALLOONWINDOW_Margin_Right = 10;
        private static readonly int BALLOONWINDOW_Margin_Bottom = 10;
        private static readonly int BALLOONWINDOW_Margin_Between = 10;

        /// <summary>
        /// Negative shifts: entering starts 30 units above the final Top and drops into place, and
        /// exiting rises 30 units while it fades.
        /// </summary>
        private static readonly double BALLOONWINDOW_Action_Window_ShowTopShift = -30;
        private static readonly double BALLOONWINDOW_Action_Window_HideTopShift = -30;

        private static readonly double BALLOONWINDOW_Action_Window_ShowOpacity = 1;
        private static readonly double BALLOONWINDOW_Action_Window_HideOpacity = 0;

        /// <summary>
        /// Milliseconds for the fade-in, the fade-out and the re-stacking slide after another
        /// balloon closes.
        /// </summary>
        private static readonly double BALLOONWINDOW_Action_Window_ShowDurationMs = 200;
        private static readonly double BALLOONWINDOW_Action_Window_HideDurationMs = 300;
        private static readonly double BALLOONWINDOW_Action_Window_MoveDurationMs = 300;

        #region OBVERO_NumberedWindow

        /// <summary>
        /// News and Expiring items both lead to the news list; only Expiring items show the mute
        /// and later buttons. Any other type uses the default icon and opens nothing. The item is
        /// kept as DataContext, and every handler reads it back with an as-cast.
        /// </summary>
        public OBVERO_BalloonWindow(DisplayBalloonItem biItem) {
            InitializeComponent();

            if (biItem.emBalloonType == BalloonType.News) {
                this.UI_BalloonWindow_MuteButton.Visibility = Visibility.Hidden;
                this.UI_BalloonWindow_LaterButton.Visibility = Visibility.Hidden;
                this.UI_BalloonWindow_BalloonTypeImage.Source = this.FindResource("UI_BalloonWindow_BalloonTypeImage_ImgNews") as ImageSource;
                this.emNextStep = NextStep.OpenNewsList;
            } else if (biItem.emBalloonType == BalloonType.Expiring) {
                this.UI_BalloonWindow_MuteButton.Visibility = Visibility.Visible;
                this.UI_BalloonWindow_LaterButton.Visibility = Visibility.Visible;
                this.UI_BalloonWindow_BalloonTypeImage.Source = this.FindResource("UI_BalloonWindow_BalloonTypeImage_ImgExpiring") as ImageSource;
                this.emNextStep = NextStep.OpenNewsList;
            } else {
                this.UI_BalloonWindow_MuteButton.Visibility = Visibility.Hidden;
                this.UI_BalloonWindow_LaterButton.Visibility = Visibility.Hidden;
                this.UI_BalloonWindow_BalloonTypeImage.Source = this.FindResource("UI_BalloonWindow_BalloonTypeImage_ImgDefault") as ImageSource;
                this.emNextStep = NextStep.None;
            }

            this.DataContext = biItem;
        }

        #endregion

        #region UI

        /// <summary>
        /// Runs after layout, so ActualWidth and ActualHeight are known when UI1_BalloonEnter
        /// places the window. For example, an intShowMilliSecond of 5000 gives a 5-second timer
        /// whose tick dismisses the balloon.
        /// </summary>
        private void EV_BalloonWindow_Loaded(object sender, RoutedEventArgs e) {
            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;
            biItem.booNowDisplaying = true;

            this.UI1_BalloonEnter();

            // A zero or negative show time creates no timer, so the balloon stays until the user
            // dismisses it.
            if (biItem.intShowMilliSecond > 0) {
                TimeSpan tsTimeSpan = new TimeSpan(0, 0, 0, 0, biItem.intShowMilliSecond);
                this.dTimerAutoHideBalloon = new ARAP_DispatcherTimer("TimerBW");
                this.dTimerAutoHideBalloon.Tick += new EventHandler(EV_dTimerAutoHideBalloon_Tick);
                this.dTimerAutoHideBalloon.Tag = this;
                this.dTimerAutoHideBalloon.DT_Start(tsTimeSpan);
            }
        }

        /// <summary>
        /// Records the mute only for Expiring items, the one type that shows this button. The next
        /// step is cleared so that closing opens no page.
        /// </summary>
        private void EV_BalloonWindow_MuteButton_Click(object sender, RoutedEventArgs e) {
            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;

            if (biItem.emBalloonType == BalloonType.Expiring) {
                this.UI1_SetExpiringMute(biItem);
            }

            this.emNextStep = NextStep.None;
            this.UI1_BalloonExit();
        }

        /// <summary>
        /// Pushes the item's start time later by tsShowBalloon_RemindLater, then closes the balloon
        /// without opening a page.
        /// </summary>
        private void EV_BalloonWindow_LaterButton_Click(object sender, RoutedEventArgs e) {
            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;

            if (biItem.emBalloonType == BalloonType.Expiring) {
                this.UI1_SetExpiringLater(biItem);
            }

            this.emNextStep = NextStep.None;
            this.UI1_BalloonExit();
        }

        /// <summary>
        /// The timer is stopped first so that it does not tick again while the 300 ms exit
        /// animation runs. A timed-out News balloon is recorded as hinted, just as if it had been
        /// closed by hand.
        /// </summary>
        private void EV_dTimerAutoHideBalloon_Tick(object sender, EventArgs e) {
            this.dTimerAutoHideBalloon.Stop();

            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;

            if (biItem.emBalloonType == BalloonType.News) {
                this.UI1_SetNewsAlreadyHint(biItem);
            }

            this.emNextStep = NextStep.None;
            this.UI1_BalloonExit();
        }

        /// <summary>
        /// The timer may never have been created, or may already be stopped, so both are checked
        /// before stopping it.
        /// </summary>
        private void EV_BalloonWindow_CloseButton_Click(object sender, RoutedEventArgs e) {
            if (this.dTimerAutoHideBalloon != null && this.dTimerAutoHideBalloon.booIsActivated == true) {
                this.dTimerAutoHideBalloon.Stop();
            }

            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;

            if (biItem.emBalloonType == BalloonType.News) {
                this.UI1_SetNewsAlreadyHint(biItem);
            }

            this.emNextStep = NextStep.None;
            e.Handled = true;
            this.UI1_BalloonExit();
        }

        /// <summary>
        /// Unlike the buttons, this path leaves emNextStep as the constructor set it, so clicking a
        /// News or Expiring balloon opens the news list after the fade.
        /// </summary>
        private void EV_BalloonWindow_MouseUp(object sender, MouseButtonEventArgs e) {
            if (this.dTimerAutoHideBalloon != null && this.dTimerAutoHideBalloon.booIsActivated == true) {
                this.dTimerAutoHideBalloon.Stop();
            }

            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;

            if (biItem.emBalloonType == BalloonType.News) {
                this.UI1_SetNewsAlreadyHint(biItem);
            }

            this.UI1_BalloonExit();
        }

        /// <summary>
        /// The timer is stopped here as well, so a balloon closed through any path leaves no
        /// running timer behind.
        /// </summary>
        private void EV_BalloonWindow_Closing(object sender, CancelEventArgs e) {
            DisplayBalloonItem biItem = this.DataContext as DisplayBalloonItem;
            biItem.booNowDisplaying = false;
            if (dTimerAutoHideBalloon != null) {
                this.dTimerAutoHideBalloon.DT_Stop();
            }
        }

        /// <summary>
        /// All pages are closed before the toggle button is checked, so only the requested page is
        /// open. A minimized main window is restored to the screen centre, and otherwise it is only
        /// activated.
        /// </summary>
        private void EV_BalloonWindow_Closed(object sender, EventArgs e) {
            OBVERO_BalloonWindow wdSelf = sender as OBVERO_BalloonWindow;

            if (wdSelf.emNextStep == NextStep.OpenNewsList) {
                App.wdMainWindow.UI_CloseAllNaviPages();
                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.IsChecked = true;
                if (App.wdMainWindow.WindowState == WindowState.Minimized) {
                    App.wdMainWindow.GUI_ShowNormalWindow_ScreenCenter();
                } else {
                    App.wdMainWindow.Activate();
                }
            } else if (wdSelf.emNextStep == NextStep.OpenOrderList) {
                App.wdMainWindow.UI_CloseAllNaviPages();
                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked = true;
                if (App.wdMainWindow.WindowState == WindowState.Minimized) {
                    App.wdMainWindow.GUI_ShowNormalWindow_ScreenCenter();
                } else {
                    App.wdMainWindow.Activate();
                }
            }

            // Removing this window shifts the indices of later balloons down by one. For example,
            // with a work area bottom of 1000 and 100-unit-high balloons, the balloon at index 2
            // sits at 1000-(110*3+10)=660; at index 1 it slides to 1000-(110*2+10)=770.
            ARAP_Balloon.bwListBalloonWindow.Remove(wdSelf);
            for (int i = 0; i < ARAP_Balloon.bwListBalloonWindow.Count; i++) {
                ARAP_Balloon.bwListBalloonWindow[i].BW_AdjustPosition();
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Lets other code dismiss the balloon with the usual animation, without opening a page and
        /// without marking a news item as hinted.
        /// </summary>
        public void BW_CloseWindow() {
            this.emNextStep = NextStep.None;

            this.UI1_BalloonExit();
        }

        /// <summary>
        /// Called from another balloon's Closed handler after the list has shrunk.
        /// </summary>
        public void BW_AdjustPosition() {
            this.UI1_BalloonAdjust();
        }

        #endregion

        #region Behaviors

        /// <summary>
        /// For example, with a 1920×1040 work area, a 300×100 window and index 0:
        /// x=1920-300-10=1610 and y=1040-(110*1+10)=920, and Top animates from 890 to 920 while
        /// opacity goes from 0 to 1 over 200 ms. If the window is not in the list, IndexOf gives -1
        /// and y becomes the work-area bottom minus 10.
        /// </summary>
        private void UI1_BalloonEnter() {
            int intMyIndex = ARAP_Balloon.bwListBalloonWindow.IndexOf(this);
            double x, y;
            double workingHeight = SystemParameters.WorkArea.Bottom;
            double workingWidth = SystemParameters.WorkArea.Right;

            //必须使用ActualWidth/ActualHeight，不能使用Width/Height。两者完全不一样。
            //Width/Height值为NaN，ActualWidth/ActualHeight才是实际的长度值

            x = workingWidth - this.ActualWidth - BALLOONWINDOW_Margin_Right;
            y = workingHeight - ((this.ActualHeight + BALLOONWINDOW_Margin_Between) * (intMyIndex + 1) + BALLOONWINDOW_Margin_Bottom);

            this.Left = x;
            this.Top = y;

            DoubleAnimation daTopAnime = new DoubleAnimation();
            daTopAnime.Duration = new Duration(TimeSpan.FromMilliseconds(BALLOONWINDOW_Action_Window_ShowDurationMs));
            daTopAnime.From = y + BALLOONWINDOW_Action_Window_ShowTopShift;
            daTopAnime.To = y;
            this.BeginAnimation(Window.TopProperty, daTopAnime);
            DoubleAnimation daOpacityAnime = new DoubleAnimation();
            daOpacityAnime.Duration = new Duration(TimeSpan.FromMilliseconds(BALLOONWINDOW_Action_Window_ShowDurationMs));
            daOpacityAnime.From = BALLOONWINDOW_Action_Window_HideOpacity;
            daOpacityAnime.To = BALLOONWINDOW_Action_Window_ShowOpacity;
            this.BeginAnimation(Window.OpacityProperty, daOpacityAnime);
        }

        /// <summary>
        /// Starts from the current Top, so a balloon that is still sliding exits from wherever it
        /// is. Close runs only when the opacity animation completes, which then raises Closing and
        /// Closed.
        /// </summary>
        private void UI1_BalloonExit() {
            double cL = this.Top;
            DoubleAnimation daTopAnime = new DoubleAnimation();
            daTopAnime.Duration = new Duration(TimeSpan.FromMilliseconds(BALLOONWINDOW_Action_Window_HideDurationMs));
            daTopAnime.From = cL;
            daTopAnime.To = cL + BALLOONWINDOW_Action_Window_HideTopShift;
            this.BeginAnimation(Window.TopProperty, daTopAnime);

            DoubleAnimation daOpacityAnime = new DoubleAnimation();
            daOpacityAnime.Duration = new Duration(TimeSpan.FromMilliseconds(BALLOONWINDOW_Action_Window_HideDurationMs));
            daOpacityAnime.From = BALLOONWINDOW_Action_Window_ShowOpacity;
            daOpacityAnime.To = BALLOONWINDOW_Action_Window_HideOpacity;
            daOpacityAnime.Completed += (s, a) => {
                this.Close();
            };
            this.BeginAnimation(Window.OpacityProperty, daOpacityAnime);
        }

        /// <summary>
        /// Uses this window's own height for every slot below it, so the stack lines up exactly
        /// only when all balloons share one height.
        /// </summary>
        private void UI1_BalloonAdjust() {
            int intMyIndex = ARAP_Balloon.bwListBalloonWindow.IndexOf(this);
            double y;
            double workingHeight = SystemParameters.WorkArea.Bottom;

            //必须使用ActualWidth/ActualHeight，不能使用Width/Height。两者完全不一样。
            //Width/Height值为NaN，ActualWidth/ActualHeight才是实际的长度值
            double myHeight = this.ActualHeight;

            y = workingHeight - ((myHeight + BALLOONWINDOW_Margin_Between) * (intMyIndex + 1) + BALLOONWINDOW_Margin_Bottom);

            // Skips the animation when the window is already in its slot, for example a balloon
            // below the one that closed.
            if (this.Top != y) {
                DoubleAnimation daTopAnime = new DoubleAnimation();
                daTopAnime.Duration = new Duration(TimeSpan.FromMilliseconds(BALLOONWINDOW_Action_Window_MoveDurationMs));
                daTopAnime.From = this.Top;
                daTopAnime.To = y;
                this.BeginAnimation(Window.TopProperty, daTopAnime);
            }
        }

        /// <summary>
        /// Writes the hinted state into the news entry at the item's original index, saves it with
        /// NL_Save, and ends the displayed item's period now.
        /// </summary>
        private void UI1_SetNewsAlreadyHint(DisplayBalloonItem biItem) {
            DateTime dNowDT = DateTime.Now;
            arNewsList.news_list[biItem.indexInOriginalList].show_hint = NEWSLIST_VALUE_ShowHint_YesAndDone.ToString();
            NL_Save();
            biItem.dtEndDate = dNowDT;
        }

        /// <summary>
        /// Marks the matching expiring entry as muted, saves it through NL_Save, and ends the
        /// displayed item's period now.
        /// </summary>
        private void UI1_SetExpiringMute(DisplayBalloonItem biItem) {
            DateTime dNowDT = DateTime.Now;
            int intT = biItem.indexInOriginalList;
            arExpiringList.expiring_list[intT].is_mute = EXPIRINGLIST_STRING_Mute_Yes;
            NL_Save();
            biItem.dtEndDate = dNowDT;
        }

        /// <summary>
        /// The new start time is now plus tsShowBalloon_RemindLater. It is stored in the saved list
        /// as a "yyyy-MM-dd HH:mm:ss" string and also set on the displayed item; with a one-hour
        /// interval, the start moves one hour ahead.
        /// </summary>
        private void UI1_SetExpiringLater(DisplayBalloonItem biItem) {
            DateTime dNowDT = DateTime.Now;
            DateTime dAddedDT = dNowDT.Add(tsShowBalloon_RemindLater);
            int intT = biItem.indexInOriginalList;
            arExpiringList.expiring_list[intT].balloon_start_date = dAddedDT.ToString("yyyy-MM-dd HH:mm:ss");
            NL_Save();
            biItem.dtStartDate = dAddedDT;
        }

        #endregion

    }
}
