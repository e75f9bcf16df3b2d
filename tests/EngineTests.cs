using UnityEngine;
using Xunit;

public class EngineTests
{
	// The reward ball's own coroutines (WaitForSeconds, WaitForFixedUpdate) and its FixedUpdate run by
	// the frame loop: it waits out its delay, lands on its target, then flies off and hides.
	[Fact]
	public void FaintBallDropsOnTargetThenClearsAway()
	{
		Engine.Reset();
		var ball = new GameObject("ball").AddComponent<FaintBallComponent>();
		var effect = new GameObject("effect");
		ball.SetEffectObject(effect);

		ball.Drop(Vector3.zero, new Vector3(2f, 0f, 0f), 0.2f);
		Engine.RunFrames(3);
		Assert.False(effect.activeSelf);
		Engine.RunFrames(60);
		Assert.True(effect.activeSelf);
		Assert.Equal(new Vector3(2f, 0f, 0f), ball.transform.position);

		ball.Clearance(new Vector3(2f, 0f, 10f));
		Assert.True(Engine.RunUntil(() => !ball.IsActive, 60));
		Assert.False(effect.activeSelf);
		Assert.InRange(ball.transform.position.z, 8f, 10f);
	}
}
