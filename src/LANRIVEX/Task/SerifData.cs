/*
 * Holds a GameObject together with a PresetChatData entry.
 */
namespace LANRIVEX.Task
{
    using UnityEngine;

    public class SerifData
    {
        public GameObject m_Object;
        public PresetChatData m_Data;

        public SerifData(GameObject obj, PresetChatData data)
        {
            this.m_Object = obj;
            this.m_Data = data;
        }
    }
}
