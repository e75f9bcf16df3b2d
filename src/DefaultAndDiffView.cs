/*
 * Wraps two NGUI labels and sets the current text and the difference text together in UpdateUI.
 */
using UnityEngine;


public class DefaultAndDiffView
{

    public UILabel Current;
    public UILabel Diff;

    public DefaultAndDiffView(UILabel current, UILabel diff)
    {
        Current = current;
        Diff = diff;
    }

    public void UpdateUI(string current, string diff)
    {
        Current.text = current;
        Diff.text = diff;
    }

}
