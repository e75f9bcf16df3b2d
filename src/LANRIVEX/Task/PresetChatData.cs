/*
 * Holds one preset chat entry, made of a type, icons and a message, parsed from a CSV row by
 * ConvertCSV.
 */
namespace LANRIVEX.Task
{
    using System;
    using System.Collections.Generic;

    public class PresetChatData
    {
        public ePRESETTYPE m_ChatType { get; private set; }

        public List<SerifIcon> m_Icons { get; private set; }

        public string m_Message { get; private set; }

        public PresetChatData(ePRESETTYPE type, List<SerifIcon> icons, string message)
        {
            this.m_ChatType = type;
            this.m_Icons = icons;
            this.m_Message = message;
        }

        /// <summary>
        /// Needs seven fields and skips rows whose first field is exactly // or +. Fields 0 to 5
        /// hold icon pairs, read as type then id, and field 6 is the message: '1,3,0,0,0,0,hi'
        /// gives one icon of type 1 and id 3, with 'hi'.
        /// </summary>
        public static PresetChatData ConvertCSV(ePRESETTYPE type, string data)
        {
            string[] strArray = data.Split(new char[] { ',' });
            if (strArray.Length < 7)
            {
                return null;
            }
            if (strArray[0] == "//")
            {
                return null;
            }
            if (strArray[0] == "+")
            {
                return null;
            }
            List<SerifIcon> icons = new List<SerifIcon>();
            for (int i = 0; i < 6; i++)
            {
                if (strArray[i] != "0")
                {
                    icons.Add(new SerifIcon(byte.Parse(strArray[i]), byte.Parse(strArray[++i])));
                }
            }
            return new PresetChatData(type, icons, strArray[6]);
        }
    }
}
