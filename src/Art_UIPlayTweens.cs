/// <summary>
/// アニメーションを再生するクラス
/// NGUIのTweenと3DのParticleと3DのAnimationに対応してます
/// </summary>
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("Art/UI Play Tweens")]
public class Art_UIPlayTweens : MonoBehaviour {
	/// <summary>
	/// Holds one pending completion timer per tween group id. Update advances m_Time until it
	/// passes m_FinishTime and then invokes m_Callback once.
	/// </summary>
	private class PlayTweenInfo {
		public int m_TweenTargetID;
		public float m_Time;
		public float m_FinishTime;
		public System.Action m_Callback;
	}
	public	string groupTag;

	public	GameObject	targetObject;				//再生するゲームオブジェクト
	public	bool	includeChildrens = true;		//再生するゲームオブジェクトの子も含める
													//Tween
	public	int		twTargetID = 99;					//再生するID（99は全て）
	public	bool	twPlayReverse;					//逆再生するか？
	public	bool	twStop;							//停止しておくか？
													//ParticleSystem
	public	bool	ptcPlay;						//ParticleSystemを再生するか？
	public	bool	ptcStop;						//ParticleSystem停止しておくか？
	public	string	ptcStartString = string.Empty;	//再生するParticleSystemのオブジェクトの名前
													//Animation
	public	bool	animationPlay;					//Animationを再生するか？	
	public	bool	crossFade;						//クロスフェードで再生するか？
	public	string	animationString = string.Empty;	//再生するステート名（未指定だとデフォルトのステート名）
	public	float	crossFadeTime = 1.0f;			//クロスフェードの時間
	public	string	comment;
	public	float	finishTime;						//終了が完了するまでの時間（参照で使う）
	public 	System.Action	OnAnimationComplete;		

	/// <summary>
	/// Entries are keyed by twTargetID, so starting the same group again replaces its pending timer
	/// and callback instead of adding a second one.
	/// </summary>
	Dictionary<int, PlayTweenInfo> m_PlayLists = new Dictionary<int, PlayTweenInfo>();

	public void Play()
	{
		PlayAction(OnAnimationComplete);
	}

	/// <summary>
	/// Both stop flags are set temporarily so that PlayAction disables and rewinds the tweens and
	/// stops matching particles. The group's timer is then removed, so no completion callback
	/// fires. Animations still play if animationPlay is set.
	/// </summary>
	public void Stop()
	{
		twStop = true;
		ptcStop = true;
		PlayAction(null);
		m_PlayLists.Remove(twTargetID);
		twStop = false;
		ptcStop = false;
	}

    /// <summary>
    /// 再生開始
    /// </summary>
	private void PlayAction(System.Action onComplete){
		PlayTweenInfo info = new PlayTweenInfo();
		info.m_Callback = onComplete;
		info.m_TweenTargetID = twTargetID;
		info.m_FinishTime = 0;
		info.m_Time = 0;
		// This overwrites the public callback. After Stop it is null, so a later Play runs without
		// a callback until one is assigned again.
		OnAnimationComplete = onComplete;
		if (targetObject != null) {
			//子も含める場合
			if(includeChildrens){
				//Tween再生
				UITweener[] twNum = targetObject.GetComponentsInChildren<UITweener>();
				foreach(UITweener tw in twNum){
					// The value 99 selects every group; otherwise only tweens whose tweenGroup
					// matches are used. This first pass only measures the longest duration plus
					// delay. For example, tweens of 0.5+0.2 s and 1.0+0 s give a finish time of
					// 1.0.
					if (twTargetID != 99 && twTargetID != tw.tweenGroup) continue;
					float time = tw.duration + tw.delay;
					if (time > info.m_FinishTime) { info.m_FinishTime = time; }
				}
				foreach(UITweener tw in twNum){
					if (twTargetID != 99 && twTargetID != tw.tweenGroup) continue;
					PlayTween(tw);
				}
				//ParticleSystem再生
				if(ptcPlay){
					ParticleSystem[] ptcNum = targetObject.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem ptc in ptcNum){
						// Only systems whose names begin with ptcStartString are played or
						// stopped. Particles never extend the finish time.
						if(ptc.name.StartsWith(ptcStartString)){
							if(ptcStop)ptc.Stop();
							else ptc.Play();
						}
					}
				}
				//Animation再生
				if (animationPlay) {
					Animation[] anmNum = targetObject.GetComponentsInChildren<Animation>();
					foreach(Animation anm in anmNum){
						// Objects without a clip of that name are skipped. A clip's length can
						// raise the finish time above the longest tween.
						AnimationClip clip = anm.GetClip(animationString);
						if (clip == null)continue;
						if(crossFade){
							anm.CrossFade(animationString, crossFadeTime);
						}else {
							anm.Play(animationString);
						}
						if (clip.length > info.m_FinishTime) { info.m_FinishTime = clip.length; }
					}
				}
			//子を含めない場合
			}else{
				//Tween再生
				UITweener tw = targetObject.GetComponent<UITweener>();
				if(tw != null){
					// The tween's duration plus delay sets the finish time even when PlayTween
					// then skips the tween because its group does not match.
					info.m_FinishTime = tw.duration + tw.delay;
					PlayTween(tw);
				}
				//ParticleSystem再生
				if(ptcPlay){
					ParticleSystem ptc = targetObject.GetComponent<ParticleSystem>();
					if(ptc != null){
						if(ptc.name.StartsWith(ptcStartString)){
							if(ptcStop)ptc.Stop();
							else ptc.Play();
						}
					}
				}
				//Animation再生
				if (animationPlay) {
					Animation anm = targetObject.GetComponent<Animation>();
					if(crossFade){
						anm.CrossFade(animationString, crossFadeTime);
					}else {
						anm.Play(animationString);
					}
					AnimationClip clip = anm.GetClip(animationString);
					// The clip length only raises the finish time when a clip of that name exists.
					if (clip != null && clip.length > info.m_FinishTime) { info.m_FinishTime = clip.length; }
				}
			}
			// No timer is registered when nothing with a duration was found. In that case the
			// callback is never invoked and finishTime keeps its previous value.
			if(info.m_FinishTime > 0.0f){
				finishTime = info.m_FinishTime;
				if (m_PlayLists.ContainsKey(info.m_TweenTargetID)) {
					m_PlayLists[info.m_TweenTargetID] = info;
				} else {
					m_PlayLists.Add(info.m_TweenTargetID , info);
				}
			}
		}
	}

    /// <summary>
    /// Tween再生処理
    /// </summary>
	private void PlayTween(UITweener tw){
		//ターゲットIDがあっていれば
		if(twTargetID == 99 || twTargetID == tw.tweenGroup){
			// Stopping disables the tween and rewinds it to the beginning without playing it.
			if(twStop){
				tw.enabled = false;
				tw.ResetToBeginning();
			}else {
				tw.enabled = true;
				tw.ResetToBeginning();
				if(twPlayReverse) {
					// tweenFactor is set after the rewind so that reverse playback starts from the
					// end (1) and forward playback from the start (0).
					tw.tweenFactor = 1.0f;
					tw.PlayReverse();
				}
				else {
					tw.tweenFactor = 0.0f;
					tw.PlayForward();
				}
			}
		}
	}

	void Update () {
		if (m_PlayLists.Count <= 0) return;
		List<int> RemoveLists = new List<int>();
		List<PlayTweenInfo> FinishLists = new List<PlayTweenInfo>();
		// Finished entries are collected here and removed after the loop, because removing keys
		// while enumerating them would throw. Callbacks run last, so a callback that calls Play
		// again registers a fresh entry that is kept.
		foreach (int key in m_PlayLists.Keys) {
			m_PlayLists[key].m_Time += Time.deltaTime;
			if (m_PlayLists[key].m_Time > m_PlayLists[key].m_FinishTime) {
				FinishLists.Add (m_PlayLists [key]);
				RemoveLists.Add (key);
			}
		}
		foreach (int key in RemoveLists) {
			m_PlayLists.Remove(key);
		}
		foreach (PlayTweenInfo finished in FinishLists) {
			if (finished.m_Callback != null)
				finished.m_Callback.Invoke ();
		}
	}

	[ContextMenu("Execute:Play")]
	public virtual void Do_Open()
	{
		Play();
	}
}
