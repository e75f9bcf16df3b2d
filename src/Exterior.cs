/*
 * Value type holding a character's visible appearance, copied from an Avatar. The class code is
 * derived from the body item id, both at construction and whenever bodyMasterItemId is assigned.
 */
using LANRIVEX.Api;

/// <summary>
/// キャラ外装ステータス
/// </summary>
public struct Exterior
{
    public uint hairCode, faceCode;
    public uint weapon1MasterItemId;
    uint _bodyMasterItemId;
    public uint bodyMasterItemId {
        get { return _bodyMasterItemId;}
        // Assigning a body always recomputes classCode, overwriting any value written to classCode
        // directly.
        set { _bodyMasterItemId = value; classCode = GetClassCodeFromBody(value); }
    }
    public uint headMasterItemId;
    public string userName;
    public LANRIVEX.Tables.eCLASS classCode;

    public Exterior(Avatar avatar) {
        hairCode = (uint)avatar.HairCode;
        faceCode = (uint)avatar.FaceCode;
        weapon1MasterItemId = (uint)avatar.WeaponMasterItemId;
        headMasterItemId = (uint)avatar.HeadMasterItemId;
        // The backing field is written directly, and the class is derived explicitly just below.
        _bodyMasterItemId = (uint)avatar.BodyMasterItemId;
        userName = avatar.Name;
        classCode = GetClassCodeFromBody(_bodyMasterItemId);
    }

    static LANRIVEX.Tables.eCLASS GetClassCodeFromBody(uint id)
    {
        var i = NyIDParser.PcNpcBytesFromID(id);
        // The first byte of the parsed id picks the class: 13 gives KNIGHT, 15 gives HEALER, 17
        // gives HUNTER, and any other value gives NONE.
        if (i[0] == 13) return LANRIVEX.Tables.eCLASS.KNIGHT;
        else if (i[0] == 15) return LANRIVEX.Tables.eCLASS.HEALER;
        else if (i[0] == 17) return LANRIVEX.Tables.eCLASS.HUNTER;
        return LANRIVEX.Tables.eCLASS.NONE;
    }

    public override string ToString()
    {
        // classCode is not included in this output.
        return "exterior:"
            + hairCode + ","
            + faceCode + ","
            + weapon1MasterItemId + ","
            + bodyMasterItemId + ","
            + headMasterItemId + ","
            + userName;
    }
}
