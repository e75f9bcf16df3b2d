/*
 * Maps API error codes to an action and a message for each screen. LoadFromCsv turns each table
 * row into a config and groups the configs by screen id. The result is held in
 * G.apiErrorConfigHolder. Get looks first in the requested screen's list and then in the COMMON
 * list. Message text is resolved by id from the string table, always in Japanese.
 */
using UnityEngine;
using System.Collections.Generic;
namespace LANRIVEX.Tables
{
  public class ApiErrorConfig
  {
    /// <summary>
    /// The members take the values 0 to 5 in order, and the table's action column stores these
    /// numbers as bytes.
    /// </summary>
    public enum eACTION : byte
    {
      NONE,
      GOTO_TITLE,
      RETRY,
      REFRESH,
      MESSAGE_ONLY,
      RETRY_OR_NONE,
    }
    /// <summary>
    /// Ids are grouped by hundreds, and a member with no value takes the previous one plus one. So
    /// ROOM_SWITCH is 202, MISSION_DAILY is 502, and GACHA_RECOMMEND through GACHA_RESULT are 701
    /// to 707, just below STONE_SHOP at 708.
    /// </summary>
    public enum eSCREENID : ushort
    {
      COMMON                            = 1,

      TITLE_BEFORE                      = 99,
      TITLE_LOGIN                       = 100,
      CHARACTER_CREATE                  = 101,

      LOBBY = 200,
      CHAT_FOR_NO_BATTLE                = 201,
      ROOM_SWITCH,
      STAMINA_RECOVERY_DISPAY,
      LOBBY_PLAYERCLOSEUP,
      LOBBY_PLAYERDETAIL,
      LOBBY_PLAYERAVATAR,
      
      QUEST_SELECT_PLAYSTYLE            = 300,
      FREEMATCHING_AREASELECT           = 301,
      FREEMATCHING_STAGESELECT          = 302,
      FREEMATCHING_STAGEDETAIL          = 303,
      PARTYMATCHING_AREASELECT          = 304,
      PARTYMATCHING_STAGESELECT         = 305,
      PARTYMATCHING_PLAYERRANGE         = 306,
      INPUT_PARTYCODE                   = 307,
      PARTYFIND_LISTDISPLAY             = 308,
      PARTYFIND_MODESELECT              = 309,
      PARTYFIND_QUEST_AREASELECT        = 310,
      PARTYFIND_QUEST_STAGESELECT       = 311,
      PARTYFIND_QUEST_ROOMSELECT        = 312,
      PARTYFIND_BREAKIN_ROOMSELECT      = 313,
      PORTALMATCHING_MATCHINGWAIT       = 314,

      STORE_TOP                         = 400,
      STORE_VALIANT                     = 401,
      STORE_GUILD                       = 402,
      STORE_PVP                         = 403,

      MISSION_TOP                       = 500,
      MISSION_NORMAL                    = 501,
      MISSION_DAILY,
      MISSION_EVENT,
      MISSION_GETREWARD,

      ARENA                             = 600,
      ARENA_FINDROOM                    = 601,
      ARENA_OWNER_CHANGE_QUEUE_STATE    = 602,

      GACHA_TOP                         = 700,
      GACHA_RECOMMEND,
      GACHA_FEATHER,
      GACHA_KNIGHT,
      GACHA_HEALER,
      GACHA_HUNTER,
      GACHA_RENDITION,
      GACHA_RESULT,

      STONE_SHOP                        = 708,

      FRIEND_TOP                        = 800,
      FRIEND_LIST                       = 801,
      FRIEND_ACCEPTWAIT                 = 802,
      FRIEND_PENDING                    = 803,
      FRIEND_FIND                       = 804,
      NEWLY_PARTYMEMBER                 = 805,
      BLOCKING_USER                     = 806,
      FRIEND_PROFILE                    = 807,

      GUILD_TOP                         = 900,
      GUILD_JOIN_RECOMMEND              = 901,
      GUILD_JOIN_CONDITIONFIND          = 902,
      GUILD_MAKE                        = 903,
      GUILD_INFO                        = 904,
      GUILD_MEMBERLIST                  = 905,
      GUILD_APPLICANTLIST               = 906,
      GUILD_GUILDPROFILE                = 907,
      GUILD_FIND                        = 908,
      GUILD_MEMBERPROFILE               = 909,
      GUILD_STORE                       = 910,

      CHARACTER_TOP                     = 1000,

      EQUIP_TOP                         = 1100,
      EQUIP_MAINITEMCHANGE              = 1101,
      EQUIP_SETITEM                     = 1102,
      EQUIP_SUPPORTITEM                 = 1103,
      EQUIP_STATUS                      = 1104,
      EQUIP_VISUAL_TOP                  = 1105,
      EQUIP_VISUAL_HAIRCHANGE           = 1106,
      EQUIP_VISUAL_FACECHANGE           = 1107,
      EQUIP_VISUAL_HEADCHANGE           = 1108,
      EQUIP_VISUAL_BODYCHANGE           = 1109,
      EQUIP_SETITEM_EQUIP               = 1110,

      ENHANCE_BASESELECT                = 1200,
      ENHANCE_MATERIALSELECT            = 1201,
      ENHANCE_RENDITION                 = 1202,
      ENHANCE_RESULT                    = 1203,

      EVOLVE_BASESELECT                 = 1300,
      EVOLVE_CONFIRM                    = 1301,
      EVOLVE_RENDITION                  = 1302,
      EVOLVE_RESULT                     = 1303,

      /// <summary>
      /// MATERIALLIST sits in the 1300 range next to the evolve screens.
      /// </summary>
      MATERIALLIST                      = 1304,

      INVENTORY_TOP                     = 1400,
      INVENTORY_DETAIL                  = 1401,

      JEWEL_LIST                        = 1500,
      JEWEL_JEWELDETAIL                 = 1501,
      JEWEL_EQUIP                       = 1502,
      JEWEL_ENHANCE                     = 1503,
      JEWEL_SELL                        = 1504,
      JEWEL_ITEMDETAIL                  = 1505,
      JEWEL_RESET                       = 1506,
      JEWEL_RESET_RESULT                = 1507,

      OPTION_TOP                        = 1600,
      OPTION_HELP                       = 1601,
      OPTION_PROFILE_TOP                = 1602,
      OPTION_PRESET                     = 1603,
      OPTION_SOUND                      = 1604,
      OPTION_MESSAGE                    = 1605,
      OPTION_INFO                       = 1606,
      OPTION_INQUIRY                    = 1607,
      OPTION_ACCOUNTLINKAGE             = 1608,
      OPTION_INVITECODE                 = 1609,

      ZAKO_BATTLE                       = 1700,
      ZAKO_RESULT                       = 1701,

      BOSS_ZAKOBATTLE                   = 1800,
      BOSS_BOSSBATTLE                   = 1801,
      BOSS_RESULT                       = 1802,
      BOSS_CHAT                         = 1803,

      TUTORIAL_ZAKOBATTLE               = 1900,
      TUTORIAL_BOSSBATTLE               = 1901,
      TUTORIAL_NAMEINPUT                = 1902,
      TUTORIAL_DOWNLOAD                 = 1903,
      TUTORIAL_FIRSTLOBBY               = 1904,
      TUTORIAL_EQUIP                    = 1905,
      TUTORIAL_GACHA                    = 1906,

      STARTUPBUNDLE                     = 2000,

      /// <summary>
      /// 65535, the largest ushort value.
      /// </summary>
      UNSUPPORTED                       = ushort.MaxValue
    }

    public eACTION  action;
    public int      errorCode;
    public uint     message_id;

    /// <summary>
    /// Looked up again on every read, so it follows whatever the string table holds at that moment.
    /// </summary>
    public string message { get { return G.stringsParamHolder.Param<string>(message_id, (int)eLANG.JAPANESE); } }


    /// <summary>
    /// Both loaders share LoadFromCsv and differ only in the table path.
    /// </summary>
    public static Dictionary<eSCREENID, List<ApiErrorConfig>> LoadFromSystemCsv()
    {
      return LoadFromCsv("Data/System/api_error_config");
    }
    public static Dictionary<eSCREENID, List<ApiErrorConfig>> LoadFromAssetBundleCsv()
    {
      return LoadFromCsv("Data/Tables/api_error_config");
    }

    public static Dictionary<eSCREENID, List<ApiErrorConfig>> LoadFromCsv(string fullpath)
    {
      var csv = new TableCSVLoader();

      // A table that fails to load gives null, not an empty dictionary.
      if (csv.LoadTable(fullpath) == false) return null;
      var dict = new Dictionary<eSCREENID, List<ApiErrorConfig>>();
      while (csv.IsDone() == false)
      {
        var cnf = new ApiErrorConfig();
        cnf.LoadData(csv);

        List<ApiErrorConfig> error;
        // The screen id is the row key, the first column, whose header "//" reads as the name "".
        // A value that is not an eSCREENID member is still cast and used as a key.
        eSCREENID screenId = (eSCREENID)csv.ToUShort("");
        // Rows with the same screen id are appended in file order. If codes repeat, Find returns
        // the first such row.
        if (dict.TryGetValue(screenId, out error))
        {
          error.Add(cnf);
        }
        else
        {
          error = new List<ApiErrorConfig>();
          error.Add(cnf);
          dict.Add(screenId, error);
        }
        // The key is read before this advance, so the key and LoadData both come from the same
        // row.
        csv.MoveNextLine();
      }
      return dict;
    }

    /// <summary>
    /// Fills only action, code and message id; LoadFromCsv reads the screen id separately.
    /// </summary>
    void LoadData(TableCSVLoader loader)
    {
      action    = (eACTION)loader.ToByte("action");
      errorCode = loader.ToInt("error_code");
      message_id         = loader.ToUint("message_id");
    }

    public static ApiErrorConfig Get(eSCREENID screenId, int errorCode)
    {
      // Without a loaded table, returns null without logging a warning.
      if (G.apiErrorConfigHolder == null) return null;

      ApiErrorConfig ret = null;

      // 画面別テーブルから探す
      ret = Find(screenId, errorCode);
      if (ret != null)
      {
        return ret;
      }

      // 共通テーブルから探す
      ret = Find(eSCREENID.COMMON, errorCode);
      if (ret == null)
      {
        // Warns only when both lookups fail, and the caller still gets null.
        TriLogger.LogWarning("ApiErrorConfig not found : screenId(" + screenId + ") code(" + errorCode + ")");
      }
      return ret;
    }

    /// <summary>
    /// Returns null when the screen has no list or when no row in that list has the code.
    /// </summary>
    static ApiErrorConfig Find(eSCREENID screenId, int errorCode)
    {
      List<ApiErrorConfig> datas;
      if (G.apiErrorConfigHolder.TryGetValue(screenId, out datas))
      {
        return datas.Find(data => data.errorCode == errorCode);
      }
      return null;
    }
  }
}
