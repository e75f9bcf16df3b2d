/*
 * Keeps character models for the entries in G.charactersEquipmentInfo under one root object placed
 * far below the origin, so they can be reused across refreshes. Start creates the model list and
 * that root, so it must run before any other call here. RefreshMyCharacterModels creates or
 * updates one model per equipment entry, and the creation callback parents each new base object
 * under the root. MyCharacters activates the created objects before handing out the list, and
 * RecoveryMyCharacterModel moves them back under the root and hides them.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;

public class CachedObjectManager : MonoBehaviour
{
    /// <summary>
    /// Parent for every cached model object; it exists only after Start has run.
    /// </summary>
    GameObject cachedObjectRoot;

    // Use this for initialization
    void Start ()
    {
        myCharacters = new List<LANRIVEX.Units.PlayerModel>();

        // キャラクター格納用ルートオブジェクトを生成
        cachedObjectRoot = new GameObject("CachedObjectRoot");
        cachedObjectRoot.transform.SetParentAndReset(this.transform);
        // Set after parenting, so the model root sits 1000 units below its new parent's origin.
        cachedObjectRoot.transform.position = new Vector3(0f, -1000f, 0f);
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    public void DestroyAllObject()
    {
        // Only objects still under the root are destroyed; the list is emptied either way, so the
        // next refresh rebuilds every model.
        myCharacters.Clear();
        cachedObjectRoot.gameObject.DestroyAllChildren();
    }

    List<LANRIVEX.Units.PlayerModel> myCharacters { get; set; }
    public List<LANRIVEX.Units.PlayerModel> MyCharacters
    {
        get
        {
            // Each read of this property re-activates every created object, while models whose
            // object is still null stay in the list untouched.
            myCharacters.ForEach(item =>
            {
                if (item.UnitObject != null)
                {
                    item.UnitObject.SetActive(true);
                }
            });

            return myCharacters;
        }
    }

    public void RefreshMyCharacterModels()
    {
        foreach (var charEquipInfo in G.charactersEquipmentInfo)
        {
            // 既存チェック
            var model = myCharacters.Find(item => (byte)item.Param.ClassCode == charEquipInfo.ClassCode);
            if (model == null)
            {
                // 新規作成
                var playerModel = new LANRIVEX.Units.PlayerModel(OnMyChararcteBaseModelCreated, charEquipInfo, G.ItemInventory.Inventory);
                myCharacters.Add(playerModel);
            }
            else
            {
                // 存在する場合は装備情報のみを更新
                if (model.IsPartsChanged(charEquipInfo, G.ItemInventory.Inventory))
                {
                    model.RequestReplaceParts(charEquipInfo, G.ItemInventory.Inventory);
                }
            }
        }
    }

    void OnMyChararcteBaseModelCreated(GameObject modelBaseObject)
    {
        modelBaseObject.transform.SetParentAndReset(cachedObjectRoot.transform);
    }

    public void RecoveryMyCharacterModel()
    {
        foreach (var model in myCharacters)
        {
            // Reparents before hiding so models taken elsewhere return under the hidden root;
            // models whose object is not yet created are skipped.
            if (model.UnitObject == null)
            {
                continue;
            }
            model.UnitObject.transform.SetParentAndReset(cachedObjectRoot.transform);
            model.UnitObject.SetActive(false);
        }
    }
}
