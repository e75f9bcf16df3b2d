/*
 * Packs several small numeric fields into one integer id and unpacks them again, using bit layouts
 * named after each field's maximum value. A static table maps each Type to a Parser built from
 * those maxima. Each ParseElement gets the bit width of its maximum and a shift equal to the
 * widths of the fields after it, so the first field sits in the highest bits. The public helpers
 * pick a layout for each kind of id and convert ids into field arrays, padded strings or resource
 * paths, or turn strings and field arrays back into ids.
 */
using System.Collections.Generic;
using Belterio.Extensions;

/// <summary>
/// idの解析。
/// 桁数はparser作成時にチェックしているので、それを越えたらべつの桁数のparserを使う
/// </summary>
public class NyIDParser {

    //*** list of bit parser **
    public enum Type {
        /// <summary>
        /// Names list field maxima from high bits to low, e.g. _255_7_31 is 8, 3 and 5 bits.
        /// </summary>
        _31_127_127_31,
        _63_15_63,
        _255_7_31,
        _255_15_15,
        _63_255_3,
        _15_4095,
        _255_65535,
        _15_7_31_15,
        _15_127_7_3,
        _31_127_15,
        _4095_15, //scenario bg 
        _32767_31_15, //scenario char
    }

    /// <summary>
    /// Filled once by the static constructor and only read afterwards; every Type member has an
    /// entry.
    /// </summary>
    static Dictionary<Type, Parser> Parsers = new Dictionary<Type, Parser>();

    //高さのマスクサイズのリスト
    static NyIDParser() {
        Parsers[Type._31_127_127_31] = new Parser(new ushort[] { 31, 127, 127, 31 });
        Parsers[Type._63_15_63] = new Parser(new ushort[] { 63, 15, 63 });
        Parsers[Type._255_7_31] = new Parser(new ushort[] { 255, 7, 31 });
        Parsers[Type._255_15_15] = new Parser(new ushort[] { 255, 15, 15 });
        Parsers[Type._63_255_3] = new Parser(new ushort[] { 63, 255, 3 });
        Parsers[Type._15_4095] = new Parser(new ushort[] { 15, 4095 });
        Parsers[Type._255_65535] = new Parser(new ushort[] { 255, 65535 });
        Parsers[Type._15_7_31_15] = new Parser(new ushort[] { 15, 7, 31, 15 });
        Parsers[Type._15_127_7_3] = new Parser(new ushort[] { 15, 127, 7, 3 });
        Parsers[Type._31_127_15] = new Parser(new ushort[] { 31, 127, 15 });
        Parsers[Type._4095_15] = new Parser(new ushort[] { 4095, 15 });
        Parsers[Type._32767_31_15] = new Parser(new ushort[] { 32767, 31, 15 });
    }

    //*** parser algorithm **
    //bit構成要素
    class ParseElement {
        /// <summary>
        /// Bit counts the halvings until boundary reaches 0, which is its binary length: 127 gives
        /// 7, 65535 gives 16, 0 gives 0. Mask is the boundary itself and works as a bit mask
        /// because every maximum in the table is one less than a power of two.
        /// </summary>
        public ParseElement(ushort boundary) {
            Mask = boundary;
            Bit = 0;
            while (boundary >= 1) {
                boundary /= 2;
                Bit++;
            }
        }
        public ushort Mask { get; private set; }//要素数
        public byte Bit { get; private set; }//要素が何bitで表現できるか
        public byte Shift { get; set; }//idをパースする際のshift量
    }

    //要素のパーサー
    class Parser {
        ParseElement[] Elements;
        public Parser(ushort[] boundaries) {
            int num = boundaries.Length;
            Elements = new ParseElement[num];

            //要素初期化
            for (var i = 0; i < num; i++) {
                Elements[i] = new ParseElement(boundaries[i]);
            }

            //シフト量決定
            for (int i = 0; i < num; i++) {
                var shift = 0;
                for (int j = i + 1; j < num; j++) {
                    shift += Elements[j].Bit;
                }
                Elements[i].Shift = (byte)(shift);
            }
        }

        /// <summary>
        /// Each field is shifted down and then masked; with 255_7_31, id 291 gives 291&gt;&gt;8=1,
        /// (291&gt;&gt;5)&amp;7=1 and 291&amp;31=3.
        /// </summary>
        public ushort[] ToElements(ushort id) {
            var count = Elements.Length;
            var ret = new ushort[count];
            for (var i = 0; i < count; i++) {
                var element = Elements[i];
                ret[i] = (ushort)((id >> element.Shift) & element.Mask);
            }
            return ret;
        }


        /// <summary>
        /// The byte result keeps at most 8 bits per field; no layout passed to this method has a
        /// field wider than 7 bits.
        /// </summary>
        public byte[] ToElementsForUshort(ushort id) {
            var count = Elements.Length;
            var ret = new byte[count];
            for (var i = 0; i < count; i++) {
                var element = Elements[i];
                ret[i] = (byte)((id >> element.Shift) & element.Mask);
            }
            return ret;
        }

        public byte[] ToElementsForUint(uint id) {
            var count = Elements.Length;
            var ret = new byte[count];
            for (var i = 0; i < count; i++) {
                var element = Elements[i];
                ret[i] = (byte)((id >> element.Shift) & element.Mask);
            }
            return ret;
        }

        public ushort[] ToUshortElementsForUint(uint id) {
            var count = Elements.Length;
            var ret = new ushort[count];
            for (var i = 0; i < count; i++) {
                var element = Elements[i];
                ret[i] = (ushort)((id >> element.Shift) & element.Mask);
            }
            return ret;
        }

        public uint ToId(string[] codes) {
            var count = Elements.Length;
            uint ret = 0;
            for (var i = 0; i < count; i++) {
                var element = Elements[i];
                // Each code is parsed, masked and shifted into place, so an oversized code is cut
                // to its field's bits, e.g. 300 in a 255 field becomes 44; codes needs at least
                // one entry per field.
                ret |= ((uint.Parse(codes[i]) & element.Mask) << (element.Shift));
            }
            return ret;
        }
        public ushort ToIdForUshort(string[] codes) {
            uint ret = ToId(codes);
            // The error is only logged; the low 16 bits are still returned.
            if (ret > 65535) {
                TriLogger.LogError("ToIdForUshort : to bigger than ushort");
            }
            return (ushort)ret;
        }
    }

    //要素ごとに分解
    public static ushort[] ToElements(ushort id, NyIDParser.Type type) {
        return Parsers[type].ToElements(id);
    }

    public static byte[] ToElementsForUshort(ushort id, NyIDParser.Type type) {
        return Parsers[type].ToElementsForUshort(id);
    }

    public static byte[] ToElementsForUint(uint id, NyIDParser.Type type) {
        return Parsers[type].ToElementsForUint(id);
    }

    public static ushort[] ToUshortElementsForUint(uint id, NyIDParser.Type type) {
        return Parsers[type].ToUshortElementsForUint(id);
    }


    //**** messageID parser ***

    public static string MessageIDStringFromID(uint strid) {
        ushort[] elements = ToUshortElementsForUint(strid, Type._255_65535);
        // For example 0x0002_0003 gives "002_00003"; the high field keeps only its 8 bits.
        return elements[0].ToString("D3") + "_" + elements[1].ToString("D5");
    }

    public static uint ToId(string[] codes, NyIDParser.Type type) {
        return Parsers[type].ToId(codes);
    }

    public static ushort ToIdForUshort(string[] codes, NyIDParser.Type type) {
        return Parsers[type].ToIdForUshort(codes);
    }
    
    public static uint ToIdFromMultiId(string multiId, NyIDParser.Type type) {
        // "001_1_03" with 255_7_31 splits into 1, 1, 3 and gives 291.
        string[] idCode = multiId.Split('_');
        return ToId(idCode, type);
    }

    public static ushort[] MessageIDElementsFromID(uint strid) {
        return ToUshortElementsForUint(strid, Type._255_65535);
    }

    /// <summary>
    /// Field 0 goes to bits 16 to 23 and field 1 to the low 16 bits, e.g. {2, 3} gives 131075; a
    /// field 0 above 255 gives 0.
    /// </summary>
    public static uint MessageIDFromUshort(ushort[] strid) {
        if (strid[0] > 255 || strid[1] > 65535) {
            return 0;
        }
        return (uint)(strid[1] + (strid[0] << 16));
    }

    public static uint MessageIDFromString(string strid) {
        string[] code = strid.Split('_');
        // Fewer than two parts give 0, non-numeric parts make ushort.Parse throw, and parts after
        // the second are ignored.
        if (code.Length < 2) {
            return 0;
        }
        ushort[] ids = { ushort.Parse(code[0]), ushort.Parse(code[1]) };
        return MessageIDFromUshort(ids);
    }

    //**** messageID parser ***
    //**** map parser ***
    //bitxbit
    public static ushort[] StageElementsFromID(ushort mapID) {
        return ToElements(mapID, Type._255_7_31);
    }

    public static string StageStringFromID(ushort mapID){
        ushort[] elements = ToElements(mapID, Type._255_7_31);
        // Id 291 formats as "001_1_03", with fields padded to three, one and two digits.
        return elements[0].ToString("D3") + "_" + elements[1].ToString() + "_" + elements[2].ToString("D2");
    }


    public static ushort StageIDFromBytes(byte[] elements) {
        if (elements[0] > 255 || elements[1] > 7 || elements[2] > 31) {
            return 0;
        }
        // The shifts 5 and 8 have to stay in step with the 255_7_31 layout; ids that are out of
        // range give 0, which collides with a real id of 0.
        return (ushort)(elements[2] + (elements[1] << 5) + (elements[0] << 8));
    }

    public static ushort StageIDFromMultiID(string multiId) {
        uint ret = ToIdFromMultiId(multiId, Type._255_7_31);
        return (ushort)ret;
    }

    public static ushort[] MapElementsFromID(ushort mapID) {
        return ToElements(mapID, Type._255_15_15);
    }

    public static ushort MapIDFromBytes(byte[] elements) {
        if (elements[0] > 255 || elements[1] > 15 || elements[2] > 15) {
            return 0;
        }
        // Shifts 4 and 8 match the 255_15_15 widths 8, 4, 4.
        return (ushort)(elements[2] + (elements[1] << 4) + (elements[0] << 8));
    }

    public static string LevelStringFromMapID(ushort mapID) {
        ushort[] elements = ToElements(mapID, Type._255_15_15);
        return elements[0].ToString("D3");
    }

    public static string MapPathFromID(ushort mapID) {
        ushort[] elements = ToElements(mapID, Type._255_15_15);
        // Map id 291 has fields 1, 2, 3 and gives "Levels/001/ma_001_field02"; the third field is
        // not part of the path.
        return "Levels/" + elements[0].ToString("D3") + "/ma_" + elements[0].ToString("D3") + "_field" + elements[1].ToString("D2");
    }

    public static string SkyPathFromID(ushort mapID) {
        ushort[] elements = ToElements(mapID, Type._255_15_15);
        return "Levels/" + elements[0].ToString("D3") + "/ma_" + elements[0].ToString("D3") + "_sky";
    }

    //**** map parser ***
    //**** pcnpc parser ***
    public static byte[] PcNpcBytesFromID(uint partsID) {
        return ToElementsForUint(partsID, Type._31_127_127_31);
    }

    public static string PcNpcStringFromID(uint partsID) {
        // Fields are 5, 7, 7 and 5 bits at shifts 19, 12, 5, 0, so the id uses its low 24 bits.
        byte[] elements = ToElementsForUint(partsID, Type._31_127_127_31);
        return elements[0].ToString("D2") + "_" + elements[1].ToString("D3") + "_" + elements[2].ToString("D3") + "_" + elements[3].ToString("D2");
    }

    public static string NpcStringFromID(uint npcId) {
        byte[] elements = ToElementsForUint(npcId, Type._31_127_127_31);
        return elements[0].ToString("D2") + "_" + elements[1].ToString("D3") + "_" + elements[2].ToString("D3") + "_" + elements[3].ToString("D2");
    }

    //**** pcnpc parser ***
    //**** StackItem parser ***
    public static uint StackedItemIdFromMultiId(string multiId) {
        return ToIdFromMultiId(multiId, Type._31_127_127_31);
    }

    public static byte[] StackedItemBytesFromId(uint id) {
        return ToElementsForUint(id, Type._31_127_127_31);
    }

    //**** StackItem parser ***

    //**** effect parser **
    public static string EffectPathFromID(ushort effectID, EffectScale scale) {
        var elements = ToElementsForUshort(effectID, Type._15_127_7_3);
        var dir = "Effects/" + elements[0].ToString("D2");
        // Fields 1, 2, 3, 1 (id 4173) give the medium-scale path "Effects/01/ef_01_002_3_1".
        var effectCode = "ef_" + elements[0].ToString("D2") + "_" + elements[1].ToString("D3") + "_" + elements[2].ToString("D1") + "_" + elements[3].ToString("D1");

        // Other scales use a folder nested by the second field and add the scale's short code as a
        // suffix.
        if (scale != EffectScale.SCALE_M) {
            dir = "Effects/scaled/" + elements[0].ToString("D2") + "/" + elements[1].ToString("D3");
            effectCode += "_" + scale.ToShortCode();
        }
        return dir + "/" + effectCode;
    }

    public static byte[] EffectBytesFromID(ushort effectID) {
        return ToElementsForUshort(effectID, Type._15_127_7_3);
    }

    public static ushort EffectIDFromString(string strid) {
        string[] code = strid.Split('_');
        // Fewer than four parts give 0, while a part that is not a number from 0 to 255 makes
        // byte.Parse throw.
        if (code.Length < 4) {
            return 0;
        }
        var ids = new byte[] { byte.Parse(code[0]), byte.Parse(code[1]), byte.Parse(code[2]), byte.Parse(code[3]) };
        return EffectIDFromBytes(ids);
    }

    public static ushort EffectIDFromBytes(byte[] effectIDs) {
        if (effectIDs[0] > 15 || effectIDs[1] > 127 || effectIDs[2] > 7 || effectIDs[3] > 3) {
            return 0;
        }
        // Shifts 2, 5 and 12 match the 15_127_7_3 widths; 1, 2, 3, 1 gives 1+12+64+4096 = 4173.
        return (ushort)(effectIDs[3] + (effectIDs[2] << 2) + (effectIDs[1] << 5) + (effectIDs[0] << 12));
    }

    //**** effect parser **

    //**** skill parser ***
    public static string SkillStringFromID(ushort skillID) {
        ushort[] elements = ToElements(skillID, Type._15_4095);
        return elements[0].ToString("D2") + "_" + elements[1].ToString("D4");
    }

    public static ushort[] SkillBytesFromID(ushort skillID) {
        return ToElements(skillID, Type._15_4095);
    }

    /// <summary>
    /// スキル系idの生成
    /// </summary>
    public static ushort SkillidsFromID(ushort[] strid) {
        if (strid[0] > 15 || strid[1] > 4095) {
            return 0;
        }
        // Field 0 takes the top 4 bits above a 12-bit field 1, e.g. {1, 5} gives 4101.
        return (ushort)(strid[1] + (strid[0] << 12));
    }

    //**** skill parser ***

    //*** gem parser ***
    public static byte[] GemBytesFromID(ushort gemID) {
        return ToElementsForUshort(gemID, Type._15_7_31_15);
    }
    //*** gem parser ***



    //*** camera parser ***
    public static string CameraGroupIdString(ushort cameraGroupId) {
        byte[] elms = ToElementsForUshort(cameraGroupId, Type._31_127_15);
        // Fields of 5, 7 and 4 bits sit at shifts 11, 4 and 0.
        return string.Format("{0:00}_{1:000}_{2:00}", elms[0], elms[1], elms[2]);
    }
    //*** camera parser ***

    //*** scenario parser ***

    //*** scenario background parser ***
    public static string ScenarioBgIdString(ushort backGroundId) {
        // The 4095_15 layout is 12 bits then 4, so 195 gives 12 and 3.
        var ids = ToUshortElementsForUint(backGroundId, Type._4095_15);
        // tb_<bgid1:3桁>_<bgid2:1桁>
        return string.Format("tb_{0:000}_{1:0}", ids[0], ids[1]);
    }
    //*** scenario background parser ***

    //*** scenario character parser ***
    public static string ScenarioCharacterIdStringForFolder(uint characterId) {
        // The 32767_31_15 layout is 15, 5 and 4 bits at shifts 9, 4 and 0; the folder string uses
        // only the first two fields.
        var ids = ToUshortElementsForUint(characterId, Type._32767_31_15);
        // 2 element : <chara:3桁>/<bodyid:2桁>
        return string.Format("{0:000}/{1:00}", ids[0], ids[1]);
    }

    public static string ScenarioCharacterBodyIdString(uint characterId) {
        var ids = ToUshortElementsForUint(characterId, Type._32767_31_15);
        // tc_<chara:3桁>_<bodyid:2桁>
        return string.Format("tc_{0:000}_{1:00}", ids[0], ids[1]);
    }

    public static string ScenarioCharacterFaceIdString(uint characterId) {
        var ids = ToUshortElementsForUint(characterId, Type._32767_31_15);
        // tc_<chara:3桁>_<bodyid:2桁>_<faceid:2桁>
        return string.Format("tc_{0:000}_{1:00}_{2:00}", ids[0], ids[1], ids[2]);
    }
    //*** scenario character parser ***
    //*** scenario voice parser ***
    public static string ScenarioVoiceIdString(uint voiceId) {
        // vo<voice_id:4桁>
        return "vo" + voiceId.ToString("0000");
    }
    //*** scenario voice parser ***
    //*** scenario effect parser ***
    public static string ScenarioEffectPathFromString(string effectName) {
        return "TalkScene/Efx/ef_" + effectName;
    }
    //*** scenario effect parser ***
    public static ushort ToIdForScenarioBg(string backGroundName) {
        // Every "tb_" is removed before splitting, so "tb_012_3" gives (12<<4)|3 = 195, the
        // inverse of ScenarioBgIdString.
        var targetName = backGroundName.Replace("tb_", string.Empty);
        string[] idCode = targetName.Split('_');
        return ToIdForUshort(idCode, Type._4095_15);
    }
    public static uint ToIdForScenarioCharacter(string characterbodyName) {
        // "tc_001_02_03" gives (1<<9)|(2<<4)|3 = 547; the name needs all three parts because ToId
        // reads one code per field.
        var targetName = characterbodyName.Replace("tc_", string.Empty);
        string[] idCode = targetName.Split('_');
        return ToId(idCode, Type._32767_31_15);
    }
    //*** scenario parser ***
}
