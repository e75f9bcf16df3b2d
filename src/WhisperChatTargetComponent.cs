/*
 * Drives one row of the whisper target list. Setup fills the name, face icon and friend and guild
 * markers from a WhisperPlayerData, and a click reports the stored friend code and name through
 * OnPushSelect. Passing null hides the row and clears the stored values. The nested UIFaceIcon
 * turns hair and face codes into sprite names.
 */
using UnityEngine;
using LANRIVEX.Task;

public class WhisperChatTargetComponent : GameObjectListComponentBase
{
    private UILabel nameLabel;
    private UIFaceIcon faceIcon;
    private GameObject friendIcon;
    private GameObject guildIcon;

    public System.Action<string, string> OnPushSelect;

    private void PushSelect()
    {
        if( OnPushSelect != null )
        {
            // Reports the values saved by the last Setup, which are empty after a null Setup.
            OnPushSelect(FriendCode, PlayerName);
        }

    }

    private string FriendCode { get; set; }
    private string PlayerName { get; set; }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "text0":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "button0":
                var button = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, PushSelect);
                // Lets a drag that starts on the button scroll the list.
                obj.obj.AddComponent<UIDragScrollView>();
                break;

            case "pos0":
                AttachFaceIcon(obj.obj);
                break;

            case "icon0":
                friendIcon = obj.obj;
                break;
            case "icon1":
                guildIcon = obj.obj;
                break;
        }
    }

    private void AttachFaceIcon(GameObject faceIconRoot)
    {
        // Old children are removed first, so repeated setup leaves a single face icon.
        faceIconRoot.DestroyAllChildren();

        var prefab = (GameObject)Resources.Load("UI/Chat/Component/pre_Grp_FaceIcon");
        var instance = GameObject.Instantiate(prefab) as GameObject;
        instance.transform.SetParentAndReset(faceIconRoot.transform);

        faceIcon = new UIFaceIcon(instance.GetComponent<Art_GameObjectList>());
    }

    public void Setup(WhisperPlayerData data)
    {
        // Setup(null) hides the row; its label and icons keep their last content.
        gameObject.SetActive(data != null);

        if (data != null)
        {
            FriendCode = data.FriendCode;
            PlayerName = data.Name;

            nameLabel.text = data.Name;
            faceIcon.UpdateIcon(data.HairCode, data.FaceCode);
            friendIcon.SetActive(data.IsFirend);
            guildIcon.SetActive(data.IsSameGuild);
        }
        else
        {
            FriendCode = string.Empty;
            PlayerName = string.Empty;
        }
    }

    private class UIFaceIcon
    {
        private UISprite hairSprite;
        private UISprite faceSprite;

        public UIFaceIcon(Art_GameObjectList objList)
        {
            hairSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            faceSprite = objList.FindByName("icon1").GetComponent<UISprite>();
        }

        public void UpdateIcon(uint hairCode, uint faceCode)
        {
            var hairBytes = NyIDParser.PcNpcBytesFromID(hairCode);
            var faceBytes = NyIDParser.PcNpcBytesFromID(faceCode);

            // NyIDParser splits each code into three bytes, written with two, three and three
            // digits, so bytes 1, 2 and 3 give "pc_01_002_003".
            hairSprite.spriteName = "pc_" + hairBytes[0].ToString("D2") + "_" + hairBytes[1].ToString("D3") + "_" + hairBytes[2].ToString("D3");
            faceSprite.spriteName = "pc_" + faceBytes[0].ToString("D2") + "_" + faceBytes[1].ToString("D3") + "_" + faceBytes[2].ToString("D3");
        }
    }
}
