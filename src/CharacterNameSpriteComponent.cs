using UnityEngine;
using LANRIVEX.Tables;
using UniLinq;

[RequireComponent(typeof(UISprite))]
public class CharacterNameSpriteComponent : MonoBehaviour
{
	private const string nameSpriteNameFormat = "txt_job_{0}";

	private const string leaderNameSpriteNameFormat = "txt_job_L{0}";

    private UISprite sprite;


    private void Start()
    {
		sprite = GetComponent<UISprite> ();
    }
	public void SetData(eCLASS classCode, bool isLeader)
	{
		// A leader uses the "L" prefix, so class code 3 gives "txt_job_L3" and a non-leader gets
		// "txt_job_3".
		string spriteNameFormat = isLeader ? leaderNameSpriteNameFormat : nameSpriteNameFormat;
		// The sprite is fetched here as well when this is called before Start runs.
		if (sprite == null)
			sprite = GetComponent<UISprite> ();
		sprite.spriteName = string.Format(spriteNameFormat, (byte)classCode );
	}
}
