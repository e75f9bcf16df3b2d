/*
 * A one-shot bootstrap task. On initialize it queues the title and loading UI tasks, and its first
 * late update releases it from the scheduler.
 */
namespace LANRIVEX.Task
{
	public class StartupTask : TaskBase
	{
		public StartupTask() : base( TaskType.StartupTask )
		{
		}

		public override void OnAddTask()
		{
		}

		public override void OnInitialize()
		{
			G.taskScheduler.AddTask( new TitleTask(), 50 );
		G.taskScheduler.AddTask( new LoadingUITask(), 50 );
		}

		public override void OnRelease()
		{
			base.OnRelease();
		}

		public override void OnLateUpdate()
		{
			G.taskScheduler.ReleaseTask( this );
		}

		public override object HandleMessage(Message message)
		{
			return null;
		}
	}
}
