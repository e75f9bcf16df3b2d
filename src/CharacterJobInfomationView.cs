/*
 * Shows a class's job icon together with either a leader mark or a set-leader button. Inspector
 * references take priority, and setup only fills the fields left empty. Awake subscribes to the
 * user's leader job code, so every change runs SetData again with the current class; AddTo ends
 * the subscription with this object. Pressing the button posts message 10010 with the current
 * class to the character menu task.
 */
using System;
using UnityEngine;
using UniRx;
using LANRIVEX.Tables;

public class CharacterJobInfomationView : GameObjectListComponentBase
{
    public eCLASS CurrentClassCode { get; private set; }

    [SerializeField] private UISprite jobIcon;
    [SerializeField] private UISprite leaderIcon;
    [SerializeField] private UIButton leaderButton;

    private string jobIconFormat = "txt_job_{0}";

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );
        switch ( obj.name ) {
            case "icon0": if( jobIcon == null ) jobIcon = obj.obj.GetComponent<UISprite>(); break;
            case "icon1": if( leaderIcon == null ) leaderIcon = obj.obj.GetComponent<UISprite>(); break;
            // The click handler is added whenever button0 is seen, even when the inspector button
            // was kept.
            case "button0": if ( leaderButton == null ) leaderButton = obj.obj.GetComponent<UIButton>(); EventDelegate.Add( leaderButton.onClick, OnChangeLeader ); break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        G.UserInfo.rpLeaderJobCode
            .Subscribe( ( leaderCode ) =>
        {
            // The shown class is compared with the emitted code, so the leader mark flips without
            // the caller passing isLeader again.
            this.SetData( CurrentClassCode, this.CurrentClassCode == leaderCode );
        } )
        .AddTo( this );
    }

    public void SetData( eCLASS classcode, bool isLeader )
    {
        this.CurrentClassCode = classcode;
        // Class code 3, for example, gives the sprite name "txt_job_3".
        this.jobIcon.spriteName = string.Format( this.jobIconFormat, (int)classcode );
        this.leaderIcon.gameObject.SetActive( isLeader );
        this.leaderButton.gameObject.SetActive( !isLeader );
    }

    private void OnChangeLeader()
    {
        G.taskScheduler.PostMessage( LANRIVEX.Task.TaskType.CharacterMenuTask, 10010, CurrentClassCode );
    }

}
