/*
 * Holds the phrase buttons of one scroll page: Initialize attaches a PresetChatMessageComponent to
 * each given object and fills it, and SetMessages later rewrites those components in order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PresetChatPageComponent : MonoBehaviour
{
    public int PageIndex { get; set; }

    private List<PresetChatMessageComponent> serifComponents = new List<PresetChatMessageComponent>();

    public void Initialize(List<LANRIVEX.Task.SerifData> serifs)
    {
        serifComponents.Clear();
        foreach (var obj in serifs)
        {
            var sc = obj.m_Object.AddComponent<PresetChatMessageComponent>();
            sc.SetMessageData(obj.m_Data);
            serifComponents.Add(sc);
        }
    }

    public void SetMessages(List<LANRIVEX.Task.PresetChatData> messages)
    {
        var comps = serifComponents.ToArray();
        var datas = messages.ToArray();
        // Stops at the shorter of the two lists; any extra messages or components are left
        // unchanged.
        for (int n = 0; n < datas.Length; ++n)
        {
            if (comps.Length <= n || datas.Length <= n)
            {
                break;
            }
            comps[n].SetMessageData(datas[n]);
        }
    }
}
