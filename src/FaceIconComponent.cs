/*
 * Shows a character face icon built from two NGUI sprites, one for hair and one for face, found by
 * name in the object list during Awake setup. UpdateIcon turns each numeric code into a sprite
 * name through NyIDParser and assigns it, so it needs both "icon0" and "icon1" entries to have
 * been set up first.
 */
using UnityEngine;

/// <summary>
/// 顔アイコン.
/// </summary>
public class FaceIconComponent : GameObjectListComponentBase
{
    /// <summary>髪スプライト</summary>
    private UISprite hairSprite;
    /// <summary>顔スプライト</summary>
    private UISprite faceSprite;

    /// <summary>プレハブ取得</summary>
    public static GameObject GetPrefab()
    {
        // 顔アイコンプレハブ
        GameObject FACE_ICON_PREFAB = (GameObject)Resources.Load("UI/Chat/Component/pre_Grp_FaceIcon");
        return FACE_ICON_PREFAB;
    }

    protected override void Awake()
    {
        base.Awake();
    }

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		// Entries are told apart only by their list name: "icon0" supplies the hair sprite and
		// "icon1" the face sprite; other names are ignored.
		switch (obj.name)
		{
		case "icon0":
			hairSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			faceSprite = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

	/// <summary>髪のスプライト名の取得</summary>
	public static string GetHairSpriteName(uint hairCode)
	{
        byte[] faceCode = NyIDParser.PcNpcBytesFromID(hairCode);
        // The first three parsed bytes are zero-padded to 2, 3 and 3 digits, so bytes {1, 2, 3}
        // give "pc_01_002_003".
        return "pc_" + faceCode[0].ToString("D2") + "_" + faceCode[1].ToString("D3") + "_" + faceCode[2].ToString("D3");
    }

    /// <summary>顔のスプライト名の取得</summary>
    public static string GetFaceSpriteName(uint faceCode)
    {
        byte[] hairCode = NyIDParser.PcNpcBytesFromID(faceCode);
        return "pc_" + hairCode[0].ToString("D2") + "_" + hairCode[1].ToString("D3") + "_" + hairCode[2].ToString("D3");
    }

    /// <summary>アイコン更新</summary>
    public void UpdateIcon(uint hairCode, uint faceCode)
    {
        // Both sprites must already be set by SetupByGameObjectData; hair and face codes are
        // converted independently with the same naming rule.
        hairSprite.spriteName = GetHairSpriteName(hairCode);
        faceSprite.spriteName = GetFaceSpriteName(faceCode);
    }
}
