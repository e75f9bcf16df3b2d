/// <summary>
/// Assigns the completion callback and then calls Play, which passes that callback on to the run.
/// </summary>
public static class Art_UIPlayTweensExtensions {
	public static void Play(this Art_UIPlayTweens tweens, System.Action OnComplete)
	{
		tweens.OnAnimationComplete = OnComplete;
		tweens.Play();
	}
}
