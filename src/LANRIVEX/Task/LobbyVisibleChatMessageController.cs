/*
 * Holds at most one pending chat message per friend code and turns it into a balloon when
 * PopBalloon is called for that member. AddMessage stores or overwrites an entry. PopBalloon shows
 * the balloon, plays a motion looked up from the chatmotion table by the message's icon sprite
 * name, and removes the entry. Initialize must run first, because it creates the table, the
 * balloon controller and the list that every other method uses.
 */
namespace LANRIVEX.Task
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LobbyVisibleChatMessageController
    {
        private ChatMotionDataHolder motionDataHolder;
        private LobbyChatBalloonController balloonController;
        private List<LobbyVisibleChatMessageData> messages;

        /// <summary>
        /// A message from a friend code already in the list overwrites that entry and returns.
        /// Otherwise the first empty entry is refilled, and a new entry is appended only when none
        /// is empty. With entries [A, empty, empty], a message from B fills the first empty slot,
        /// and a second message from A replaces A's entry.
        /// </summary>
        public void AddMessage(string friend_code, string name, uint hairCode, uint faceCode, string msg, eCHAT_MESSAGE_TYPE type, uint time)
        {
            LobbyVisibleChatMessageData data = null;
            using (List<LobbyVisibleChatMessageData>.Enumerator enumerator = this.messages.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LobbyVisibleChatMessageData message = enumerator.Current;
                    if (message.FriendCode == friend_code)
                    {
                        message.Set(type, friend_code, name, hairCode, faceCode, msg, time);
                        return;
                    }
                    if ((data == null) && message.IsEmpty())
                    {
                        data = message;
                    }
                }
            }
            if (data != null)
            {
                data.Set(type, friend_code, name, hairCode, faceCode, msg, time);
            }
            else
            {
                this.messages.Add(new LobbyVisibleChatMessageData(type, friend_code, name, hairCode, faceCode, msg, time));
            }
        }

        /// <summary>
        /// Both clear methods drop all pending messages; they differ only in which balloon
        /// controller method they call.
        /// </summary>
        public void CloseAllBalloon()
        {
            this.balloonController.CloseAllBalloon();
            this.messages.Clear();
        }

        public void DeleteAllBalloon()
        {
            this.balloonController.DeleteAllBalloon();
            this.messages.Clear();
        }

        public void Initialize()
        {
            this.motionDataHolder = new ChatMotionDataHolder();
            this.motionDataHolder.Initialize();
            this.balloonController = new LobbyChatBalloonController();
            this.messages = new List<LobbyVisibleChatMessageData>();
        }

        public void OnRelease()
        {
            this.balloonController.OnRelease();
        }

        /// <summary>
        /// The entry is removed even when no balloon is shown, so a message for a member is
        /// discarded while the quest task's profile is open. A motion ID of 0 means the icon has no
        /// motion.
        /// </summary>
        public void PopBalloon(QuestTask.RoomMemberInfo roomModel)
        {
            LobbyVisibleChatMessageData messageData;
            if ((messageData = this.messages.Find(msg => msg.FriendCode == roomModel.FriendCode)) != null)
            {
                QuestTask task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
                if ((task == null) || !task.IsOpenProfile())
                {
                    this.balloonController.PopBalloon(roomModel, messageData);
                    int motionId = this.motionDataHolder.GetMotionId(messageData.IconSpriteName);
                    if (motionId != 0)
                    {
                        roomModel.Component.PlayChatVisibleMotion(motionId);
                    }
                }
                this.messages.Remove(messageData);
            }
        }

        /// <summary>
        /// Stores the player's own message with hair and face codes 0 and the current Unix time,
        /// then pops it at once; with a null member nothing is stored.
        /// </summary>
        public void PopMyBalloon(string msg, eCHAT_MESSAGE_TYPE type, QuestTask.RoomMemberInfo lobbyMemberInfo)
        {
            if (lobbyMemberInfo != null)
            {
                this.AddMessage(G.UserInfo.FriendCode, G.UserInfo.username, 0, 0, msg, type, G.gameDateTime.Now.DateTimeToUnixTime());
                this.PopBalloon(lobbyMemberInfo);
            }
        }

        private class ChatMotionDataHolder
        {
            private Dictionary<string, int> motionlist = new Dictionary<string, int>();

            /// <summary>
            /// A line needs at least three fields and is skipped if its first field starts with //
            /// or is +. Fields one and two, joined by an underscore, form the icon name, and field
            /// three is the motion ID, so 'a,b,7' yields 'a_b' and 7.
            /// </summary>
            private bool AnalysisLine(string line, out string iconName, out int motionid)
            {
                iconName = string.Empty;
                motionid = 0;
                string[] strArray = line.Split(new char[] { ',' });
                if (strArray.Length < 3)
                {
                    return false;
                }
                if (strArray[0].StartsWith("//", StringComparison.Ordinal))
                {
                    return false;
                }
                if (strArray[0] == "+")
                {
                    return false;
                }
                iconName = strArray[0] + "_" + strArray[1];
                motionid = int.Parse(strArray[2]);
                return true;
            }

            public int GetMotionId(string iconName)
            {
                if (this.motionlist.ContainsKey(iconName))
                {
                    return this.motionlist[iconName];
                }
                return 0;
            }

            public void Initialize()
            {
                TextAsset asset = DataloadManager.LoadAsTextAsset("Data/Tables/chatmotion", false);
                if (asset != null)
                {
                    char[] separator = new char[] { '\n' };
                    foreach (string str in asset.text.Split(separator))
                    {
                        // Strips carriage returns, tabs and spaces, so ' a, b ,7\r' parses as
                        // 'a,b,7'.
                        string line = str.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
                        if (!(line == string.Empty))
                        {
                            string iconName;
                            int motionId;
                            if (this.AnalysisLine(line, out iconName, out motionId))
                            {
                                // The prefix makes the keys match sprite names such as
                                // 'ico_chat_a_b'; a repeated name in the table makes Add throw
                                // ArgumentException.
                                this.motionlist.Add("ico_chat_" + iconName, motionId);
                            }
                        }
                    }
                }
            }
        }
    }
}
