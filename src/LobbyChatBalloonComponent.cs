/*
 * Fills a chat balloon's message text and optional icon, then hands off to the base balloon for
 * timing, position and animation; a null or empty icon sprite name hides the icon object.
 */
using UnityEngine;

using LANRIVEX.Task;

public class LobbyChatBalloonComponent : LobbyChatSmallBalloonComponent {
    UISprite iconSprite;
    UILabel messageLabel;

    protected override void SetupByGameObjectData(GameObjectData obj) {
        base.SetupByGameObjectData(obj);
        switch(obj.name) {
            case "icon1" :
                iconSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text0" :
                messageLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    /// <summary>
    /// Text and icon are set before base.Open, so the content is in place when the open tween
    /// starts.
    /// </summary>
    public override void Open(LobbyChatBalloonController.BalloonMessage data, Transform modelTransform) {
        messageLabel.text = data.Message;
        iconSprite.gameObject.SetActive(!string.IsNullOrEmpty(data.IconSpriteName));
        if(! string.IsNullOrEmpty(data.IconSpriteName)) {
            iconSprite.spriteName = data.IconSpriteName;
        }
        base.Open(data, modelTransform);
    }
}
