/*
 * Defines the data used to show balloon messages. An enum separates news items from expiry
 * warnings. A record type carries one pending balloon: its index in the source list, its validity
 * window, its display time, its hourly show count, its display state, and its title, content and
 * content parameters. A static list of balloon window instances is created once per process and is
 * shared by all code that uses this class. No methods are defined here, so the code that fills the
 * list controls when it changes.
 */
using System;
using System.Collections.Generic;
using FontManagerClient.FENVINO_WebClient;
namespace FontManagerClient
{
    // ######################################################################################################
    /// <summary>
    /// Teltefen Device Auth - Balloon Message Module
    /// </summary>
    public class ARAP_Balloon
    {

        #region - Class -
        // --------------------------------------------------
        // 類別名稱：BalloonType
        // 用途說明：氣球訊息顯示種類
        // --------------------------------------------------
        public enum BalloonType
        {
            /// <summary>
            /// The values are written out, so the numeric form of each member stays 0 and 1 even if
            /// the members are reordered.
            /// </summary>
            News = 0,       // 訊息
            Expiring = 1   // 期限警告
        }
        // --------------------------------------------------
        // 類別名稱：DisplayBalloonItem
        // 用途說明：準備顯示氣球訊息資料
        // --------------------------------------------------
        public class DisplayBalloonItem
        {
            // 資料：原始清單索引值
            public int indexInOriginalList { get; set; }
            // 資料：有效起始時間
            public DateTime dtStartDate { get; set; }
            // 資料：有效結束時間
            public DateTime dtEndDate { get; set; }
            // 資料：氣球需顯示時間
            public int intShowMilliSecond { get; set; }
            // 資料：每小時顯示次數
            public int intShowHint { get; set; }
            // 資料：目前顯示中(True為顯示中/False為非顯示中)
            public bool booNowDisplaying { get; set; }
            // 資料：氣球訊息種類：emBalloonType
            public BalloonType emBalloonType { get; set; }
            // 資料：標題
            public string strTitle { get; set; }
            // 資料：內容
            public string strContent { get; set; }
            // 資料：內容參數
            public string[] strArrParam { get; set; }
        }
        #endregion

        // 宣告氣球清單
        public static List<FontManagerClient.OBVERO_BalloonWindow> bwListBalloonWindow = new List<FontManagerClient.OBVERO_BalloonWindow>();
    }
    // ######################################################################################################
}
