/*
 * Sets the text of up to four campaign balloons. Any balloon not assigned in the inspector is
 * skipped, so callers may pass messages for balloons that are absent.
 */
using UnityEngine;

public class CharacterMenuCampaignComponent : MonoBehaviour
{
    [SerializeField] SpriteAndLabelComponent campaignBaloonGem;
    [SerializeField] SpriteAndLabelComponent campaignBaloonPowerUp;
    [SerializeField] SpriteAndLabelComponent campaignBaloonEvolve;
    [SerializeField] SpriteAndLabelComponent campaignBaloonItemInventory;

    public void SetAppealMessage( string gemAppealMessage, string powerupAppealMessage, string evolveAppealMessage, string inventoryAppealMessage )
    {
		if ( campaignBaloonGem != null ) campaignBaloonGem.SetText(gemAppealMessage);
		if ( campaignBaloonPowerUp != null ) campaignBaloonPowerUp.SetText(powerupAppealMessage);
		if ( campaignBaloonEvolve != null ) campaignBaloonEvolve.SetText(evolveAppealMessage);
		if ( campaignBaloonItemInventory != null ) campaignBaloonItemInventory.SetText(inventoryAppealMessage);
    }
}
