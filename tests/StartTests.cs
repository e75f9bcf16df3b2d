/*
 * Resets the engine, adds the main game component to a new object and runs ten frames. It then
 * checks that the title and loading-UI tasks run, the startup task has ended, and which title
 * panel is shown.
 */
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartReachesTheEndOfServiceTitle()
	{
		Engine.Reset();
		new GameObject("GameMainObject").AddComponent<GameMainObject>();
		Engine.RunFrames(10);

		Assert.True(G.taskScheduler.IsTask(TaskType.TitleTask));
		Assert.True(G.taskScheduler.IsTask(TaskType.LoadingUITask));
		Assert.False(G.taskScheduler.IsTask(TaskType.StartupTask));
		// C.SEMIPRO_END_DATE has passed: the end-of-service panel opens, not the login title.
		Assert.NotNull(Object.FindObjectOfType<PnlTitleEndComponent>());
		Assert.Null(Object.FindObjectOfType<PnlTitleComponent>());
	}
}
