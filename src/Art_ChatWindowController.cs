/*
 * Keeps an NGUI scroll view's clip region and scrollbar heights matched to the Y of
 * windowOffsetNode every frame. It also snaps the chat window between three preset heights when
 * the slider moves.
 */
using UnityEngine;


/// <summary>
/// A192 チャットウインドウコントローラー
/// </summary>
public class Art_ChatWindowController : MonoBehaviour
{
	public UIPanel scrollViewPanel;
	public GameObject windowOffsetNode;
	public UISprite scrollbarBackground;
	public UISprite scrollbarForeground;
	public UISlider sliderControll;
	public TweenPosition sliderControllTween;
	public UISprite sliderAreaSprite;
	public Transform chatWindow;
	public TweenPosition chatWindowTween;
	
	public float windowOffset = 80;
	
	public float[] chatWindwPositions = {
		225,320,850
	};
	
	/// <summary>
	/// Index into chatWindwPositions for the current snap; it starts at 1, so a first slider value
	/// in the 0.2 to 0.4 band starts no tween.
	/// </summary>
	private int chatWindowCorrent = 1;
	
//-------------------------------------------------------------------	
	// Update
	// スクロールビューの計算
	void Update () 
	{
		if(scrollViewPanel != null&windowOffsetNode != null){
			float topPositionNow = windowOffsetNode.transform.localPosition.y;
			// Example: node at Y 500 with windowOffset 80 gives height 420 and center -290, so the
			// clip spans from Y -80 down to -500, and the scrollbars get 412.
			float mainWindowWidth = topPositionNow - this.windowOffset;
			float mainWindowOffset = (mainWindowWidth/2)*-1 - windowOffset;
			
			scrollViewPanel.baseClipRegion = new Vector4(0 , mainWindowOffset , 640 , mainWindowWidth );
			//スクロールバーを窓の高さに調整
			if(scrollbarBackground != null){
				scrollbarBackground.height = (int)(mainWindowWidth-8);
			}
			if(scrollbarForeground != null){
				scrollbarForeground.height = (int)(mainWindowWidth-8);
			}
		}
	}
	
	
//-------------------------------------------------------------------	
	// Slide bar action
	public void sliderControllMove(){
		if(chatWindow != null&&sliderControll!= null&&chatWindowTween != null){
			//cahtWindow のY値をSliderに対応させて固定値で切り替える
			Vector3 tweenFrom = chatWindow.localPosition;
			float tweenFromY = tweenFrom.y;
			float tweenToY = tweenFrom.y;
			int chatWindowBefore = chatWindowCorrent;
			
			// Slider values from 0 to 0.2 pick index 0, 0.2 to 0.4 pick index 1, and anything else
			// picks index 2; for example, 0.3 targets Y 320.
			if(sliderControll.value >= 0f&&sliderControll.value < 0.2f ){
				chatWindowCorrent = 0;
			}else if(sliderControll.value >= 0.2f&&sliderControll.value < 0.4f ){
				chatWindowCorrent = 1;
			}else{
				chatWindowCorrent = 2;
			}
			// The tween restarts from the window's current position only when the band changes, so
			// slider moves within one band do nothing.
			if(chatWindowBefore != chatWindowCorrent){
	 			chatWindowTween.from = new Vector3(tweenFrom.x , tweenFromY , tweenFrom.z);
	 			tweenToY = chatWindwPositions[chatWindowCorrent];
	 			chatWindowTween.to = new Vector3(tweenFrom.x , tweenToY , tweenFrom.z);
	 			chatWindowTween.ResetToBeginning();
				chatWindowTween.PlayForward();
			}
		}
	}
}
