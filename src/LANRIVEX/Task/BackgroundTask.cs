/*
 * Owns the background panel and drives it only through scheduler messages. OnAddTask creates the
 * UI manager, and OnInitialize loads the panel prefab and attaches BackgroundTaskComponent. The
 * handlers use that component, so they work only after the scheduler has initialized this task.
 */
using UnityEngine;


namespace LANRIVEX.Task
{
	public class BackgroundTask : TaskBase
	{
		public enum eBackgroundType
		{
			//	Default だと分かりづらいので変更	茶屋続く
			Gacha,
			ItemMenu,
			/** Default */
			ItemDefault,
		}

		public const ushort MessageID_SetEnable		= 10000;
		public const ushort MessageID_SetDisableAll	= 10001;
		public const ushort MessageID_FadeIn		= 10002;
		public const ushort MessageID_FadeOut		= 10003;

		UIManager uiManager;
		BackgroundTaskComponent taskComponent = null;


		public BackgroundTask()
			: base( TaskType.Background )
		{
		}

		public override void OnAddTask()
		{
			base.OnAddTask();

			uiManager = new UIManager();
		}
		public override void OnInitialize()
		{
			base.OnInitialize();

			ushort panelNo = uiManager.addPanel( BackgroundTaskComponent.PrefabPath );
			taskComponent = uiManager.getTransform( panelNo ).gameObject.AddComponent<BackgroundTaskComponent>();
		}

		public override void OnRelease()
		{
			base.OnRelease();

			uiManager.cleanUp();
		}

		public override object HandleMessage( Message message )
		{
			switch( message.ID )
			{
				case MessageID_SetEnable:
					// message.param must be a boxed int.
					taskComponent.SetEnable( (int)message.param );
					// Alpha is set back to 1, so a panel left transparent becomes visible again
					// when it is enabled.
					taskComponent.GetComponent<UIPanel>().alpha = 1;
					break;

				case MessageID_SetDisableAll:
					taskComponent.SetDisableAll();
					break;

				case MessageID_FadeIn:
					taskComponent.PlayAnimation( BackgroundTaskComponent.eAnimationType.FadeIn );
					break;
				case MessageID_FadeOut:
					taskComponent.PlayAnimation( BackgroundTaskComponent.eAnimationType.FadeOut );
					break;
			}

			// Every message returns null, so SendMessage callers get no result from this task.
			return null;
		}
	}
}
