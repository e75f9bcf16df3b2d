using UnityEngine;

/// <summary>
/// Animationコンポーネントにアニメーションが終わった時、
/// OnFinishAnimationを発動する。
/// パーティクルでも機能させるために流用
/// </summary>
[RequireComponent (typeof (Animation))]
public class AnimationFinishEventTrigger : MonoBehaviour {

	public event System.Action<string> OnFinishAnimation; 

	/// <summary>
	/// A finish event is added to every clip on the Animation. The event fires at the clip's length
	/// and passes the clip name.
	/// </summary>
	void Awake(){
		//イベントをセット
		Animation anim = this.GetComponent<Animation>();
		foreach(AnimationState state in anim){
			AnimationEvent _animEvent = new AnimationEvent();
			_animEvent.functionName = "OnFinishAnimationTrigger";
			_animEvent.stringParameter = state.clip.name;
			//アニメーションの終わりの時間に送信する
			_animEvent.time = state.clip.length;
			// AddEvent changes the clip asset, which other Animation components that share the
			// clip may also use. It is skipped when the clip already holds this
			// event.
			if(!System.Array.Exists(state.clip.events, e => e.functionName == _animEvent.functionName)) state.clip.AddEvent(_animEvent);
		}
	}

	/// <summary>
	/// The name must match the functionName set above, because the AnimationEvent finds this method
	/// by its string name.
	/// </summary>
	void OnFinishAnimationTrigger(string name)
	{
		//アニメーション終了
		TriLogger.Log("--"+this.gameObject.name+"-OnFinishAnimation: "+name);
		// Subscribers get the name of the clip that finished. With no subscriber, only the log
		// line runs.
		if(this.OnFinishAnimation != null) this.OnFinishAnimation( name );
	}
}
