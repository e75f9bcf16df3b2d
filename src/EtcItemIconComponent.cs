/*
 * Shows a non-equipment item icon with its texture, a rarity background sprite and an optional
 * count. SetupByGameObjectData binds the four child widgets by their list names, and every Setup
 * variant dereferences them, so that binding must come first. Setup without a count hides the
 * count label and batuObject. Setup with a count shows both. SetupPackage shows the count label
 * with empty text and loads the icon by name instead of Id. MakeIcon instantiates the prefab and
 * attaches this component to it.
 */
using UnityEngine;

public class EtcItemIconComponent : GameObjectListComponentBase
{

    UILabel countLabel;
    GameObject batuObject;
    UITexture iconTexture;
    UISprite bgSprite;    

    public static GameObject ItemIconPrefab
    {
        // Loads the prefab through Resources on every access rather than caching it.
        get { return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Other") as GameObject; }
    }


    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "label0":
                countLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "label1":
                batuObject = obj.obj;
                break;
            case "icon0":
                iconTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "icon1":
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    public void Setup(EtcItemData item)
    {
        batuObject.SetActive(false);
        countLabel.gameObject.SetActive(false);
        countLabel.text = string.Empty;        
        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(item.Id);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(item.rarity);
    }

    public void Setup(EtcItemData item,int itemCount)
    {
        batuObject.SetActive(true);
        countLabel.gameObject.SetActive(true);
        countLabel.text = itemCount.ToString();      
        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(item.Id);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(item.rarity);
    }

    /// <summary>
    /// 子供パッケージ用
    /// </summary>
    /// <param name="iconName"></param>
    /// <param name="rarity"></param>
    public void SetupPackage(string iconName,byte rarity)
    {
        batuObject.SetActive(false);
        countLabel.gameObject.SetActive(true);
        countLabel.text = string.Empty;
        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(iconName);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(rarity);
    }

    public static EtcItemIconComponent MakeIcon(Transform parent)
    {
        GameObject obj = GameObject.Instantiate(ItemIconPrefab);
        // When parent is null the instance stays where Instantiate placed it.
        if (parent != null)
        {
            obj.transform.SetParentAndReset(parent);
        }
        return obj.AddComponent<EtcItemIconComponent>();
    }
}
