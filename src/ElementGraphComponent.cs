/*
 * Draws a five-element graph. Each element's marker moves along local z in proportion to its share
 * of the largest element value in the combined base and jewel stats.
 */
using UnityEngine;
using LANRIVEX.Tables;

public class ElementGraphComponent : MonoBehaviour {

    public Transform Fire;

    public Transform Water;

    public Transform Tree;

    public Transform Light;

    public Transform Dark;

    /// <summary>
    /// The parameter order is fire, tree, dark, light, water, which differs from the field order,
    /// and callers must match it.
    /// </summary>
    public void Initialize(Transform fire, Transform tree, Transform dark, Transform light, Transform water)
    {
        this.Fire = fire;
        this.Tree = tree;
        this.Dark = dark;
        this.Light = light;
        this.Water = water;
    }

    public void UpdateView(ItemBattleStatus basicStatus, ItemBattleStatus jewelStatus)
    {
        ItemBattleStatus totalStatus = basicStatus + jewelStatus;
        ushort max = 0;
        if (max < totalStatus.element_fire)
        {
            max = totalStatus.element_fire;
        }
        if (max < totalStatus.element_water)
        {
            max = totalStatus.element_water;
        }
        if (max < totalStatus.element_tree)
        {
            max = totalStatus.element_tree;
        }
        if (max < totalStatus.element_light)
        {
            max = totalStatus.element_light;
        }
        if (max < totalStatus.element_dark)
        {
            max = totalStatus.element_dark;
        }
        // Max stays 0 only when every element is 0. Raising it to 1 keeps the division defined and
        // puts every marker at z 0.
        if (max == 0)
        {
            max = 1;
        }

        UpdateTransformZ(Fire.transform, (float)totalStatus.element_fire / (float)max);
        UpdateTransformZ(Water.transform, (float)totalStatus.element_water / (float)max);
        UpdateTransformZ(Light.transform, (float)totalStatus.element_light / (float)max);
        UpdateTransformZ(Dark.transform, (float)totalStatus.element_dark / (float)max);
        UpdateTransformZ(Tree.transform, (float)totalStatus.element_tree / (float)max);
    }
    void UpdateTransformZ(Transform t, float rate)
    {
        var localPosition = t.localPosition;
        // Z runs from 0 to -0.09. For example, fire 50 and water 100 give a max of 100, so fire
        // sits at -0.045 and water at -0.09.
        localPosition.z = -0.09f * rate;
        t.localPosition = localPosition;
    }
}
