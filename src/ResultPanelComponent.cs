/*
 * Relays four result-screen button events to delegates set by the owner. Each handler does nothing
 * when its delegate is unassigned; otherwise it plays sound effect 1000 and then calls the
 * delegate. Awake clears only ResultEndDelegate, so that delegate must be assigned after Awake.
 */
using UnityEngine;

[RequireComponent(typeof(ResultPanelComponent))]
public class ResultPanelComponent : MonoBehaviour
{
    public OnPushDelegate ResultEndDelegate;
    public OnPushDelegate LevelUpEndDelegate;
    public OnPushDelegate GemGetEndDelegate;
    public OnPushDelegate StageOpenEndDelegate;
	
	void Awake()
	{
        ResultEndDelegate   = null;	
	}

	// Update is called once per frame
	public void Update ()
	{
	
	}

    /// <summary>
    /// 全てのエフェクトが完了して、ターンエンドを押下したイベント
    /// </summary>    
    public void onResultEndClickEvent()
    {
        // The sound plays only when a delegate is present, so an unwired button stays silent.
        if (ResultEndDelegate  == null)
            { return;}

        G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );

        this.ResultEndDelegate();
    }

    // レベルの動画が再生完了
    public void onLevelupEndClickEvent()
    {
        if (LevelUpEndDelegate  == null)
            { return;}

        G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );

        this.LevelUpEndDelegate();
    }

    public void onGemGetEndClickEvent()
    {
        if (GemGetEndDelegate == null)
            { return; }

        G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );

        this.GemGetEndDelegate();
    }

    public void onStageOpenEndClickEvent()
    {
        if (StageOpenEndDelegate == null)
            { return; }

        G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );

        this.StageOpenEndDelegate();
    }

}
