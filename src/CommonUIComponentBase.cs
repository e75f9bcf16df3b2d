/*
 * Base UI component that starts hidden and shows or hides its own GameObject through virtual Open
 * and Close.
 */
using UnityEngine;

public class CommonUIComponentBase : MonoBehaviour, ICommonUIComponent
{
    protected void Start()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void Open()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        this.gameObject.SetActive(false);
    }
}
