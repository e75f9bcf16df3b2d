/*
 * Passes LocalNpcID to Delegate when clicked, and does nothing while Delegate is null; Awake
 * resets both fields, so they must be assigned after Awake.
 */
using UnityEngine;

public class PartsButtonComponent : MonoBehaviour
{
    public byte LocalNpcID;
    public OnChangeTarget Delegate;

    private void Awake()
    {
        LocalNpcID = (byte)0;
        Delegate = null;
    }

	public void Update()
	{
	}

    public void onClickEvent()
    {
        if (Delegate == null)
        {
            return;
        }
        Delegate(LocalNpcID);
    }
}
