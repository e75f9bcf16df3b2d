/*
 * Keeps the weapon model objects created for one unit, grouped by model id, so weapons can be
 * shown, hidden or discarded without rebuilding the unit. Weapon ids are compared through the
 * model ids returned by ViewLoadUtils.WeaponIdToModelId. GetNonPossessionWeaponList tells which
 * weapon ids still need models, and Add registers loaded ones. Equip shows only the matching
 * entry, and RemoveReleaseWeaponModel destroys entries that a new weapon list no longer needs.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Units;

// 武器のみ着脱のため武器モデルオブジェクトを個別に保持
public class UnitModelComponent : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Holds at most two objects, left then right, with null arguments skipped. Show and
    /// DestroyModels skip objects that are already destroyed, which compare equal to null in Unity.
    /// </summary>
    [Serializable]
    public class WeaponModel
    {
        public UInt32 ModelId;

        public List<UnityEngine.GameObject> Weapons = new List<UnityEngine.GameObject>();

        public WeaponModel(UInt32 modelId, UnityEngine.GameObject lweapon, UnityEngine.GameObject rweapon)
        {
            ModelId = modelId;
            if (lweapon != null)
            {
                Weapons.Add(lweapon);
            }
            if (rweapon != null)
            {
                Weapons.Add(rweapon);
            }
        }

        public void Show(bool isShow)
        {
            foreach (var weapon in Weapons)
            {
                if (weapon != null) { weapon.SetActive(isShow); }
            }
        }

        public void DestroyModels()
        {
            foreach (var weapon in Weapons)
            {
                if (weapon != null)
                {
                    UnityEngine.Object.Destroy(weapon);
                }
            }
            Weapons.Clear();
        }
    }

    /// <summary>
    /// Serialized so the entries appear in the Unity inspector.
    /// </summary>
    [UnityEngine.SerializeField]
    public List<WeaponModel> weaponModels = new List<WeaponModel>();

    // 武器 ID から武器モデルのマスターデータの ID へ変換
    private static UInt32 ToModelID(UInt32 weaponId)
    {
        return ViewLoadUtils.WeaponIdToModelId(weaponId);
    }

    public void Add(UInt32 modelId, UnityEngine.GameObject lweapon, UnityEngine.GameObject rweapon)
    {
        weaponModels.Add(new WeaponModel(modelId, lweapon, rweapon));
    }

    private bool Exist(UInt32 modelId)
    {
        return weaponModels.Exists(item => item.ModelId == modelId);
    }

    public bool HasWeaponModel(UInt32 weaponId)
    {
        UInt32 modelId = ToModelID(weaponId);
        return this.Exist(modelId);
    }

    // すべて装着中の武器を外す
    public void HideWeapon()
    {
        weaponModels.ForEach(item => item.Show(false));
    }

    /// <summary>
    /// 武器装着
    /// </summary>
    /// <param name="weaponId">装着したい武器の ID</param>
    public void Equip(UInt32 weaponId)
    {
        // Every entry is shown or hidden here, so equipping a weapon whose model is absent hides
        // all weapons.
        var modelId = ToModelID(weaponId);
        foreach (var item in weaponModels)
        {
            item.Show(item.ModelId == modelId);
        }
    }

    /// <summary>
    /// 装着していない武器モデルを破棄
    /// </summary>
    public void RemoveReleaseWeaponModel(UInt32[] newWeaponMasterIds)
    {
        List<UInt32> removeModelIds = this.GetRemoveModelList(newWeaponMasterIds);
        foreach (var removeModelId in removeModelIds)
        {
            var weaponModel = this.weaponModels.Find(item => item.ModelId == removeModelId);
            weaponModel.DestroyModels();
            this.weaponModels.Remove(weaponModel);
        }
    }

    /// <summary>
    /// 新しい武器リストで不要になる武器モデルの ID リストを作る
    /// </summary>
    /// <param name="newWeaponMasterIds"></param>
    /// <returns></returns>
    private List<UInt32> GetRemoveModelList(UInt32[] newWeaponMasterIds)
    {
        List<UInt32> currentModelIds = new List<uint>();

        this.weaponModels.ForEach(item => currentModelIds.Add(item.ModelId));

        List<UInt32> needModelIds = new List<uint>(newWeaponMasterIds.Length);
        foreach (var newWeaponMasterId in newWeaponMasterIds)
        {
            UInt32 modelId = ViewLoadUtils.WeaponIdToModelId(newWeaponMasterId);

            if (!needModelIds.Exists(id => id == modelId))
            {
                needModelIds.Add(modelId);
            }
        }

        foreach (var needModelId in needModelIds)
        {
            currentModelIds.Remove(needModelId);
        }

        return currentModelIds;
    }

    /// <summary>
    /// 指定した武器リストのうち、まだ生成してないものについて、生成したリストを返す
    /// </summary>
    /// <param name="newWeaponMasterIds"></param>
    /// <returns></returns>
    public UInt32[] GetNonPossessionWeaponList(UInt32[] newWeaponMasterIds)
    {
        UInt32[] loadWeaponIdList = new UInt32[newWeaponMasterIds.Length];
        int nextIndex = 0;
        foreach (var weaponId in newWeaponMasterIds)
        {
            // 0は所持していないとみなし無視
            if (weaponId == 0)
            {
                continue;
            }
            // 生成していない武器であれば、追加
            if (!this.HasWeaponModel(weaponId))
            {
                // 重複の武器は除外
                bool isLoadList = false;
                // Scanning the whole array is sufficient because zero ids are skipped above, so
                // the zero tail never matches a weapon id.
                for (int j = 0; j < loadWeaponIdList.Length; j++)
                {
                    if (loadWeaponIdList[j] == weaponId)
                    {
                        isLoadList = true;
                        break;
                    }
                }
                if (!isLoadList)
                {
                    loadWeaponIdList[nextIndex] = weaponId;
                    nextIndex++;
                }
            }
        }
        return loadWeaponIdList;
    }
}
