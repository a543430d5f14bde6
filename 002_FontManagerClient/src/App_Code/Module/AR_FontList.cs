/*
 * Keeps the client's font catalog in static XML documents and lists, and uses it to load and
 * unload fonts, filter what the gallery shows, and check each font's license. A font list from the
 * server is parsed into xdFontListDocNew and then merged into xdFontListDoc. Fonts missing from
 * the new list are dropped, and local-only nodes such as FileName, IsLoaded, LoadingStatus and
 * IsSelected are carried over. The merged list is saved encrypted to disk and read back on a later
 * start. Loading a font runs a fixed pipeline: make sure a downloaded cipher file exists, decrypt
 * it into the secret folder, hand the plain file to the font loader, then record IsLoaded.
 * Filtering rebuilds ltFilteredFontList from xdFontListDoc by availability, group or search level,
 * then resets pagination; every piece of state is static, so a list must be read or merged before
 * these methods run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.UI;

namespace FontManagerClient.App_Code.Module
{
  /// <summary>
  /// Every member is static, so the fields below act as one shared module state that the
  /// font-loading, merging and filtering methods all read and write.
  /// </summary>
  internal class AR_FontList
  {
    //常數
    public readonly static string RAWFONTLIST_NODE_SERIAL = "serial";
    public readonly static string RAWFONTLIST_NODE_FONTID = "font_id";
    public readonly static string RAWFONTLIST_NODE_FONTNAME = "font_name";
    public readonly static string RAWFONTLIST_NODE_SEARCHNAME = "search_name";
    public readonly static string RAWFONTLIST_NODE_FILECONTENT = "file_content";
    public readonly static string RAWFONTLIST_NODE_FILEFORMAT = "file_format";
    public readonly static string RAWFONTLIST_NODE_FILEVERSION = "file_version";
    public readonly static string RAWFONTLIST_NODE_FILESIZE = "file_size";
    public readonly static string RAWFONTLIST_NODE_PREVIEWSTRINGID = "preview_string_id";
    public readonly static string RAWFONTLIST_NODE_EXPIREDTIME = "expired_time";
    public readonly static string RAWFONTLIST_NODE_AUTHMODE = "auth_mode";
    public readonly static string RAWFONTLIST_NODE_VISIBLE = "visible";
    public readonly static string RAWFONTLIST_NODE_TAGID = "tag_id_list";
    /// <summary>
    /// Element and attribute names of the merged list kept in xdFontListDoc. The names from
    /// LastUsingTime to IsSelected are the local-only children added by
    /// FL1_AddLocalVariablesInFontList, not raw server fields.
    /// </summary>
    public readonly static string FONTLIST_NODE_FONTLIST = "FontList";
    public readonly static string FONTLIST_NODE_FONTINFO = "FontInfo";
    public readonly static string FONTLIST_ATTR_FONTID = "fontId";
    public readonly static string FONTLIST_ATTR_SERIAL = "serial";
    public readonly static string FONTLIST_ATTR_VISIBLE = "visible";
    public readonly static string FONTLIST_NODE_FONTNAME = "FontName";
    public readonly static string FONTLIST_NODE_NICKNAME = "NickName";
    public readonly static string FONTLIST_NODE_AUTHMODE = "AuthMode";
    public readonly static string FONTLIST_NODE_EXPIREDTIME = "ExpiredTime";
    public readonly static string FONTLIST_NODE_FILEVERSION = "FileVersion";
    public readonly static string FONTLIST_NODE_FILEFORMAT = "FileFormat";
    public readonly static string FONTLIST_NODE_FILECONTENT = "FileContent";
    public readonly static string FONTLIST_NODE_FILESIZE = "FileSize";
    public readonly static string FONTLIST_NODE_PREVIEWSTRINGID = "PreviewStringId";
    public readonly static string FONTLIST_NODE_TAGID = "TagId";
    /// <summary>
    /// LastUsingTime gets a 14-digit yyyyMMddHHmmss local timestamp each time a font is unloaded
    /// through FL1_LoadFontFile.
    /// </summary>
    public readonly static string FONTLIST_NODE_LASTUSINGTIME = "LastUsingTime";
    public readonly static string FONTLIST_NODE_FILENAME = "FileName";
    public readonly static string FONTLIST_NODE_ISLOADED = "IsLoaded";
    public readonly static string FONTLIST_NODE_ISLOADEDWHENINIT = "IsLoadedWhenInit";
    /// <summary>
    /// LoadingStatus and IsSelected are removed from a copy before FL_SaveFontListToFile writes the
    /// file, so a list read from disk gets them rebuilt by FL1_AddLocalVariablesInFontList.
    /// </summary>
    public readonly static string FONTLIST_NODE_LOADINGSTATUS = "LoadingStatus";
    public readonly static string FONTLIST_NODE_ISSELECTED = "IsSelected";
    /// <summary>
    /// IsSelected is stored as the text of these ints ("0" to "3"). FL_CalculateSelectedFonts
    /// counts "1". FL_ClearFontListSelection turns "1" and "2" back into "0" and leaves "3" alone.
    /// New nodes get "3" for auth mode None and "0" otherwise.
    /// </summary>
    public readonly static int FONTLIST_DATA_ISSELECTED_EMPTY = 0;
    public readonly static int FONTLIST_DATA_ISSELECTED_SELECTED = 1;
    public readonly static int FONTLIST_DATA_ISSELECTED_NOTSELECTED = 2;
    public readonly static int FONTLIST_DATA_ISSELECTED_DISABLED = 3;
    /// <summary>
    /// LoadingStatus starts as "1" or "-1" depending on IsLoaded. IsLoaded itself holds bool text
    /// such as "True" or "false", written by bool.ToString or by the "false" default.
    /// </summary>
    public readonly static string FONTLIST_DATA_ISLOADED_LOADED = "1";
    public readonly static string FONTLIST_DATA_ISLOADED_NOTLOADED = "-1";
    /// <summary>
    /// The FontInfo visible attribute must equal "1" before a font with auth mode None is added by
    /// the group or search filters.
    /// </summary>
    public readonly static string FONTLIST_DATA_ISVISIBLE_VISIBLE = "1";

    /// <summary>
    /// Raw tag element names next to the element and attribute names of the tag list document kept
    /// in xdTagListDoc.
    /// </summary>
    public readonly static string RAWTAGLIST_NODE_TAGID = "tag_id";
    public readonly static string RAWTAGLIST_NODE_NAME = "name";
    public readonly static string TAGLIST_NODE_TAGLIST = "TagList";
    public readonly static string TAGLIST_NODE_TAG = "Tag";
    public readonly static string TAGLIST_ATTR_TAGID = "tagId";

    /// <summary>
    /// The exact AuthMode texts this module compares with ordinal Equals. FL_GetFontListFromFile
    /// maps the lowercase spellings to them. Buy, Rent, Trial and Trial(Using) count as available
    /// in every filter; None is shown only when booShowFullFonts is set.
    /// </summary>
    public struct FontAuthMode
    {
      public readonly static string PROMOTE = "Promote";
      public readonly static string BUY = "Buy";
      public readonly static string RENT = "Rent";
      public readonly static string RENT_EXPIRED = "Rent(Expired)";
      public readonly static string TRIAL = "Trial";
      public readonly static string TRIAL_USING = "Trial(Using)";
      public readonly static string TRIAL_EXPIRED = "Trial(Expired)";
      public readonly static string NONE = "None";
    }

    //資料結構
    public class FilteredFontListItem
    {
      public string strFontId = null;                       //字型 ID
      /// <summary>
      /// The default value 0 is LOAD_QUEUEING. FL2_AddItemInFFL always overwrites it with LOADED or
      /// UNLOADED, based on the font's IsLoaded node.
      /// </summary>
      public AR_FontList.LoadingStatus enumLoadingStatus = 0; //載入狀態
      /// <summary>
      /// This is a position among the children of xdFontListDoc's root, not an ID. After
      /// FL_MergeFontList rebuilds those children in the new list's order, it is correct only once
      /// a filter has been run again.
      /// </summary>
      public int intFontIndexInFL;                            //在 FontList 中的編號
    }

    public class WorkingFontListItem
    {
      public string strFontId = null;                       //字型 ID
      /// <summary>
      /// Both statuses default to 0, which is LOAD_QUEUEING.
      /// </summary>
      public AR_FontList.LoadingStatus enumRealTimeLoadingStatus = 0; //載入狀態 (即時值)
      public AR_FontList.LoadingStatus enumLoadingStatus = 0; //載入狀態
      public int intFontIndexInFL;                            //在 FontList 中的編號
      public int intFileSize = 0;                             //字型檔案大小
    }

    public class TagListItem
    {
      public string strTagId = null;                        //Tag ID
      public string strTagName = null;                      //Tag 名稱
    }

    /// <summary>
    /// FL_SetFilteredFontList rebuilds ltFilteredFontList only for ALL_AVAILABLE, GROUP, SEARCH and
    /// ADV_SEARCH. GROUP_WELCOME empties it. REFRESH and NOCHANGE leave both the list and the
    /// pagination untouched.
    /// </summary>
    public enum FontListFilterOption
    {
      NOCHANGE = 0, //不改變 FFL，僅更改頁碼
      ALL_AVAILABLE = 1, //選中所有可用字型
      GROUP = 2, //群組篩選
      GROUP_WELCOME = 3, //首頁的群組字型，只預讀但不顯示
      SEARCH = 4, //搜尋
      ADV_SEARCH = 5, //進階搜尋
      REFRESH = 6, //無異動，但刷新字型載入狀態，用於 ClearSelection 之後
    };

    /// <summary>
    /// Each *_DONE value marks work that has finished but not yet been reflected in the status. The
    /// matching LOADED, UNLOADED or *_FAILED value marks the settled state. FL2_AddItemInFFL sets
    /// only LOADED or UNLOADED.
    /// </summary>
    public enum LoadingStatus
    {
      LOAD_QUEUEING = 0, //排隊載入中
      UNLOAD_QUEUEING = 1, //排隊卸載中
      LOAD_PROCESSING = 2, //正在載入中
      UNLOAD_PROCESSING = 3, //正在卸載中
      LOAD_DONE = 4, //已完成載入，但狀態尚未改變
      UNLOAD_DONE = 5, //已完成卸載，但狀態尚未改變
      LOADED = 6, //已完成載入，狀態也已改變
      UNLOADED = 7, //已完成卸載，狀態也已改變
      LOAD_FAILED = 8, //載入失敗，狀態也已改變
      UNLOAD_FAILED = 9, //卸載失敗，狀態也已改變
      UNAUTHORIZED = 10, //無使用權，狀態也已改變
    };

    /// <summary>
    /// Staging copy filled by FL_GetFontListFromNetwork. FL_MergeFontList edits its rows (file
    /// names, trial data, local state) and then copies all of them into xdFontListDoc.
    /// </summary>
    public static XmlDocument xdFontListDocNew = new XmlDocument();
    public static XmlNode xnFontListRootNew = null;
    /// <summary>
    /// The working list: its first child is the FontList root, and each FontInfo under it is
    /// addressed by position (FontIndex). Most methods here go through xdFontListDoc.ChildNodes[0]
    /// rather than xnFontListRoot.
    /// </summary>
    public static XmlDocument xdFontListDoc = new XmlDocument();
    public static XmlNode xnFontListRoot = null;
    /// <summary>
    /// Replaced whole by FL_GetFontListFromNetwork or FL_GetTagListFromFile. The search filter
    /// reads its root to decide whether a tag search is worth running.
    /// </summary>
    public static XmlDocument xdTagListDoc = new XmlDocument();
    public static XmlNode xnTagListRoot = null;
    /// <summary>
    /// Cleared and refilled by each filter method, in display order.
    /// </summary>
    public static List<FilteredFontListItem> ltFilteredFontList = new List<FilteredFontListItem>();
    public static List<WorkingFontListItem> ltWorkingFontList = new List<WorkingFontListItem>();
    /// <summary>
    /// Set by FL_SetFilteredFontList before it dispatches, so it holds the last requested option
    /// even when a search returns an error.
    /// </summary>
    public static FontListFilterOption enumFontListFilterOption = FontListFilterOption.ALL_AVAILABLE;
    /// <summary>
    /// Cleared at the start of the flagging pass in FL_MergeFontList. It receives the FontName of
    /// every old font flagged for immediate unload during that merge.
    /// </summary>
    public static List<string> listUnloadedFontName = new List<string>(); //記錄該次更新到期或展延者

    #region 字型載入管理函式
    //存在幾個不同角度的字型索引：
    // 1. FontIndex：字型索引在 FontList 中的編號 0~N
    // 2. SerialIndex：字型索引在 FontList 中的流水號 0~N
    // 3. treeIndex：字型索引在左側 WinForm TreeView 中的編號 0~N
    // 4. galleryIndex：字型索引在右側 WinForm FlowLayoutPanel 中的編號 0~19
    // 引數中未說明者，無特別限制

    //載入 / 卸載字型 (load / unload font)
    // 輸入字型索引 (intFontIndex) = 0~N
    // 輸出結果可能值 (return) = 0 (成功) / 負值 (失敗)
    // 可能原因：發生例外 (-2)，其他失敗 (-1)
    public static int FL_LoadFont(int intFontIndex, bool f_TargetLoadingStatus, bool f_SendBroadcast, bool f_ModifySetting)
    {
      // The XML is updated only when the file pipeline returns 0, so a failed or aborted load
      // leaves IsLoaded as it was.
      int intResult = FL1_LoadFontFile(intFontIndex, f_TargetLoadingStatus, f_SendBroadcast);
      if(intResult == 0)
      {
        // Written through xnFontListRoot, which must already be set. FL_GetFontListFromFile and
        // the first-run branch of FL_MergeFontList set it, and later merges keep the same root
        // node.
        xnFontListRoot.ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText = f_TargetLoadingStatus.ToString();

        // With f_ModifySetting the new state also becomes IsLoadedWhenInit, the flag kept for the
        // next start-up.
        if(f_ModifySetting)
          xnFontListRoot.ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_ISLOADEDWHENINIT).InnerText = f_TargetLoadingStatus.ToString();
      }
      return intResult;
    }
    /// <summary>
    /// Runs prepare, decrypt, load or unload, broadcast, and cleanup. Each stage runs only if every
    /// earlier one returned 0 and AR_AsyncWork.f_WorkAbort is still false. The result is 0 on
    /// success, -2 if any exception is caught, and -1 for every other failure or abort. The
    /// detailed codes from FL2_PrepareCipherFontFile (-2, -3, -4) therefore reach callers only as
    /// -1.
    /// </summary>
    private static int FL1_LoadFontFile(int intFontIndex, bool f_targetLoadingStatus, bool f_sendBroadcast)
    {
      int intResult = 0;
      try
      {
        // Set only when FL2_PrepareCipherFontFile returns 1, meaning the cipher file was
        // downloaded during this call. It alone decides whether the temporary server-side copy is
        // released at the end.
        bool isWoff2File = false;

        //準備加密暫存檔
        if(intResult == 0 && !AR_AsyncWork.f_WorkAbort)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Prepare font tmp file: Start");
          // A result of 1 is success plus "freshly downloaded"; it is folded back to 0 so the
          // later stages' intResult == 0 checks still pass.
          intResult = FL2_PrepareCipherFontFile(intFontIndex);
          if(intResult == 1)
          {
            isWoff2File = true;
            intResult = 0;
          }
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Prepare font tmp file: Done");
        }

        //準備字型檔
        String strTempFontFilePath = string.Empty;
        // Reads the FileName that FL2_PrepareCipherFontFile may have just written, so this stage
        // must come after the prepare stage.
        if(intResult == 0 && !AR_AsyncWork.f_WorkAbort)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Prepare font file: Start");
          strTempFontFilePath = FL2_DecryptCipherFontFile(intFontIndex);
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Prepare font file: Done");
        }
        // The path is empty when decryption failed, and also when this stage was skipped after an
        // earlier failure or an abort. Either way intResult becomes -1; for example, a prepare
        // result of -4 ends here as -1.
        if(string.IsNullOrEmpty(strTempFontFilePath))
          intResult = -1;

        //載入或卸載字型檔
        if(intResult == 0 && !AR_AsyncWork.f_WorkAbort)
        {
          if(f_targetLoadingStatus)
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Load font file: Start");
            // AR_Parameter.intLoadedFont moves up or down only when the loader reports 0.
            intResult = AR_FontLoader.FO_LoadFont(strTempFontFilePath);
            if(intResult == 0)
              AR_Parameter.intLoadedFont ++;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Load font file: Done");
          }
          else
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Unload font file: Start");
            intResult = AR_FontLoader.FO_UnloadFont(strTempFontFilePath);
            if(intResult == 0)
              AR_Parameter.intLoadedFont --;
            // LastUsingTime is stamped on every unload attempt, even when FO_UnloadFont failed. It
            // is written into the in-memory list at this font's position.
            xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_LASTUSINGTIME).InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Unload font file: Done");
          }

          //廣播通知其他的應用程式
          if(intResult == 0 && f_sendBroadcast)
            AR_FontLoader.FO_BroadcastFontChange();
        }

        //刪除加密暫存檔
        if(intResult == 0 && !AR_AsyncWork.f_WorkAbort)
        {
          // Only a file fetched during this call is reported for deletion. A file that was already
          // on disk sends no request.
          if(isWoff2File)
            FL2_DeleteTmpFontFile(intFontIndex);
        }

      }
      catch(Exception ex)
      {
        // The exception text is encrypted and hex-encoded before logging, so the log holds only
        // the encoded form.
        byte[] bytErr = System.Text.Encoding.UTF8.GetBytes(ex.Message);
        byte[] bytErrEnc = AR_Encryptor.EN_EncryptBytes(bytErr, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2);
        string strErrEnc = AR_Math.MA_ByteArrayToHexString(bytErrEnc);
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 2, "Load font file failed, exception = " + strErrEnc);
        return -2;
      }

      // Abort is checked once more here, so an abort raised while the last stage ran still gives
      // -1 even though intResult is 0.
      if(intResult == 0 && !AR_AsyncWork.f_WorkAbort)
        return 0;
      else
        return -1;
    }
    /// <summary>
    /// Makes sure the encrypted font file for this row is in the download folder. Returns 0 when
    /// the file named by FileName already exists there, and 1 after a successful download. Failures
    /// return -1 when no link came back, -2 when DL_GetFile returned -1 or -2, -3 for any other
    /// download failure, and -4 when the reported size is not positive.
    /// </summary>
    private static int FL2_PrepareCipherFontFile(int intFontIndex)
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Start");
      int intResult = 0;
      //取得字型檔名
      string strFontFileName = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText;
      string strFontFilePath = AR_Path.strDownloadDirPathN + "\\" + strFontFileName;

      //假如檔名為空，或者檔案不存在，則向伺服器要求開始載入後，載入新的檔案
      if(string.IsNullOrEmpty(strFontFileName) || !File.Exists(strFontFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: File is not exists. Get file link.");
        string strFontId = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].Attributes[FONTLIST_ATTR_FONTID].Value;
        string strFileFormat = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_FILEFORMAT).InnerText;
        string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
        // The return value of WA_GetFont is not used. Success is judged only by whether
        // AR_Parameter.strWebApiResult_GetFont was left non-empty after the call.
        AR_WebApiConnector.WA_GetFont(strFontId, strFileFormat, strAuthMode, string.Empty);
        string strFontFileSrc = AR_Parameter.strWebApiResult_GetFont;
        //假如伺服器讀取失敗，則直接回傳錯誤
        if(string.IsNullOrEmpty(strFontFileSrc))
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Get file link failed");
          intResult = -1;
          return intResult;
        }

        //若為展延試用字型，則需調整會員權限
        if(FontAuthMode.TRIAL.Equals(strAuthMode))
          xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText = FontAuthMode.TRIAL_USING;

        //取得伺服器端暫存檔的檔名
        strFontFileName = AR_Parameter.strWoff2FilePrefix + strFontFileSrc.Substring(strFontFileSrc.LastIndexOf('/') + 1);
        strFontFilePath = AR_Path.strDownloadDirPathN + "\\" + strFontFileName;

        //根據伺服器所回傳的檔案連結下載檔案
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Get file link succeed. Start Downloading");
        // The size is queried first. Zero or a negative value stops with -4 without calling
        // DL_GetFile, and a positive size is passed on to the download.
        int intFileSize = AR_Downloader.DL_GetFileSize(strFontFileSrc);
        if(intFileSize > 0)
        {
          intResult = AR_Downloader.DL_GetFile(strFontFileSrc, strFontFilePath, intFileSize, true);
          if(intResult == 0)
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Download file succeed");
          }
          else if(intResult == -1 || intResult == -2)
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Download file aborted");
            intResult = -2;
            return intResult;
          }
          else
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Download file failed. (" + intResult.ToString() + ")");
            intResult = -3;
            return intResult;
          }
        }
        else
        {
          intResult = -4;
          return intResult;
        }

        //更新記憶體中的資料
        if(intResult == 0)
        {
          // The new name is recorded only after a successful download, so a failed attempt leaves
          // the old (empty or missing) FileName and the next load tries again.
          xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText = strFontFileName;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Fontlist data updated");
        }

        intResult = 1; //1 for works done correctly and woff2 file is ready.
      }
      else
      {
        intResult = 0;
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 3, "Check file: Done");
      return intResult;
    }
    /// <summary>
    /// Builds the plain-file path in the secret folder from FileName and decrypts into it when that
    /// file is missing. Returns that path, or an empty string when FileName is empty or the source
    /// file is gone. An existing plain file is returned as is, without decrypting again.
    /// </summary>
    private static string FL2_DecryptCipherFontFile(int intFontIndex)
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Decrypt cipher file: Start");

      string strFontFileName = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText;
      if(string.IsNullOrEmpty(strFontFileName))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Decrypt cipher file: Src file name is wrong, decryption failed");
        return string.Empty;
      }

      string strSrcFilePath = AR_Path.strDownloadDirPathN + "\\" + strFontFileName;
      string strDstFilePath = string.Empty;
      //依據是否為 .woff2 檔，處理其檔名
      if(strFontFileName.StartsWith(AR_Parameter.strWoff2FilePrefix))
      {
        int intBeginIndex = AR_Parameter.strWoff2FilePrefix.Length;
        string strRandStrRev = strFontFileName.Substring(intBeginIndex, strFontFileName.LastIndexOf('.') - intBeginIndex);
        string strRandStr = AR_Math.MA_RevStr(strRandStrRev);
        strDstFilePath = AR_Path.strSecretDirPathN + "\\" + AR_Parameter.strWoff2FilePrefix + strRandStr;
      }
      else
      {
        strDstFilePath = AR_Path.strSecretDirPathN + "\\" + strFontFileName;
      }

      if(!File.Exists(strSrcFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Decrypt cipher file: Src file not exists, decryption failed");
        return string.Empty;
      }
      // Because an existing destination is reused, a later call for the same FileName skips
      // decryption entirely.
      if (File.Exists(strDstFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Decrypt cipher file: Dst file already exists");
        return strDstFilePath;
      }
      //開始解密
      if(strFontFileName.StartsWith(AR_Parameter.strWoff2FilePrefix))
      {
        byte[] bytesCipherWoff2File = File.ReadAllBytes(strSrcFilePath);
        // The prefixed file is decrypted in memory with the device key and converted by AR_LibT2W.
        // It is then written and marked Hidden and System.
        byte[] bytesDecryptedWfofBytes = AR_Encryptor.EN_DecryptBytes(bytesCipherWoff2File, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
        byte[] bytesDecryptedWfof = AR_LibT2W.TW_WByteArrayToTByteArray(bytesDecryptedWfofBytes);
        File.WriteAllBytes(strDstFilePath, bytesDecryptedWfof);

        FileAttributes fileAttributes = FileAttributes.Hidden | FileAttributes.System;
        File.SetAttributes(strDstFilePath, fileAttributes);
      }
      else
      {
        // Files without the prefix are decrypted file-to-file with the same keys, and no
        // attributes are set on the result.
        AR_Encryptor.EN_DecryptFile(strSrcFilePath, strDstFilePath, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
      }

      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Decrypt cipher file: Done");
      return strDstFilePath;
    }
    private static void FL2_DeleteTmpFontFile(int intFontIndex)
    {
      // Sends the row's current FileName, the prefixed name just written by
      // FL2_PrepareCipherFontFile, to the web API's temp-file deletion call.
      string strFontFileName = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText;
      AR_WebApiConnector.WA_DeleteTmpFontFile(strFontFileName);
    }
    #endregion

    #region 字型清單相關函式

    /// <summary>
    /// Fetches the font and tag lists and parks them in xdFontListDocNew and xdTagListDoc without
    /// merging. Returns 0 on success, -1 when the server rejects the device or reports any other
    /// negative code, -2 when the user cancels re-login, and -3 when the XML cannot be parsed or
    /// prepared.
    /// </summary>
    public static int FL_GetFontListFromNetwork()
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Start");
      int intResult = 0;
      bool f_reLoginSucceed = false;

      //連 Server 請求字型清單
      int intWebResult = AR_WebApiConnector.WA_GetFontList(string.Empty);
      string strFontList = AR_Parameter.strWebApiResult_FL_FontList;
      string strTagList = AR_Parameter.strWebApiResult_FL_TagList;

      //反覆處理可能的狀況
      while(intWebResult == AR_WebApiConnector.RETURNCODE_FAILED_MEMBER_AUTHENTICATE)
      {
        //顯示輸入密碼視窗
        AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
          string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwWrong"), 0);
        // Set as soon as the prompt appears, but acted on only after the later checks confirm
        // success, so a rejected retry never overwrites the stored password.
        f_reLoginSucceed = true;
        AR_MessageBox.MsgBoxResult mbResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_RELOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY,
          AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"), AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_ContentFL"), 0);
        //若按下重試按鈕，則用剛剛輸入的密碼再試一次
        if(mbResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from internet: re-login");
          intWebResult = AR_WebApiConnector.WA_GetFontList(AR_MessageBox.strMessageMemberPw);
          strFontList = AR_Parameter.strWebApiResult_FL_FontList;
          strTagList = AR_Parameter.strWebApiResult_FL_TagList;
        }
        else
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Failed, re-login canceled");
          intResult = -2;
          return intResult;
        }
      }

      //失敗
      if(intWebResult == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_LOGOUT)
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Rejected.");
        intResult = -1;
        return intResult;
      }
      // Any other negative web result is a failure. Device logout was checked first only so it
      // could get its own log line.
      if(intWebResult < 0)
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Failed.");
        intResult = -1;
        return intResult;
      }

      //更新登入密碼 (一定要放在 intWebResult == SUCCEED 之後，否則會害到自動登入，更新錯誤的密碼)
      if(f_reLoginSucceed)
      {
        AR_UserInfo.strMemberPw = AR_MessageBox.strMessageMemberPw;
        AR_UserInfo.US_SaveUserInfoToFile();
      }

      // An empty response becomes an empty root, so LoadXml yields a root with no children instead
      // of throwing.
      if(string.IsNullOrEmpty(strFontList))
        strFontList = "<FontList></FontList>";
      if(string.IsNullOrEmpty(strTagList))
        strTagList = "<TagList></TagList>";

      try
      {
        //連線成功，將字型清單暫存於 xd, xn，等待被合併
        xdFontListDocNew.LoadXml(strFontList);
        // The tag list replaces xdTagListDoc directly, while the font list waits in the staging
        // document for FL_MergeFontList.
        xdTagListDoc.LoadXml(strTagList);
        xnFontListRootNew = xdFontListDocNew.ChildNodes[0];
        // The local-only nodes are added to the staging rows now, so FL_MergeFontList can copy old
        // values into them. Its finally blocks write into those nodes without checking that they
        // exist.
        FL1_AddLocalVariablesInFontList(xdFontListDocNew);
      }
      catch(Exception ex)
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Exception, " + ex.Message);
        intResult = -3;
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from internet: Done");
      return intResult;
    }

    /// <summary>
    /// Reads, decrypts and parses the saved list into xdFontListDoc, adds the local-only nodes, and
    /// normalizes AuthMode spellings. Each stage runs only if the previous one succeeded, and any
    /// failure returns -1 with the earlier stages' effects left in place.
    /// </summary>
    public static int FL_GetFontListFromFile()
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from file: Start");

      int intResult = 0;

      //檢查檔案是否存在
      if(!File.Exists(AR_Path.strFontListFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from file: File do not exist.");
        intResult = -1;
      }

      //讀取檔案
      byte[] bytFileContent = null;
      if(intResult == 0)
      {
        try
        {
          bytFileContent = File.ReadAllBytes(AR_Path.strFontListFilePath);
        }
        catch
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from file: Failed to read file.");
          intResult = -1;
        }
      }

      //解密檔案
      string strFontListFromFile = string.Empty;
      if(intResult == 0)
      {
        try
        {
          byte[] bytDecryptedData = AR_Encryptor.EN_DecryptBytes(bytFileContent, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
          strFontListFromFile = System.Text.Encoding.UTF8.GetString(bytDecryptedData);
        }
        catch(Exception ex)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from file: Failed when decrypting file. Exception, " + ex.Message);
          intResult = -1;
        }
      }

      //建立 xml 檔案的樹枝
      if(intResult == 0)
      {
        // Empty decrypted text becomes an empty root, so a blank file loads as a list with no
        // fonts rather than failing.
        if(string.IsNullOrEmpty(strFontListFromFile))
          strFontListFromFile = "<FontList></FontList>";

        try
        {
          xdFontListDoc.LoadXml(strFontListFromFile);
          xnFontListRoot = xdFontListDoc.ChildNodes[0];
          // Local nodes are added before the AuthMode rewrite below. IsSelected is therefore
          // derived from the AuthMode text as stored in the file.
          FL1_AddLocalVariablesInFontList(xdFontListDoc);

          //修改會員權限名稱
          for(int j = 0; j < xdFontListDoc.ChildNodes[0].ChildNodes.Count; j++)
          {
            string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[j].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
            if("none".Equals(strAuthMode))
              strAuthMode = FontAuthMode.NONE;
            if("trial".Equals(strAuthMode))
              strAuthMode = FontAuthMode.TRIAL;
            if("trial(using)".Equals(strAuthMode))
              strAuthMode = FontAuthMode.TRIAL_USING;
            if("trial(expired)".Equals(strAuthMode))
              strAuthMode = FontAuthMode.TRIAL_EXPIRED;
            if("rent".Equals(strAuthMode))
              strAuthMode = FontAuthMode.RENT;
            if("rent(expired)".Equals(strAuthMode))
              strAuthMode = FontAuthMode.RENT_EXPIRED;
            if("buy".Equals(strAuthMode))
              strAuthMode = FontAuthMode.BUY;
            xdFontListDoc.ChildNodes[0].ChildNodes[j].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText = strAuthMode;
          }
        }
        catch(Exception ex)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font list from file: Failed when building xml. Exception, " + ex.Message);
          intResult = -1;
        }
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font list from file: Done");
      return intResult;
    }

    /// <summary>
    /// Reads, decrypts and parses the saved tag list into xdTagListDoc, returning -1 from whichever
    /// stage fails. A missing file is logged only as a warning. There is no empty-root fallback
    /// here, so empty decrypted text fails in LoadXml.
    /// </summary>
    public static int FL_GetTagListFromFile()
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font tag list from file: Start");

      int intResult = 0;
      //檢查檔案是否存在
      if(!File.Exists(AR_Path.strTagListFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "FL: Get font tag list from file: File do not exist.");
        intResult = -1;
      }

      //讀取檔案
      byte[] bytFileContent = null;
      if(intResult == 0)
      {
        try
        {
          bytFileContent = File.ReadAllBytes(AR_Path.strTagListFilePath);
        }
        catch
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font tag list from file: Failed to read file.");
          intResult = -1;
        }
      }

      //解密檔案
      string strTagList = string.Empty;
      if(intResult == 0)
      {
        try
        {
          byte[] bytDecryptedData = AR_Encryptor.EN_DecryptBytes(bytFileContent, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
          strTagList = System.Text.Encoding.UTF8.GetString(bytDecryptedData);
        }
        catch(Exception ex)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font tag list from file: Failed when decrypting file. Exception, " + ex.Message);
          intResult = -1;
        }
      }

      //建立 xml 檔案的樹枝
      if(intResult == 0)
      {
        try
        {
          xdTagListDoc.LoadXml(strTagList);
        }
        catch(Exception ex)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Get font tag list from file: Failed when building xml. Exception, " + ex.Message);
          intResult = -1;
        }
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Get font tag list from file: Done");
      return intResult;
    }

    //將暫存於別處的字型清單進行更動
    public static int FL_MergeFontList()
    {
      //假如陣列不存在，則直接建立陣列，並回傳成功
      try
      {
        // First-run path: with no root yet, every staging row is copied into a fresh FontList root
        // and the method returns 0. Expiry, version and auth checks are skipped. Elements are
        // recreated with xdFontListDoc.CreateElement because a node owned by one XmlDocument
        // cannot be appended to another.
        if(xdFontListDoc == null || xdFontListDoc.ChildNodes.Count == 0)
        {
          xdFontListDoc.LoadXml("<FontList></FontList>");
          xnFontListRoot = xdFontListDoc.ChildNodes[0];
          for(int i = 0; i < xdFontListDocNew.ChildNodes[0].ChildNodes.Count; i++)
          {
            XmlElement xeFontInfo = xdFontListDoc.CreateElement(FONTLIST_NODE_FONTINFO);
            // Only the fontId, serial and visible attributes plus each child's name and inner text
            // are copied. Any other attributes, and any structure below the first level of
            // children, are not carried over.
            xeFontInfo.SetAttribute(FONTLIST_ATTR_FONTID, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value);
            xeFontInfo.SetAttribute(FONTLIST_ATTR_SERIAL, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_SERIAL].Value);
            xeFontInfo.SetAttribute(FONTLIST_ATTR_VISIBLE, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_VISIBLE].Value);
            for(int j = 0; j < xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes.Count; j++)
            {
              XmlElement xeRawData = xdFontListDoc.CreateElement(xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes[j].Name);
              xeRawData.InnerText = xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes[j].InnerText;
              xeFontInfo.AppendChild(xeRawData);
            }
            xdFontListDoc.ChildNodes[0].AppendChild(xeFontInfo);
          }
          return 0;
        }
      }
      catch(Exception ex)
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Merge font list: check old font list error, exception = " + ex.Message);
        return -1;
      }

      //處理會員使用權限到期的情況
      try
      {
        // One flag per old row, indexed like xdFontListDoc. It can be filled in this loop and
        // acted on afterwards because the old document is not rewritten until the end.
        bool[] boolArrUnloadFontImmediately = new bool[xdFontListDoc.ChildNodes[0].ChildNodes.Count];
        for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
        {
          boolArrUnloadFontImmediately[i] = false;

          string strCurrentFontId = xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value;
          // Linear search by fontId, where the first match wins. An old font with no match stays
          // unflagged and disappears when the list is rewritten from the staging rows.
          int intFindRelativeFont = -1;
          for(int j = 0; j < xdFontListDocNew.ChildNodes[0].ChildNodes.Count; j++)
          {
            string strNewFontId = xdFontListDocNew.ChildNodes[0].ChildNodes[j].Attributes[FONTLIST_ATTR_FONTID].Value;
            if(strCurrentFontId.Equals(strNewFontId))
            {
              intFindRelativeFont = j;
              break;
            }
          }

          //找到相對應的字型
          if(intFindRelativeFont >= 0)
          {
            //要把新的使用權期限顯示出來，但是試用狀態不處理

            string strOldAuthMode = string.Empty;
            string strOldExpiredTime = string.Empty;
            string strOldIsSelected = string.Empty;
            // A missing node makes its value an empty string instead of aborting the merge.
            try { strOldAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText; } catch { strOldAuthMode = string.Empty; }
            try { strOldExpiredTime = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_EXPIREDTIME).InnerText; } catch { strOldExpiredTime = string.Empty; }
            try { strOldIsSelected = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText; } catch { strOldIsSelected = string.Empty; }
            string strNewAuthMode = string.Empty;
            string strNewExpiredTime = string.Empty;
            try { strNewAuthMode = xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText; } catch { strNewAuthMode = string.Empty; }
            try { strNewExpiredTime = xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_EXPIREDTIME).InnerText; } catch { strNewExpiredTime = string.Empty; }

            //若舊授權為試用，則新授權無論為何都照抄舊資料
            if(FontAuthMode.TRIAL_USING.Equals(strOldAuthMode))
            {
              xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText = strOldAuthMode;
              xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_EXPIREDTIME).InnerText = strOldExpiredTime;
              xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText = strOldIsSelected;
              strNewAuthMode = strOldAuthMode;
              strNewExpiredTime = strOldExpiredTime;
            }

            //若使用期限已確實到期，則將 flag 設為 TRUE
            DateTime dtExpired = AR_Math.MA_ConvertStringToDateTime(strNewExpiredTime);
            DateTime dtNow = DateTime.Now.ToUniversalTime();
            TimeSpan tmspTemp = dtExpired.Subtract(dtNow);
            if((tmspTemp.TotalSeconds + 60) <= 0 && !dtExpired.Equals(AR_Parameter.dtDefault) && !dtExpired.Equals(AR_Parameter.dtInf))
            {
              boolArrUnloadFontImmediately[i] = true;
            }
            else
            {
              //若該字型之授權為試用或使用期限式，而新授權模式為無使用權，則將 flag 設為 TRUE
              if(FontAuthMode.TRIAL.Equals(strOldAuthMode) || FontAuthMode.TRIAL_USING.Equals(strOldAuthMode) || FontAuthMode.RENT.Equals(strOldAuthMode) || FontAuthMode.BUY.Equals(strOldAuthMode))
              {
                if(FontAuthMode.NONE.Equals(strNewAuthMode))
                {
                  boolArrUnloadFontImmediately[i] = true;
                  continue;
                }
              }

              //看字型檔有沒有更新過，如果有更新過的話，則刪除陣列內的檔案，重新跑一次下載流程
              string strFileVersion = string.Empty;
              try
              {
                strFileVersion = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_FILEVERSION).InnerText;
                if(string.IsNullOrEmpty(strFileVersion))
                  strFileVersion = "0";
              }
              catch
              {
                strFileVersion = "0";
              }
              int intOldFileVersion = Convert.ToInt32(strFileVersion);

              strFileVersion = string.Empty;
              try
              {
                strFileVersion = xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_FILEVERSION).InnerText;
                if(string.IsNullOrEmpty(strFileVersion))
                  strFileVersion = "0";
              }
              catch
              {
                strFileVersion = "0";
              }
              int intNewFileVersion = Convert.ToInt32(strFileVersion);

              //若檔案有更新 (新版本>舊版本)，則刪除其內容，回復初始狀態
              if(intNewFileVersion > intOldFileVersion)
              {
                xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText = "";
                //卸載、刪除原本檔案，並重新載入、重新記錄快取名稱
                try
                {
                  string strOldFontFileName = AR_Path.strDownloadDirPathN + "\\" + xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText;
                  if(File.Exists(strOldFontFileName))
                  {
                    string strOldLoadedFlag = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText;
                    if(Convert.ToBoolean(strOldLoadedFlag))
                    {
                      // FL1_LoadFontFile indexes xdFontListDoc, so i still points at this font
                      // only because the rewrite at the end has not happened yet.
                      FL1_LoadFontFile(i, false, true);
                    }
                    File.Delete(strOldFontFileName);
                    if(Convert.ToBoolean(strOldLoadedFlag))
                    {
                      FL1_LoadFontFile(i, true, true);
                    }
                  }
                }
                catch(Exception ex)
                {
                  AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Merge font list: error = " + ex.Message);
                }
              }
              else //其餘狀況下 (新版本<=舊版本)，複製其快取名稱到新的 xml 檔案中
              {
                // With the same or an older version, the cached file name is kept so the existing
                // download is reused.
                xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_FILENAME).InnerText;
              }

              //複製記憶體中預載入的資料
              string strTempIsLoaded = string.Empty;
              string strTempIsLoadedWhenInit = string.Empty;
              string strTempLastUsingTime = string.Empty;
              string strTempLoadingStatus = string.Empty;
              // The finally block always writes into the new row, using the old value or an empty
              // string. This relies on FL1_AddLocalVariablesInFontList having created the node in
              // the staging row.
              try { strTempIsLoaded = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText; } catch { strTempIsLoaded = string.Empty; } finally { xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText = strTempIsLoaded; }
              try { strTempIsLoadedWhenInit = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISLOADEDWHENINIT).InnerText; } catch { strTempIsLoadedWhenInit = string.Empty; } finally { xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_ISLOADEDWHENINIT).InnerText = strTempIsLoadedWhenInit; }
              try { strTempLastUsingTime = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_LASTUSINGTIME).InnerText; } catch { strTempLastUsingTime = string.Empty; } finally { xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_LASTUSINGTIME).InnerText = strTempLastUsingTime; }
              try { strTempLoadingStatus = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_LOADINGSTATUS).InnerText; } catch { strTempLoadingStatus = string.Empty; } finally { xdFontListDocNew.ChildNodes[0].ChildNodes[intFindRelativeFont].SelectSingleNode(FONTLIST_NODE_LOADINGSTATUS).InnerText = strTempLoadingStatus; }
            }
          }
        }

        //處理屬性改變的字型
        listUnloadedFontName.Clear();
        //逐一檢查每個舊字型，若其在新字型清單中的屬性為無使用權，則將該字型立刻卸載，然後不再管理
        for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
        {
          if(boolArrUnloadFontImmediately[i])
          {
            //將載入到期的字型寫成 tag，以便之後通知使用者
            listUnloadedFontName.Add(xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText);
          }

          // Convert.ToBoolean reads IsLoaded, which holds "True", "False" or the default "false".
          // An empty value would throw and end the merge with -2.
          if(boolArrUnloadFontImmediately[i] && Convert.ToBoolean(xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText))
            FL1_LoadFontFile(i, false, true);
        }


        //覆寫整個字型清單檔案的舊內容
        xdFontListDoc.ChildNodes[0].InnerXml = string.Empty;
        for(int i = 0; i < xdFontListDocNew.ChildNodes[0].ChildNodes.Count; i++)
        {
          XmlElement xeFontInfo = xdFontListDoc.CreateElement(FONTLIST_NODE_FONTINFO);
          xeFontInfo.SetAttribute(FONTLIST_ATTR_FONTID, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value);
          xeFontInfo.SetAttribute(FONTLIST_ATTR_SERIAL, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_SERIAL].Value);
          xeFontInfo.SetAttribute(FONTLIST_ATTR_VISIBLE, xdFontListDocNew.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_VISIBLE].Value);
          for(int j = 0; j < xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes.Count; j++)
          {
            XmlElement xeRawData = xdFontListDoc.CreateElement(xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes[j].Name);
            xeRawData.InnerText = xdFontListDocNew.ChildNodes[0].ChildNodes[i].ChildNodes[j].InnerText;
            xeFontInfo.AppendChild(xeRawData);
          }
          xdFontListDoc.ChildNodes[0].AppendChild(xeFontInfo);
        }
      }
      catch(Exception ex)
      {
        // Exceptions from the update phase return -2. Whatever rows or files were already changed
        // before the exception stay changed.
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: merge font list: error = " + ex.Message);
        return -2;
      }

      return 0;
    }

    /// <summary>
    /// Writes the font list, then the tag list, to their files, each encrypted with the device key
    /// and marked Hidden. The tag list is written only if the font list was saved. Any exception
    /// returns -1.
    /// </summary>
    public static int FL_SaveFontListToFile()
    {
      int intResult = 0;
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Save font list: Start");
      try
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "FL: Saving font list...");
        XmlDocument xdFontListDoc2 = new XmlDocument();
        // Stripping happens on a copy parsed from OuterXml, so the in-memory list keeps
        // LoadingStatus and IsSelected. Every FontInfo must still have both nodes, or the
        // RemoveChild line throws and the save returns -1.
        xdFontListDoc2.LoadXml(xdFontListDoc.OuterXml);
        //用於回寫字型清單檔案 : 將執行中才會用到的屬性節點清除
        for(int i = 0; i < xdFontListDoc2.ChildNodes[0].ChildNodes.Count; i++)
        {
          XmlNode xeNodeLoadingStatus = xdFontListDoc2.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_LOADINGSTATUS);
          xeNodeLoadingStatus.ParentNode.RemoveChild(xeNodeLoadingStatus);

          XmlNode xeNodeIsSelected = xdFontListDoc2.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED);
          xeNodeIsSelected.ParentNode.RemoveChild(xeNodeIsSelected);
        }

        string strFontListXml = xdFontListDoc2.OuterXml;
        byte[] bytRawData = System.Text.Encoding.UTF8.GetBytes(strFontListXml);
        byte[] bytEncryptedData = AR_Encryptor.EN_EncryptBytes(bytRawData, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
        // Deleting first lets WriteAllBytes create a new file. Overwriting a file already marked
        // Hidden through FileMode.Create fails on Windows. File.Delete does not throw when the
        // file is absent.
        File.Delete(AR_Path.strFontListFilePath);
        File.WriteAllBytes(AR_Path.strFontListFilePath, bytEncryptedData);
        File.SetAttributes(AR_Path.strFontListFilePath, FileAttributes.Hidden);
      }
      catch(Exception ex)
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Save font list: Exception, " + ex.Message);
        intResult = -1;
      }

      if(intResult == 0)
      {
        try
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "FL: Saving tag list...");
          //用於回寫標籤清單檔案

          byte[] bytRawData = System.Text.Encoding.UTF8.GetBytes(xdTagListDoc.ChildNodes[0].OuterXml);
          byte[] bytEncryptedData = AR_Encryptor.EN_EncryptBytes(bytRawData, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
          File.Delete(AR_Path.strTagListFilePath);
          File.WriteAllBytes(AR_Path.strTagListFilePath, bytEncryptedData);
          File.SetAttributes(AR_Path.strTagListFilePath, FileAttributes.Hidden);
        }
        catch(Exception ex)
        {
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Save tag list: Exception, " + ex.Message);
          intResult = -1;
        }
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Save tag list: Done");
      return intResult;
    }

    /// <summary>
    /// Counts rows whose IsSelected parses to 1. Non-numeric values are skipped, but a row with no
    /// IsSelected node throws out of this method.
    /// </summary>
    public static int FL_CalculateSelectedFonts()
    {
      int intCounter = 0;
      for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
      {
        int intIsSelected = 0;
        if(int.TryParse(xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText, out intIsSelected))
        {
          if(intIsSelected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
            intCounter ++;
        }
      }
      return intCounter;
    }

    public static int FL_ClearFontListSelection()
    {
      // With no root loaded there is nothing to clear. The method returns 0 either way.
      if(xdFontListDoc.ChildNodes.Count == 0)
        return 0;

      for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
      {
        // Only "1" and "2" are reset to "0". Disabled rows ("3") and any other text keep their
        // value.
        if(xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText.Equals(AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString()) ||
          xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText.Equals(AR_FontList.FONTLIST_DATA_ISSELECTED_NOTSELECTED.ToString()))
          xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_ISSELECTED).InnerText = AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
      }
      return 0;
    }

    //新增字型清單檔案中對應到本地變數的節點項目
    private static int FL1_AddLocalVariablesInFontList(XmlDocument xd)
    {
      // Adds each local-only node to a row only when the row lacks it, so running this again on
      // the same document changes nothing. Each node has its own try block, so a failure for one
      // node is logged and the next node is still attempted.
      string strErrTime = string.Empty;

      //逐一對每個字型設定內容
      for(int treeIndex = 0; treeIndex < xd.ChildNodes[0].ChildNodes.Count; treeIndex++)
      {
        //最後使用日期
        try
        {
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_LASTUSINGTIME).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_LASTUSINGTIME);
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: last used, Exception at " + strErrTime + ", " + ex.Message);
        }

        //檔案名稱
        try
        {
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_FILENAME).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_FILENAME);
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: file name, Exception at " + strErrTime + ", " + ex.Message);
        }

        //載入狀態
        try
        {
          // New IsLoaded and IsLoadedWhenInit nodes start as "false".
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_ISLOADED).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_ISLOADED);
            xeChildElement.InnerText = "false";
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: loaded flag, Exception at " + strErrTime + ", " + ex.Message);
        }

        //初始載入狀態
        try
        {
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_ISLOADEDWHENINIT).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_ISLOADEDWHENINIT);
            xeChildElement.InnerText = "false";
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: loaded init, Exception at " + strErrTime + ", " + ex.Message);
        }

        //字型載入運作狀態
        try
        {
          // This comes after IsLoaded is ensured because it parses that node. "True" gives "1" and
          // "false" gives "-1"; text bool.Parse rejects is logged and the node is skipped.
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_LOADINGSTATUS).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_LOADINGSTATUS);
            bool boolIsLoaded = bool.Parse(xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText);
            xeChildElement.InnerText = boolIsLoaded ? FONTLIST_DATA_ISLOADED_LOADED : FONTLIST_DATA_ISLOADED_NOTLOADED;
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: loaded status, Exception at " + strErrTime + ", " + ex.Message);
        }

        //選取狀態
        try
        {
          // IsSelected starts as "3" (disabled) for auth mode None and "0" for anything else,
          // judged by the exact AuthMode text at this moment.
          if(xd.ChildNodes[0].ChildNodes[treeIndex].SelectNodes(FONTLIST_NODE_ISSELECTED).Count == 0)
          {
            XmlElement xeChildElement = xd.CreateElement(FONTLIST_NODE_ISSELECTED);
            string strAuthMode = xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
            xeChildElement.InnerText = FontAuthMode.NONE.Equals(strAuthMode) ? FONTLIST_DATA_ISSELECTED_DISABLED.ToString() : FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
            xd.ChildNodes[0].ChildNodes[treeIndex].AppendChild(xeChildElement);
          }
        }
        catch(Exception ex)
        {
          strErrTime = "treeIndex=" + treeIndex.ToString() + ",name=" + xd.ChildNodes[0].ChildNodes[treeIndex].SelectSingleNode(FONTLIST_NODE_FONTNAME).InnerText;
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: selected, Exception at " + strErrTime + ", " + ex.Message);
        }
      }

      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Add Local Variables In FontList: Done");
      return 0;
    }
    #endregion

    #region 字型顯示函式

    /// <summary>
    /// Stores the option, then rebuilds ltFilteredFontList for that option. Only the search modes
    /// can fail, and their negative code is returned before the "Done" log. Every other path
    /// returns 0.
    /// </summary>
    public static int FL_SetFilteredFontList(FontListFilterOption enumFontListFilterOption)
    {
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Start");
      AR_FontList.enumFontListFilterOption = enumFontListFilterOption;
      int intResult = 0;

      switch(AR_FontList.enumFontListFilterOption)
      {
        case FontListFilterOption.ALL_AVAILABLE:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = All Available");
          FL1_FilterByAvailable();
          break;
        case FontListFilterOption.GROUP:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = Group");
          FL1_FilterByGroup();
          break;
        case FontListFilterOption.GROUP_WELCOME:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = Group Welcome Page");
          FL1_FilterBlockAll();
          break;
        case FontListFilterOption.SEARCH:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = Search");
          // The keyword comes from AR_Parameter.strSearchKeyword rather than a parameter.
          // ADV_SEARCH also reads the code-point text and the UI range.
          intResult = FL1_FilterBySearch(AR_Parameter.strSearchKeyword, false);
          if(intResult < 0)
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Failed");
            return intResult;
          }
          break;
        case FontListFilterOption.ADV_SEARCH:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = AdvSearch");
          intResult = FL1_FilterBySearch(AR_Parameter.strSearchKeyword, true);
          if(intResult < 0)
          {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Failed");
            return intResult;
          }
          break;
        case FontListFilterOption.REFRESH:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = Refresh status");
          break;
        // Unknown enum values share the NOCHANGE path, which changes neither the filtered list nor
        // the pagination.
        default: case FontListFilterOption.NOCHANGE:
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Mode = Change Page");
          break;
      }
      AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Set FFL: Done");
      return 0;
    }

    //不顯示任何資料
    private static void FL1_FilterBlockAll()
    {
      // Used for the welcome page: the list is emptied and pagination is recomputed, so nothing is
      // shown.
      ltFilteredFontList.Clear();
      AR_Pagination.PG_SetPagination();
    }

    //列出 Available 的字型
    private static void FL1_FilterByAvailable()
    {
      // Two passes over the list. Available fonts (Buy, Rent, Trial, Trial(Using)) come first in
      // document order, then, if full display is on, None fonts in document order. Auth modes such
      // as Rent(Expired) are never listed here.
      ltFilteredFontList.Clear();

      //get available fonts
      for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
      {
        string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
        if(FontAuthMode.BUY.Equals(strAuthMode) || FontAuthMode.RENT.Equals(strAuthMode) || FontAuthMode.TRIAL.Equals(strAuthMode) || FontAuthMode.TRIAL_USING.Equals(strAuthMode))
        {
          string tempFontId = xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value;
          FL2_AddItemInFFL(i, tempFontId);
        }
      }

      if(AR_UserConfig.booShowFullFonts)
      {
        for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
        {
          string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
          if(FontAuthMode.NONE.Equals(strAuthMode))
          {
            string tempFontId = xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value;
            FL2_AddItemInFFL(i, tempFontId);
          }
        }
      }

      //set pagination
      AR_Pagination.PG_SetPagination();
    }

    //列出群組內的字型
    private static void FL1_FilterByGroup()
    {
      ltFilteredFontList.Clear();
      int debug_readCounter = 0;

      //列出該群組下的所有字型
      for(int i = 1; i < AR_GroupList.listlistGroupFontMap.Count; i++)
      {
        //假如該群組 groupId 為指定者，則處理所有的字型
        if(AR_GroupList.listlistGroupFontMap[i][0].Equals(AR_Parameter.strSearchGroupId))
        {
          for(int j = 2; j < AR_GroupList.listlistGroupFontMap[i].Count; j++)
          {
            if(AR_GroupList.listlistGroupFontMap[i][j].Equals(AR_GroupList.GROUPFONTMAP_DATA_TRUE))
            {
              string str_TempFontId = AR_GroupList.listlistGroupFontMap[0][j];            //取得該列 GroupFontMap 的 FontId
              int int_FindFontIndex = -1;
              // Each font ID in the group is looked up in xdFontListDoc by linear search. IDs not
              // present in the current list are skipped.
              for(int k = 0; k < xdFontListDoc.ChildNodes[0].ChildNodes.Count; k++)
              {
                if(xdFontListDoc.ChildNodes[0].ChildNodes[k].Attributes[FONTLIST_ATTR_FONTID].Value.Equals(str_TempFontId))
                {
                  int_FindFontIndex = k;                                                  //取得該 FontId 在 FontList 中的 Index
                  break;
                }
              }
              if(int_FindFontIndex >= 0)
              {
                string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[int_FindFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
                if(FontAuthMode.BUY.Equals(strAuthMode) || FontAuthMode.RENT.Equals(strAuthMode) || FontAuthMode.TRIAL.Equals(strAuthMode) || FontAuthMode.TRIAL_USING.Equals(strAuthMode))
                {
                  // Only the first ten additions of each call are written to the log.
                  if(debug_readCounter < 10)
                  {
                    AR_Logger.LG_AddLog("FFL: add [" + int_FindFontIndex.ToString() + "] = " + str_TempFontId.ToString() + "\r\n");
                    debug_readCounter ++;
                  }
                  FL2_AddItemInFFL(int_FindFontIndex, str_TempFontId);
                }
              }
            }
          }

          //假如設定為完整顯示，則再處理無使用權的部分
          if(AR_UserConfig.booShowFullFonts)
          {
            for(int j = 2; j < AR_GroupList.listlistGroupFontMap[i].Count; j++)
            {
              if(AR_GroupList.listlistGroupFontMap[i][j].Equals(AR_GroupList.GROUPFONTMAP_DATA_TRUE))
              {
                string str_TempFontId = AR_GroupList.listlistGroupFontMap[0][j];            //取得該列 GroupFontMap 的 FontId
                int int_FindFontIndex = -1;
                for(int k = 0; k < xdFontListDoc.ChildNodes[0].ChildNodes.Count; k++)
                {
                  if(xdFontListDoc.ChildNodes[0].ChildNodes[k].Attributes[FONTLIST_ATTR_FONTID].Value.Equals(str_TempFontId))
                  {
                    int_FindFontIndex = k;                                                  //取得該 FontId 在 FontList 中的 Index
                    break;
                  }
                }
                if(int_FindFontIndex >= 0)
                {
                  string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[int_FindFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
                  string strVisible = xdFontListDoc.ChildNodes[0].ChildNodes[int_FindFontIndex].Attributes[FONTLIST_ATTR_VISIBLE].Value;
                  if(FontAuthMode.NONE.Equals(strAuthMode) && FONTLIST_DATA_ISVISIBLE_VISIBLE.Equals(strVisible))
                  {
                    FL2_AddItemInFFL(int_FindFontIndex, str_TempFontId);
                  }
                }
              }
            }
          }
        }
      }

      //set pagination
      AR_Pagination.PG_SetPagination();
    }

    //列出搜尋所得的字型
    private static int FL1_FilterBySearch(string strSearchKeyWord, bool f_IsAdvSearch)
    {
      //初始化搜尋結果集，預設使其全選
      int[] intFontIndexInSearchResult = new int[xdFontListDoc.ChildNodes[0].ChildNodes.Count];
      for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
      {
        intFontIndexInSearchResult[i] = 1;
      }

      //基本搜尋
      if(!string.IsNullOrEmpty(strSearchKeyWord))
      {
        //搜尋字型名稱 + 推薦字型名稱
        int[] intSearchResultInFontOrWordingName = AR_Search.SR_SearchFontName(strSearchKeyWord, 1);
        // Name matches are combined with AR_Math.MA_ArrayAnd. The literal level arguments 1, 2, 3
        // and 999 are passed straight to the AR_Search methods.
        intFontIndexInSearchResult = AR_Math.MA_ArrayAnd(intFontIndexInSearchResult, intSearchResultInFontOrWordingName);

        //若允許模糊搜尋，則繼續搜尋標籤
        if(AR_Search.f_fuzzy)
        {
          //有標籤才進行搜尋
          if(xdTagListDoc.ChildNodes[0].ChildNodes.Count > 0)
          {
            int[] intSearchResultInTags = AR_Search.SR_SearchTag(strSearchKeyWord, 2);
            intFontIndexInSearchResult = AR_Math.MA_ArrayOr(intFontIndexInSearchResult, intSearchResultInTags);
          }

          //搜尋群組名稱 + 推薦字型名稱
          int[] intSearchResultInGroupOrWordingName = AR_Search.SR_SearchGroupName(strSearchKeyWord, 3);
          intFontIndexInSearchResult = AR_Math.MA_ArrayOr(intFontIndexInSearchResult, intSearchResultInGroupOrWordingName);
        }
      }

      //進階搜尋
      if(f_IsAdvSearch)
      {
        //取得用於進階搜尋的關鍵字
        int[] intSearchResultCodePoints = AR_Search.SR_SearchCodePoint(AR_Parameter.strSearchCodePoint, 999);
        //若為無效值時，則先傳遞該值
        if(intSearchResultCodePoints.Length == 1 && intSearchResultCodePoints[0] < 0)
        {
          return intSearchResultCodePoints[0];
        }
        else
        {
          intFontIndexInSearchResult = AR_Math.MA_ArrayAnd(intFontIndexInSearchResult, intSearchResultCodePoints);
        }
        int[] intSearchResultByRange = AR_Search.SR_SearchInTheGivenRange(AR_Search.SR_GetSearchRangeFromUi(), 999);
        intFontIndexInSearchResult = AR_Math.MA_ArrayAnd(intFontIndexInSearchResult, intSearchResultByRange);
      }

      //將搜尋結果套用到 FFL
      ltFilteredFontList.Clear();
      FL2_ProcessingSearchResult(intFontIndexInSearchResult);

      //set pagination
      AR_Pagination.PG_SetPagination();

      return 0;
    }
    /// <summary>
    /// Adds fonts level by level, lowest first, with available fonts over all levels before visible
    /// None fonts. Values of 0 or below are never added. For example, [2, 1, 0, 1] with every font
    /// Buy gives the order 1, 3, 0. The array must have an entry for every font position.
    /// </summary>
    private static void FL2_ProcessingSearchResult(int[] intArrSearchResult)
    {
      //get max result number
      int intMaxResultNumber = -1;
      for(int i = 0; i < intArrSearchResult.Length; i++)
      {
        if(intArrSearchResult[i] > intMaxResultNumber)
          intMaxResultNumber = intArrSearchResult[i];
      }

      //依據 intSearchResult 的值，產生字型清單檔
      // 解釋：intSearchResult 中的每個值，代表搜尋到的「等級」。Level 越低者越先被加到 FFL 中。
      //       Level 小於等於 0 者，為沒有符合搜尋關鍵字者。

      //先加 PA 的字型
      for(int debug_intLV = 1; debug_intLV <= intMaxResultNumber; debug_intLV++)
      {
        for(int debug_intIndex = 0; debug_intIndex < xdFontListDoc.ChildNodes[0].ChildNodes.Count; debug_intIndex++)
        {
          string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[debug_intIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
          if(intArrSearchResult[debug_intIndex] == debug_intLV)
          {
            if(FontAuthMode.BUY.Equals(strAuthMode) || FontAuthMode.RENT.Equals(strAuthMode) || FontAuthMode.TRIAL.Equals(strAuthMode) || FontAuthMode.TRIAL_USING.Equals(strAuthMode))
            {
              string tempFontId = xdFontListDoc.ChildNodes[0].ChildNodes[debug_intIndex].Attributes[FONTLIST_ATTR_FONTID].Value;
              FL2_AddItemInFFL(debug_intIndex, tempFontId);
            }
          }
        }
      }

      //假如為完整顯示，則再檢查 NA 的字型
      if(AR_UserConfig.booShowFullFonts)
      {
        for(int debug_intLV = 1; debug_intLV <= intMaxResultNumber; debug_intLV++)
        {
          for(int debug_intIndex = 0; debug_intIndex < xdFontListDoc.ChildNodes[0].ChildNodes.Count; debug_intIndex++)
          {
            string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[debug_intIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
            string strVisible = xdFontListDoc.ChildNodes[0].ChildNodes[debug_intIndex].Attributes[FONTLIST_ATTR_VISIBLE].Value;
            if(intArrSearchResult[debug_intIndex] == debug_intLV)
            {
              if(FontAuthMode.NONE.Equals(strAuthMode) && FONTLIST_DATA_ISVISIBLE_VISIBLE.Equals(strVisible))
              {
                string tempFontId = xdFontListDoc.ChildNodes[0].ChildNodes[debug_intIndex].Attributes[FONTLIST_ATTR_FONTID].Value;
                FL2_AddItemInFFL(debug_intIndex, tempFontId);
              }
            }
          }
        }
      }
    }

    //被 FFL 群組呼叫
    private static void FL2_AddItemInFFL(int intFontIndex, string strFontId)
    {
      // An IsLoaded value that bool.TryParse rejects leaves f_ItemLoaded false, so the item is
      // shown as UNLOADED.
      bool f_ItemLoaded = false;
      bool.TryParse(xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_ISLOADED).InnerText, out f_ItemLoaded);

      AR_FontList.FilteredFontListItem addItem = new AR_FontList.FilteredFontListItem();
      addItem.strFontId = strFontId;
      addItem.enumLoadingStatus = f_ItemLoaded ? AR_FontList.LoadingStatus.LOADED : AR_FontList.LoadingStatus.UNLOADED;
      addItem.intFontIndexInFL = intFontIndex;
      ltFilteredFontList.Add(addItem);
    }

    #endregion

    #region 字型預覽函式
    /// <summary>
    /// Ensures two cached previews named &lt;fontId&gt;.png exist, one from each domain and folder
    /// pair. Each is fetched only if missing.
    /// </summary>
    public static void FL_CheckPreviewImages(string strFontId)
    {
      string strFileName = strFontId + ".png";
      string strFileDomain = string.Empty;
      string strFilePath = string.Empty;

      strFileDomain = AR_Path.strFontPreviewDomain + "/" + strFileName;
      strFilePath = AR_Path.strFontPreviewPathN + "\\" + strFileName;
      FL1_CheckImage(strFileDomain, strFilePath);

      strFileDomain = AR_Path.strFontPreviewOppositeDomain + "/" + strFileName;
      strFilePath = AR_Path.strFontPreviewOppositePathN + "\\" + strFileName;
      FL1_CheckImage(strFileDomain, strFilePath);
    }
    /// <summary>
    /// Both preview folders are created on every call, whichever one this path belongs to. An
    /// existing file is kept unchanged. Download failures are only logged, and the result is always
    /// 0.
    /// </summary>
    private static int FL1_CheckImage(string strSrcFileUrl, string strDstFilePath)
    {
      //假如預覽圖元資料夾不存在，則依序建立資料夾
      if(!Directory.Exists(AR_Path.strFontPreviewPathN))
      {
        Directory.CreateDirectory(AR_Path.strFontPreviewPathN);
      }
      if(!Directory.Exists(AR_Path.strFontPreviewOppositePathN))
      {
        Directory.CreateDirectory(AR_Path.strFontPreviewOppositePathN);
      }
      //假如預覽圖元檔不存在，則開始下載
      if(!File.Exists(strDstFilePath))
      {
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Preview file: File is not exists. Start Downloading: " + strSrcFileUrl);
        int intDownloadResult = AR_Downloader.DL_GetFile(strSrcFileUrl, strDstFilePath, 0, false);
        if(intDownloadResult == 0)
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Preview file: Download file succeed.");
        else
          AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 2, "Preview file: Download file failed.");
      }
      return 0;
    }
    #endregion

    /// <summary>
    /// 取得指定字型在 FontList 中的節點
    /// </summary>
    /// <param name="strFontId">字型 ID</param>
    public static XmlDocument FL_GetFontListNode(string strFontId)
    {
      // Returns a separate document holding a copy of the first row whose fontId matches, so edits
      // to it do not reach the list. With no match the document has no children.
      XmlDocument xdResult = new XmlDocument();
      for(int i = 0; i < xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
      {
        if(xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[FONTLIST_ATTR_FONTID].Value.Equals(strFontId))
        {
          xdResult.LoadXml(xdFontListDoc.ChildNodes[0].ChildNodes[i].OuterXml);
          break;
        }
      }
      return xdResult;
    }

    /// <summary>
    /// Turns FL1_CheckFontAuth's code into a flag: 0 means allowed, and any negative code means not
    /// allowed.
    /// </summary>
    public static bool FL_CheckFontAuth(int intFontIndex)
    {
      if(FL1_CheckFontAuth(intFontIndex) < 0)
        return false;
      else
        return true;
    }
    /// <summary>
    /// Returns 0 for an allowed font. Otherwise it returns -10 for None or a not-yet-used Trial,
    /// -11 for an expired trial, -12 for an expired rental, and -2 for an unknown mode or an
    /// exception. A Trial(Using) or Rent font found past its time is rewritten in memory to its
    /// expired mode.
    /// </summary>
    private static int FL1_CheckFontAuth(int intFontIndex)
    {
      AR_Logger.LG_AddLogStart(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "FL: Check auth: ");
      //從字型清單中取得授權狀況、使用期限
      string strAuthMode = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText;
      string strExpiredTime = xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_EXPIREDTIME).InnerText;
      // With no ExpiredTime, the expiry defaults to now, so the check below gives 0 + 60 > 0 and
      // does not count the font as expired.
      DateTime dtExpired = DateTime.Now.ToUniversalTime();
      DateTime dtNow = DateTime.Now.ToUniversalTime();
      if(!string.IsNullOrEmpty(strExpiredTime))
      {
        // ExpiredTime is read as fixed yyyyMMddHHmmss fields. This parsing sits outside the try
        // block, so a short or non-numeric value throws to the caller instead of returning -2.
        int intYear = int.Parse(strExpiredTime.Substring(0, 4));
        int intMonth = int.Parse(strExpiredTime.Substring(4, 2));
        int intDay = int.Parse(strExpiredTime.Substring(6, 2));
        int intHour = int.Parse(strExpiredTime.Substring(8, 2));
        int intMinute = int.Parse(strExpiredTime.Substring(10, 2));
        int intSecond = int.Parse(strExpiredTime.Substring(12, 2));
        dtExpired = new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond);
      }
      dtNow = DateTime.Now.ToUniversalTime();

      //查看使用權
      try
      {
        // An infinite expiry is accepted before the auth mode is looked at. After that, Buy is
        // accepted whatever the date.
        if(AR_Parameter.dtInf.Equals(dtExpired))
        {
          AR_Logger.LG_AddLog("Inf\r\n");
        }
        else
        if(FontAuthMode.BUY.Equals(strAuthMode))
        {
          AR_Logger.LG_AddLog("Buy\r\n");
        }
        else
        {
          if(FontAuthMode.NONE.Equals(strAuthMode))
          {
            AR_Logger.LG_AddLog("Not authorized\r\n");
            return -10;
          }
          else
          if(FontAuthMode.TRIAL.Equals(strAuthMode))
          {
            AR_Logger.LG_AddLog("Trial\r\n");
            return -10;
          }
          else
          if(FontAuthMode.TRIAL_EXPIRED.Equals(strAuthMode))
          {
            AR_Logger.LG_AddLog("Trial(Expired)\r\n");
            return -11;
          }
          else
          if(FontAuthMode.RENT_EXPIRED.Equals(strAuthMode))
          {
            AR_Logger.LG_AddLog("Rent(Expired)\r\n");
            return -12;
          }
          else
          {
            //計算到期時間
            TimeSpan tmspTemp = dtExpired.Subtract(dtNow);
            // The same 60-second grace as in FL_MergeFontList. A rental that ended 2 minutes ago
            // gives -120 + 60 = -60 <= 0, so it is marked Rent(Expired) and returns -12.
            if((tmspTemp.TotalSeconds + 60) <= 0)
            {
              if(FontAuthMode.TRIAL_USING.Equals(strAuthMode))
              {
                //將試用超過期限的字型標記為已到期
                AR_Logger.LG_AddLog("Trial(Expired)\r\n");
                // The expired mode is written only to the in-memory list. It reaches disk on the
                // next FL_SaveFontListToFile, and later calls stop at the TRIAL_EXPIRED or
                // RENT_EXPIRED checks above.
                xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText = FontAuthMode.TRIAL_EXPIRED;
                return -11;
              }
              else
              if(FontAuthMode.RENT.Equals(strAuthMode))
              {
                //將租用超過期限的字型標記為已到期
                AR_Logger.LG_AddLog("Rent(Expired)\r\n");
                xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndex].SelectSingleNode(FONTLIST_NODE_AUTHMODE).InnerText = FontAuthMode.RENT_EXPIRED;
                return -12;
              }
              else
              {
                AR_Logger.LG_AddLog("Error\r\n");
                return -2;
              }
            }
            else
            {
              if(FontAuthMode.BUY.Equals(strAuthMode))
              {
                AR_Logger.LG_AddLog("Buy\r\n");
              }
              else
              if(FontAuthMode.TRIAL_USING.Equals(strAuthMode))
              {
                AR_Logger.LG_AddLog("Trial(Using)\r\n");
              }
              else
              if(FontAuthMode.RENT.Equals(strAuthMode))
              {
                AR_Logger.LG_AddLog("Rent\r\n");
              }
              else
              {
                AR_Logger.LG_AddLog("Error\r\n");
                return -2;
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        AR_Logger.LG_AddLog("Error, exception = " + ex.Message + "\r\n");
        return -2;
      }
      return 0;
    }
  }
}
