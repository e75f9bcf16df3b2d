/*
 * Shows a number on a check-mark icon and can move the icon under another object. The prefab
 * property calls Resources.Load on every access, so callers instantiate the returned prefab and
 * then call SetData on the copy.
 */
using UnityEngine;

public class CheckMarkIconComponent : MonoBehaviour
{
    public static GameObject CheckMarkPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Spr_CheckMark_Red") as GameObject;
        }
    }

    [SerializeField]
    public UISprite markSprite;
    [SerializeField]
    public UILabel markNumberLabel;

    public void SetData(int number)
    {
        this.SetData(number, null);
    }

    public void SetData(int number, GameObject parent)
    {
        this.markNumberLabel.text = number.ToString();
        if (parent != null)
        {
            this.AddParent(parent);
        }
    }

    public void AddParent(GameObject parent)
    {
        // Setting transform.parent keeps the world position, so local position and scale are reset
        // afterwards to put the mark at the parent's origin at unit scale.
        this.transform.parent = parent.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;
    }
}
