/*
 * Fills one row of the message list with a title, quantity, expiry date, message text and an icon
 * for the item the message carries. SetupByGameObjectData caches the labels and the icon anchor,
 * and InitializeAfterSetupGameObjectList binds the accept button. SetMessageInfo, which the list
 * calls for each row, stores the MessageItem and builds the icon kind that matches its ItemType.
 * Pressing accept hands that stored MessageItem to OnAcceptMessageItem when a callback is set.
 */
using System;
using UnityEngine;
using LANRIVEX;

public class ServiceMessageListItemComponent : GameObjectListComponentBase
{
    /* 一覧表示項目名ラベル */
    private UILabel titleLabel;
    /* 受取り個数ラベル */
    private UILabel quantityLabel;
    /* 受取り期限ラベル */
    private UILabel receivableLimitLabel;
    /* メッセージ内容ラベル */
    private UILabel infoLabel;

    /* アイテムアイコンの位置を特定する為のTransform */
    private Transform itemIconPosition;

    /* アイテムアイコンのPrefab */
    private GameObject _itemIconPrefab;
    /// <summary>
    /// The equipment icon prefab is loaded on first use and cached.
    /// </summary>
    private GameObject ItemIconPrefab
    {
        get
        {
            if (_itemIconPrefab == null)
            {
				_itemIconPrefab = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
			}
            return _itemIconPrefab;
        }
    }

    /* アイテムアイコン */
    private ItemIconComponent itemIcon;

    /* ジェムアイコンのPrefab */
    private GameObject _itemIconPrefabForGem;
    private GameObject ItemIconPrefabForGem
    {
        get
        {
            if (_itemIconPrefabForGem == null)
            {
				_itemIconPrefabForGem = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Gem") as GameObject;
			}
            return _itemIconPrefabForGem;
        }
    }
    /* ジェムアイコン */
    private JewelIconComponent itemIconJewel;

    /* 消耗品(精霊のかけら)アイコン */
    private EtcItemIconComponent itemIconOthers;

    public MessageItem messageItem { get; private set; }

    /// <summary>
    /// Unix epoch fixed at midnight UTC, used by FromUnixTime.
    /// </summary>
    private readonly static DateTime UnixEpoch =
        new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /* 「受け取る」ボタンを押した時のイベント */
    public Action<MessageItem> OnAcceptMessageItem { private get; set; }
    private void onAcceptMessageItem()
    {
        // With no callback set, pressing accept does nothing.
        if (OnAcceptMessageItem != null)
            OnAcceptMessageItem(messageItem);
    }
    /*表示するメッセージ情報を登録*/
    public void SetMessageInfo(MessageItem messageitem)
    {
        messageItem = messageitem;

        titleLabel.text = messageItem.ItemName;
        // The quantity is placed between two strings taken from the string parameter table.
        quantityLabel.text = G.stringsParamHolder.Param<string>(393220u, 1) + messageItem.Quantity.ToString() + G.stringsParamHolder.Param<string>(393221u, 1);

		switch (messageItem.ItemType)
		{
		/* アイテム */
		case LANRIVEX.Api.Message.MessageItemType.Item:
			// Each icon kind is built only while its field is null, so a second SetMessageInfo
			// call on the same row keeps the icon from the first call.
			if (itemIcon == null)
			{
				GameObject icon = NGUITools.AddChild(itemIconPosition.gameObject, ItemIconPrefab);
				itemIcon = icon.AddComponent<ItemIconComponent>();
				ItemInfo info = new ItemInfo();
				info.MasterItemId = messageItem.MasterId;
				// The icon's item info carries the message's master id and an Id of 1.
				info.Id = 1;
				itemIcon.Initialize(info);
			}
			break;
		/* ジェム */
		case LANRIVEX.Api.Message.MessageItemType.Jewel:
			if (itemIconJewel == null)
			{
				itemIconJewel = JewelIconComponent.InstantiateComponent(itemIconPosition.gameObject, true);
				LANRIVEX.Api.Jewel api_jewel = new LANRIVEX.Api.Jewel();
				// The master id is cast to ushort, so only its low 16 bits are kept if it is
				// larger.
				api_jewel.MasterJewelId = (ushort)messageItem.MasterId;
				JewelInfo info = new JewelInfo(api_jewel.Id, (ushort)api_jewel.MasterJewelId, 1, (byte)api_jewel.Sub);
				itemIconJewel.Initialize(info);
			}
			break;
		/* その他の消耗品 */
		default:
			if (itemIconOthers == null)
			{
				itemIconOthers = EtcItemIconComponent.MakeIcon(itemIconPosition.gameObject.transform);
				var tempdata = EtcItemData.Get(messageItem.MasterId);
				itemIconOthers.Setup(tempdata);
			}
			break;
		}

        //メッセージ受取期限
        receivableLimitLabel.text = FromUnixTime(messageItem.ExpiredAt).ToString("yyyy/MM/dd");
        infoLabel.text = messageItem.Title;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            #region スイッチケース文
            case "node0":
                {
                    itemIconPosition = obj.obj.GetComponent<Transform>();
                    break;
                }
            case "Lbl_name":
                {
                    titleLabel = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "Lbl_count":
                {
                    quantityLabel = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "Lbl_date":
                {
                    receivableLimitLabel = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "Lbl_info":
                {
                    infoLabel = obj.obj.GetComponent<UILabel>();
                    break;
                }
            #endregion
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();

        var _thisGameObjectList = CurrentGameObjectList;
        GameObject _button = _thisGameObjectList.FindByName("Btn_accept");
        UIButton _accept = _button.GetComponent<UIButton>();
        EventDelegate.Add(_accept.onClick, onAcceptMessageItem);
    }

    /* unixtimetoDateTime */
    private static DateTime FromUnixTime(long unixTime)
    {
        // The long is converted to double for AddSeconds, and the UTC result is shifted to local
        // time, so 86400 lands one day after the epoch in the local zone.
        return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
    }
}
