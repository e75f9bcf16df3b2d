/*
 * Runs a GUI panel through three phases, open, wait and close, each with its own list of tweens,
 * animations and particle actions. Every phase has a state of 0 (idle), 1 (running) or 2 (done).
 * Update moves to the next phase once the running phase has been active longer than its lifetime.
 * Open, Wait and Close can also be called directly to jump to a phase. End hides the panel and
 * stops its particles, and WaitAlways keeps the wait phase running until Close is called.
 */
using UnityEngine;

[System.Serializable]
public class GuiAnimations {
	public GameObject gameObj;
	public bool includeChild;
	public bool playTween;
	/// <summary>
	/// The value 99 makes AnimationPlayAll restart every tweener found, whatever its group.
	/// </summary>
	public int tweenGroupID;
	public bool playParticle;
	public bool stopParticle;
	public bool playAnimation;
	public string animationName;
}

public class Art_GuiPlay : MonoBehaviour {
	public GuiAnimations[] OpenAnims;
	public float OpenAnimsLifetime;
	[HideInInspector] public int OpenAnimsState;
	private float OpenAnimsStartTime;

	public GuiAnimations[] WaitAnims;
	public float WaitAnimsLifetime;
	[HideInInspector] public int WaitAnimsState;
	private float WaitAnimsStartTime;
	/// <summary>
	/// When true, Update never leaves the wait phase by itself.
	/// </summary>
	public bool WaitAlways;

	public GuiAnimations[] CloseAnims;
	public float CloseAnimsLifetime;
	[HideInInspector] public int CloseAnimsState;
	private float CloseAnimsStartTime;

	public bool PlayOnStart;
	public float DestroyTime;
	public bool UIPanelStartHide=true;

	private float time;
	UIPanel panel;

	private void Awake() {
		panel = transform.GetComponent<UIPanel>();
		time = Time.time;
		OpenAnimsState=0;
		// Starts the panel invisible with particles stopped, so nothing shows until Open sets the
		// alpha back to 1.
		if(UIPanelStartHide && panel!=null){
			panel.alpha=0f;
			ParticleSystem[] particles=transform.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in particles){
				particle.Stop();
			}
		}
		if( PlayOnStart ) Open();
	}

	private void Update() {
		time = Time.time;
		// The checks use a strict greater-than and run in order. If Open happens at t=10 with
		// OpenAnimsLifetime 0.5, Wait starts on the first frame after 10.5. Wait then sets
		// WaitAnimsStartTime to the current time, so the wait check on that same frame sees an
		// elapsed time of 0 and Close can come no sooner than a later frame.
		if(OpenAnimsState==1 && time-OpenAnimsStartTime>OpenAnimsLifetime) Wait();
		if(WaitAnimsState==1 && WaitAlways==false && time-WaitAnimsStartTime>WaitAnimsLifetime) Close();
		if(CloseAnimsState==1 && time-CloseAnimsStartTime>CloseAnimsLifetime) End();
	}

	/// <summary>
	/// Clears the wait and close states, so Open restarts the sequence from any phase.
	/// </summary>
	public void Open() {
		if(panel!=null) panel.alpha=1f;
		TriLogger.Log( "[Art]"+transform.name+" : Open.");
		OpenAnimsState=1;
		WaitAnimsState=0;
		CloseAnimsState=0;
		OpenAnimsStartTime=Time.time;
		WaitAnimsStartTime=0;
		CloseAnimsStartTime=0;
		AnimationPlayAll("open");
	}

	public void Wait(){
		TriLogger.Log( "[Art]"+transform.name+" : Wait.");
		OpenAnimsState=2;
		WaitAnimsState=1;
		CloseAnimsState=0;
		OpenAnimsStartTime=0;
		WaitAnimsStartTime=Time.time;
		CloseAnimsStartTime=0;
		AnimationPlayAll("wait");
	}

	public void Close(){
		TriLogger.Log( "[Art]"+transform.name+" : Close.");
		OpenAnimsState=2;
		WaitAnimsState=2;
		CloseAnimsState=1;
		OpenAnimsStartTime=0;
		WaitAnimsStartTime=0;
		CloseAnimsStartTime=Time.time;
		AnimationPlayAll("close");
	}

	/// <summary>
	/// Plays no animation list. The panel is only hidden when this object has a UIPanel.
	/// </summary>
	public void End(){
		TriLogger.Log( "[Art]"+transform.name+" : End.");
		OpenAnimsState=2;
		WaitAnimsState=2;
		CloseAnimsState=2;
		if(panel!=null){
			panel.alpha=0f;
			ParticleSystem[] particles=transform.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in particles){
				particle.Stop();
			}
		}
	}

	private void AnimationPlayAll(string str) {
		// Fetches the UIPanel again and forces alpha to 1, so every phase, close included, is
		// visible while it plays.
		panel = transform.GetComponent<UIPanel>();
		if(panel!=null) panel.alpha=1f;
		GuiAnimations[] guiAnimsArray;
		// Any string other than "open" or "wait" selects CloseAnims.
		if(str=="open") guiAnimsArray = OpenAnims;
		else if(str=="wait") guiAnimsArray = WaitAnims;
		else guiAnimsArray = CloseAnims;
		foreach(GuiAnimations values in guiAnimsArray) {
			if(values.gameObj!=null){
				// Tweens are handled only when playTween and includeChild are both set.
				// GetComponentsInChildren also includes gameObj itself.
				if(values.playTween && values.includeChild){
					UITweener[] tween=values.gameObj.GetComponentsInChildren<UITweener>();
					foreach( UITweener tg in tween ){
						if(values.tweenGroupID!=99){
							if(tg.tweenGroup==values.tweenGroupID){
								// Switching the tweener off and on leaves it enabled even if it
								// had been disabled before the reset and forward play.
								tg.enabled = false;
								tg.enabled = true;
								tg.ResetToBeginning();				
								tg.PlayForward();				
							}
						}else{
							tg.ResetToBeginning();				
							tg.PlayForward();				
						}
					}
				}
				if(values.playAnimation){
					Animation[] anims=values.gameObj.GetComponentsInChildren<Animation>();
					foreach(Animation anim in anims){
						// An empty name plays each Animation's default clip. Otherwise only
						// Animations holding a state with that name are stopped and then play it.
						if(values.animationName==string.Empty){
							anim.Play();
						}else{
							foreach (AnimationState animState in anim) {
								if(animState.name==values.animationName){
									anim.Stop();
									anim.Play(values.animationName);
								}
							}
						}
					}
				}
				if(values.playParticle){
					ParticleSystem[] particles=values.gameObj.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem particle in particles){
						particle.Play();
					}
				}
				// This runs after playParticle, so an entry with both flags set ends with its
				// particles stopped.
				if(values.stopParticle){
					ParticleSystem[] particles=values.gameObj.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem particle in particles){
						particle.Stop();
					}
				}
			}
		}
	}

	[ContextMenu("Execute:Open")]
	public virtual void Test_Open(){
		Open();
	}
	
	[ContextMenu("Execute:Wait")]
	public virtual void Test_Wait(){
		Wait();
	}

	[ContextMenu("Execute:Close")]
	public virtual void Test_Close(){
		Close();
	}
	/// <summary>
	/// Adds up the three phase lifetimes, e.g. 0.5 + 2 + 0.3 = 2.8. With WaitAlways the total has
	/// no bound, so 0 is stored.
	/// </summary>
	[ContextMenu("Sum DestroyTime")]
	public virtual void Sum_DestroyTime(){
		if(WaitAlways){
			DestroyTime = 0f;
		}else{
			DestroyTime = OpenAnimsLifetime +WaitAnimsLifetime + CloseAnimsLifetime;
		}
	}
}
