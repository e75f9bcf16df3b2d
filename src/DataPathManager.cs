/*
 * Builds resource path strings from IDs and names. AssetPath adds the "assets/resources/" prefix,
 * and each typed wrapper appends a file extension. The other methods build relative names for
 * player and NPC models, motions, scenario data and icons from zero-padded numbers, some of them
 * split out of packed IDs by NyIDParser.
 */
using System;
using System.Text;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;

public static class DataPathManager
{
    /// <summary>
    /// Every *AssetPath method passes through here, so the prefix is set in one place.
    /// </summary>
    private static string AssetPath(string dataPathName)
    {
        return "assets/resources/" + dataPathName;
    }

    public static string PrefabAssetPath(string dataPathName)
    {
        return AssetPath(dataPathName + ".prefab");
    }

    public static string TextureAssetPath(string dataPathName)
    {
        return AssetPath(dataPathName + ".png");
    }

    public static string TextAssetPath(string dataPathName)
    {
        return AssetPath(dataPathName + ".txt");
    }

    public static string AnimationAssetPath(string dataPathName)
    {
        return AssetPath(dataPathName + ".anim");
    }

    public static string FieldAssetPath(ushort id)
    {
        // NyIDParser maps the field ID to a relative path, and ".prefab" is then appended.
        return PrefabAssetPath(NyIDParser.MapPathFromID(id));
    }

    public static string AudioClipAssetPath(string dataPathName)
    {
        return AssetPath(dataPathName + ".mp3");
    }


    private static string PlayerModelAssetName(byte type, byte model, byte color)
    {
        // Example: type 1, model 2, color 3 gives "Players/01/002/pc_01_002_003"; D2 pads but
        // never truncates, so type 120 yields "120".
        return "Players/" + type.ToString("D2") + "/" + model.ToString("D3") + "/pc_" + type.ToString("D2") + "_" + model.ToString("D3") + "_" + color.ToString("D3");
    }

    public static string PlayerModelAssetName(uint id)
    {
        byte[] bytes = new byte[4];
        // The parser's array replaces the new one, and only elements 0 to 2 are read.
        bytes = NyIDParser.PcNpcBytesFromID(id);
        byte type = bytes[0];
        byte model = bytes[1];
        byte color = bytes[2];

        return PlayerModelAssetName(type, model, color);
    }

    public static string DefaultColorPlayerModelAssetName(uint id)
    {
        byte[] bytes = new byte[4];
        bytes = NyIDParser.PcNpcBytesFromID(id);
        byte type = bytes[0];
        byte model = bytes[1];
        // Color is fixed at 0, so the name always ends in "_000".
        byte color = 0;

        return PlayerModelAssetName(type, model, color);
    }

    public static string PlayerModelAssetName(eCLASS classCode, bool isBattle)
    {
        var sb = new StringBuilder();
        sb.Append("Players/Base/");

        // Battle names use the lower-cased enum member name; lobby names ignore classCode
        // entirely.
        if (isBattle)
        {
            sb.Append("pc_battle_");
            sb.Append(classCode.ToString().ToLower());
        }
        else
        {
            sb.Append("pc_lobby");
        }


        return sb.ToString();
    }

    public static string NpcModelAssetName(byte type, byte model, byte color)
    {
        return "NPCs/" + type.ToString("D2") + "/" + model.ToString("D3") + "/np_" + type.ToString("D2") + "_" + model.ToString("D3") + "_" + color.ToString("D3");
    }

    public static string PlayerMotionName(byte category, eUNITMOTION motionid)
    {
        // Motion IDs 51 to 100 inclusive always use category 31. For example, motion 60 with
        // category 5 gives "pm_31_060", while motion 50 gives "pm_05_050".
        if ((byte)motionid >= 51 && (byte)motionid <= 100)
        {
            return "pm_31_" + ((byte)motionid).ToString("D3");
        }

        return "pm_" + category.ToString("D2") + "_" + ((byte)motionid).ToString("D3");
    }

    public static string NpcMotionName(byte type, byte number, eUNITMOTION motionid)
    {
        // Example: type 3, number 12, motion 7 gives "nm_03_012_007".
        return "nm_" + type.ToString("D2") + "_" + number.ToString("D3") + "_" + ((byte)motionid).ToString("D3");
    }

    enum eSCENARIODATATYPE
    {
        BG = 0,
        CHARACTER = 1,
        VOICE = 2,
    }

    static string ScenarioPrefabFolderPath(eSCENARIODATATYPE type)
    {
        string filePath = "TalkScene/";

        if (type == eSCENARIODATATYPE.BG)
        {
            filePath += "Bg/";
        }
        else if (type == eSCENARIODATATYPE.CHARACTER)
        {
            filePath += "Character/";
        }
        else if (type == eSCENARIODATATYPE.VOICE)
        {
            filePath += "ScenarioVoice/";
        }

        // A type outside the three handled values returns just "TalkScene/".
        return filePath;
    }

    public static string ScenarioCharacterPrefabFolderPath(uint id)
    {
        string filePath = ScenarioPrefabFolderPath(eSCENARIODATATYPE.CHARACTER);
        // The trailing slash makes this a folder path for callers to extend.
        return filePath + NyIDParser.ScenarioCharacterIdStringForFolder(id) + "/";
    }

    public static string ScenarioBackGroundPrefabPath(ushort id)
    {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.BG) + NyIDParser.ScenarioBgIdString(id);
    }

    public static string ScenarioVoicePrefabPath(ushort id)
    {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.VOICE) + NyIDParser.ScenarioVoiceIdString(id);
    }




    public static string BossImagePrefabPath(byte[] elements)
    {
        // The array needs at least three entries. Example: {2, 15, 1} gives
        // "BossIcons/bo_02_015_001".
        return string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", elements[0], elements[1], elements[2]);
    }

    public static string DefaultBossImagePrefabPath(byte[] elements)
    {
        // The third slot is fixed at 0, so only the first two entries are read.
        return string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", elements[0], elements[1], 0);
    }


    public static string AreaImagePrefabPath(byte area_model_id)
    {
        // Example: 7 gives "LevelIcons/tmb_ma_007".
        return "LevelIcons/tmb_ma_" + area_model_id.ToString("D3");
    }
}
