/*
 * Shows one equipment-set entry: layout setup picks the set-name label and the data and empty
 * groups, Awake loads the unregistered message from the string table, and SetData shows the data
 * group only when a set is given, keeps the empty group hidden and writes that message as the
 * name.
 */
using LANRIVEX;
using UnityEngine;

/// <summary>
/// 装備セット表示
/// </summary>
public class EquipmentSetComponent : GameObjectListComponentBase
{
    private UILabel setNameLabel;
    private UIWidget grpEquipmentData;
    private UIWidget grpEmptyData;

    private string UnregisteredMessage = string.Empty;
 
	/// <summary>
	/// Loads from Resources on each access; null if the asset is missing or is not a GameObject.
	/// </summary>
	public static GameObject Prefab
	{
		get { return Resources.Load("UI/Common/Component/pre_Btn_equipSet_bg") as GameObject; }
	}

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "set_name":// セット名ラベル
                setNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "offense_current": // 攻撃力ラベル
                break;
            case "defense_current": // 防御力ラベル
                break;
            case "node1": // 装備データ用グループ
                grpEquipmentData = obj.obj.GetComponent<UIWidget>();
                break;
            case "node2": // 空データ用グループ
                grpEmptyData = obj.obj.GetComponent<UIWidget>();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        UnregisteredMessage = G.stringsParamHolder.Param<string>(105537, 1);
    }

    public void SetData(EquipmentSetData setdata)
    {
        // The set's contents are not read; only whether one is given decides the data group, and
        // the name always shows the unregistered message.
        var active = (setdata != null);
        grpEquipmentData.gameObject.SetActive(active);
        grpEmptyData.gameObject.SetActive(false);
        setNameLabel.text = UnregisteredMessage;
    }
}
