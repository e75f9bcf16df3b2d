/*
 * Shows or hides a sprite and a label together. SetText hides both for null or empty text but
 * still assigns the text.
 */
using UnityEngine;

public class SpriteAndLabelComponent : MonoBehaviour
{
    public UISprite sprite;

    public UILabel label;

    public void SetActiveAll(bool isActive)
    {
        sprite.gameObject.SetActive(isActive);
        label.gameObject.SetActive(isActive);
    }
    public void SetText(string text)
    {
        SetActiveAll(!string.IsNullOrEmpty(text));
        label.text = text;
    }
}
