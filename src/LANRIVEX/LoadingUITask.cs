/*
 * Shows one shared loading panel for as long as any caller holds a slot. Show reserves one of the
 * 32 bits in showFlags and returns its 1-based number. Hide clears that bit, and the panel is
 * hidden once no bits remain set. Callers must keep the byte returned by Show and pass it to Hide;
 * 0 means no slot was taken, and Hide ignores it.
 */
using UnityEngine;

namespace LANRIVEX {
	namespace Task {
	public class LoadingUITask : TaskBase {

        /// <summary>
        /// 0 is reserved as "no slot", which is why flags are 1-based: flag n stands for bit n-1 of
        /// showFlags.
        /// </summary>
        public const byte INVALID_SHOWING_FLAG = 0;

		// 管理クラス
		UIManager uiManager;

		ushort loadingPanelId;
        LoadingUIComponent loadingPanel;
        /// <summary>
        /// Each set bit is one outstanding Show; the panel stays active while any bit is set.
        /// </summary>
        uint showFlags;

        
		public LoadingUITask() 
            : base(TaskType.LoadingUITask) 
            { }
		
		/*======================================
		 * ほとんどは生成(Method)で済ます。
		 *======================================
		 */

		/*
		 * Taskの登録イベント
		 */
		public override void OnAddTask(){
			base.OnAddTask();

			uiManager = new UIManager();

            loadingPanelId  = uiManager.addPanel(LoadingUIComponent.panelPath);
            loadingPanel    = uiManager.getTransform(loadingPanelId).gameObject.AddComponent<LoadingUIComponent>();

            // The panel is created hidden and is shown only on the first ShowLoadingUI.
            loadingPanel.gameObject.SetActive(false);
		}
			
		/*
		 * 初期化
		 */
		public override void OnInitialize(){
			base.OnInitialize();
		}


		/*
		 * 終了
		 */
		public override void OnRelease(){
			base.OnRelease();
			
			uiManager.cleanUp();
		}

        public static byte Show()
        {
            var loadUI = G.taskScheduler.GetTask(TaskType.LoadingUITask) as LoadingUITask;
            // If no loading task is registered, 0 is returned, and Hide treats 0 as a no-op.
            if (loadUI == null)
                return INVALID_SHOWING_FLAG;

            return loadUI.ShowLoadingUI();
        }

        public static byte Hide(byte flag)
        {
            var loadUI = G.taskScheduler.GetTask(TaskType.LoadingUITask) as LoadingUITask;
            if (loadUI == null || flag == INVALID_SHOWING_FLAG)
                return INVALID_SHOWING_FLAG;

            loadUI.HideLoadingUI(flag);

            // Always returns 0 so callers can reset their stored flag with the result.
            return INVALID_SHOWING_FLAG;
        }

        public byte ShowLoadingUI()
        {
            byte unused_flag = GetUnusedFlag();
            if (unused_flag == INVALID_SHOWING_FLAG)
            {
                TriLogger.LogError("LoadingUITask : showing flag overflow");
                return INVALID_SHOWING_FLAG;
            }

            SetUsedFlag(unused_flag);

            loadingPanel.gameObject.SetActive(true);

            return unused_flag;
        }

        public void HideLoadingUI(byte flag)
        {
            // Example: flag 3 gives 1u << 2 = 4, whose complement clears only bit 2 and leaves the
            // other callers' bits alone.
            uint target_inverted_flag = ~(uint)(( 1u << (flag - 1)));

            showFlags &= target_inverted_flag;

            if (showFlags == 0)
            {
                loadingPanel.gameObject.SetActive(false);
            }
        }

        byte GetUnusedFlag()
        {
            // Scans bits 0 to 31, lowest first, and returns the first free bit as i+1; when all 32
            // are taken it returns 0.
            for (byte i = 0; i < sizeof(uint) * 8; i++)
            {
                if ((showFlags & (1u << i)) == 0)
                    return (byte)(i + 1);
            }

            return INVALID_SHOWING_FLAG;
        }

        void SetUsedFlag(byte flag)
        {
            showFlags |= 1u << (flag - 1);
        }
        
	}
}
}
