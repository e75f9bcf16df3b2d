/*
 * Keeps tasks in a list ordered by priority, drives their lifecycle from LateUpdate, and routes
 * messages between them. AddTask inserts a task and calls OnAddTask. Each LateUpdate initializes
 * new tasks, calls OnLateUpdate, removes tasks marked RELEASED after calling OnRelease, and then
 * delivers the messages queued by PostMessage. SendMessage delivers at once, either to one task id
 * or to every task of a type. The constructor publishes the scheduler and a GameDateTime through
 * G, and GetQuestTask uses tutorial flags to choose between the tutorial and normal quest tasks.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using MsgPack;

namespace LANRIVEX.Task
{
/**
 * メッセージクラス.
 */
public class Message
{
	public const ushort GlobalMessage_SendPacket		= 1;

	public const ushort GlobalMessage_Connecting		= 2;
	public const ushort GlobalMessage_ConnectingHandshake	= 3;
	public const ushort GlobalMessage_Connected		= 4;

	public const ushort GlobalMessage_Disconnected		= 5;

	public const ushort GlobalMessage_DebugCommand		= 10;	///< デバッグコマンド.

	public TaskType targetTaskType { get; private set; }		///< 宛先タスクタイプ.
	public uint targetTaskId { get; private set; }			///< 宛先タスクID.

	public ushort ID { get; private set; }					///<  メッセージ識別子.

	public object param { get; private set; }					///< メッセージに添付させるデータ.


	//-- Body ---------------------------------------------

	public Message(TaskType targetTaskType /** 宛先タスク */,
			ushort messageID,
			object param)
	{
		this.targetTaskType = targetTaskType;
		// A targetTaskId of 0 is what makes SendMessage route by task type.
		this.targetTaskId = 0;
		this.ID = messageID;
		this.param = param;
	}
	public Message(uint targetTaskId /** 宛先タスク */,
			ushort messageID,
			object param)
	{
		// Because this sets Broadcast, a task id of 0 passed here reaches every task.
		this.targetTaskType = TaskType.Broadcast;
		this.targetTaskId = targetTaskId;
		this.ID = messageID;
		this.param = param;
	}

	// 送信用メッセージパラメータ
	public class ParamSendPacket
	{
		public ushort pid;		// 送信パケットのプロトID
		public byte[] data;		// プロトバッファ

		public ParamSendPacket(ushort pid, byte[] data)
		{
			this.pid = pid;
			this.data = data;
		}
	}
}

/**
 * メッセージスケジューラ.
 */
public class TaskScheduler
{
	public class GameDateTime
	{
		private static readonly DateTime UnixEpochTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		public DateTime Now { get { return DateTime.Now; } }
		/// <summary>
		/// Takes seconds since 1970-01-01 UTC and returns the result in local time.
		/// </summary>
		public static DateTime FromUnixTime( int unixTime )		{ return UnixEpochTime.AddSeconds(unixTime).ToLocalTime(); }
		
		public TimeSpan RemainingTimeFromServerTime( int serverTime )
		{
			DateTime time = FromUnixTime( serverTime );
			// Times already past clamp to zero instead of giving a negative span.
			if( time.Ticks < Now.Ticks )
				return new TimeSpan(0);
			
			return time - Now;
		}
	}

	public enum eTASKSTATE : byte
	{
		UNINIT,
		IDLE,
		RELEASED
	}
	
	///< タスク管理情報.
	public class TaskInfo
	{
		public TaskBase	task;
		public byte	priority;
		public eTASKSTATE	state;
	}

	/// <summary>
	/// Kept sorted by ascending priority, so lower numbers are updated and messaged first.
	/// </summary>
	LinkedList<TaskInfo> taskInfos = new LinkedList<TaskInfo>();  ///< タスク管理情報リスト.
	Queue<Message> postMessageQueue = new Queue<Message>();             ///< メッセージ発行リスト.
	/// <summary>
	/// Pre-incremented in AddTask, so ids start at 1 and 0 stays free to mean "route by type".
	/// </summary>
	uint nextTaskID;

	//	エディタでデバック起動した場合
	public TaskScheduler( bool editormode=false )
	{
		// Registers itself and a clock in G. Unless in editor mode, it also adds a StartupTask at
		// priority 50.
		G.taskScheduler = this;
		G.gameDateTime = new GameDateTime();
		if( !editormode )
			this.AddTask(new StartupTask(), 50);
	}
	public void Reset()
	{
		// Adds another StartupTask without releasing any existing task.
		this.AddTask(new StartupTask(), 50);
	}

	public void Update()
	{
	}

	public void LateUpdate()
	{
		// 各タスクのUpdate()をコールする
		// ここなのは、UGUIの初期化がStart()しかないので、初期化の順番を調整できないから
		LinkedListNode<TaskInfo> node = taskInfos.First;
		while (node != null)
		{
			switch( node.Value.state )
			{
			case eTASKSTATE.UNINIT:
				node.Value.task.OnInitialize();
				// Keeps a RELEASED state set during OnInitialize, although OnLateUpdate below
				// still runs for that task this frame.
				if( node.Value.state == eTASKSTATE.UNINIT )
					node.Value.state = eTASKSTATE.IDLE;
				break;
			case eTASKSTATE.IDLE:
				break;
			default:
				// RELEASED tasks get no updates while they wait to be removed.
				node = node.Next;
				continue;
			}
			node.Value.task.OnLateUpdate();

			node = node.Next;
		}

		// RELEASE指定されたタスクの後始末
		node = taskInfos.First;
		LinkedListNode<TaskInfo> next;
		for (; node != null; node = next)
		{
			// Next is read before Remove, because Remove detaches the node.
			next = node.Next;
			if (node.Value.state == eTASKSTATE.RELEASED)
			{
				node.Value.task.OnRelease();
				taskInfos.Remove(node);
			}
		}

		// 未送信メッセージの送信.
		while (postMessageQueue.Count > 0)
		{
			// Messages posted by handlers during this loop are delivered in the same loop, because
			// the queue is checked until it is empty.
			SendMessage(postMessageQueue.Dequeue());
		}
	}

	public uint AddTask(TaskBase task, byte priority)
	{
		TaskInfo info = new TaskInfo();
		info.task = task;
		info.task.TaskId = ++nextTaskID;
		info.state = eTASKSTATE.UNINIT;
		info.priority = priority;

		LinkedListNode<TaskInfo> node = taskInfos.First;
		while (node != null)
		{
			// Strict greater-than keeps equal priorities in insertion order, so adding 50 to [10,
			// 50, 80] places it after the existing 50 and before 80.
			if (node.Value.priority > info.priority)
			{
				taskInfos.AddBefore(node, info);

				task.OnAddTask();
				return nextTaskID;
			}
			node = node.Next;
		}

		taskInfos.AddLast(info);
		task.OnAddTask();

		return nextTaskID;
	}
	
	public void ReleaseTask(TaskBase task)
	{
		TaskInfo[] findTask = taskInfos.Where(_task => _task.task == task).ToArray();
		if (findTask.Length > 0)
		{
			// Only the first match is marked; OnRelease and removal happen in the next LateUpdate.
			findTask[0].state = eTASKSTATE.RELEASED;
		}
	}
	
	public void ReleaseTask(uint taskId)
	{
		TaskInfo[] findTask = taskInfos.Where(_task => _task.task.TaskId == taskId).ToArray();
		if (findTask.Length > 0)
		{
			findTask[0].state = eTASKSTATE.RELEASED;
		}
	}
	public void ReleaseOtherTasks(TaskBase task)
	{
		foreach (var _task in taskInfos)
		{
			if (_task.task != task)
			{
				// Like ReleaseTask, this only marks tasks; the given task stays.
				_task.state = eTASKSTATE.RELEASED;
			}
		}
	}

	public void PostMessage(TaskType targetTaskType, ushort messageID, object param = null)
	{
		postMessageQueue.Enqueue(new Message(targetTaskType, messageID, param));
	}
	public void PostMessage(TaskType targetTaskType, ushort messageID, System.Action param)
	{
		postMessageQueue.Enqueue(new Message(targetTaskType, messageID, param));
	}
	
	public void PostAction(System.Action action)
	{
		// Hands the action to the common UI task as message 10100, delivered at the end of the
		// next LateUpdate.
		PostMessage(TaskType.CommonUI, 10100, action);
	}

	public void PostMessage(uint taskId, ushort messageID, object param)
	{
		postMessageQueue.Enqueue(new Message(taskId, messageID, param));
	}

	public object SendMessage(TaskType targetTaskType, ushort messageID, object param)
	{
		return SendMessage(new Message(targetTaskType, messageID, param));
	}
	public object SendMessage(uint taskId, ushort messageID, object param)
	{
		return SendMessage(new Message(taskId, messageID, param));
	}
	
	public bool IsTask(TaskType targetTaskType)
	{
		LinkedListNode<TaskInfo> target = taskInfos.First;

		while (target != null)
		{
			// Tasks marked RELEASED but not yet removed still count as present.
			if (targetTaskType == target.Value.task.taskType)
			{
				return true;
			}
			
			target = target.Next;
		}
		return false;
	}
	public TaskBase GetTask(TaskType targetTaskType)
	{
		var task = taskInfos.FirstOrDefault(info => info.task.taskType == targetTaskType);
		return task != null ? task.task : null;
	}
	
	public object SendMessage(Message msg)
	{
		object ret = null;

		// The list is copied so handlers can add or release tasks during delivery. Tasks in any
		// state receive messages.
		TaskInfo[] taskList = taskInfos.ToArray();
		foreach (TaskInfo task in taskList)
		{
			if (msg.targetTaskId != 0)
			{
				if (msg.targetTaskId == task.task.TaskId)
				{
					// A message addressed by id stops at the first task with that id.
					return task.task.HandleMessage(msg);
				}
			}
			else
			{
				if (msg.targetTaskType == TaskType.Broadcast || msg.targetTaskType == task.task.taskType)
				{
					// A message addressed by type reaches every matching task, and the caller gets
					// the last handler's result.
					ret = task.task.HandleMessage(msg);
				}
			}
		}
		return ret;
	}

	public TaskBase GetQuestTask( LANRIVEX.Task.QuestTask.EntryArgs args = null )
	{
		// Together with the next check, this returns a TutorialQuestTask unless
		// QUEST_TO_CHARACTER, AUTO_EQUIP and QUEST_TO_TRAINING have all been visited.
		if( !G.TutorialFlagControl.IsVisited( G.eTUTORIALFLAG.QUEST_TO_CHARACTER ) ||
			!G.TutorialFlagControl.IsVisited( G.eTUTORIALFLAG.AUTO_EQUIP ) )
		{
			return new TutorialQuestTask(args);
		}

		// --------- クエストタスクの差し替えによるバグ対処ここから ----------
		if( G.TutorialFlagControl.IsVisited( G.eTUTORIALFLAG.QUEST_TO_CHARACTER ) &&
			G.TutorialFlagControl.IsVisited( G.eTUTORIALFLAG.AUTO_EQUIP ) &&
			!G.TutorialFlagControl.IsVisited( G.eTUTORIALFLAG.QUEST_TO_TRAINING ) )
		{
			return new TutorialQuestTask(args);
		}
		// --------- クエストタスクの差し替えによるバグ対処ここまで ----------

		return new LANRIVEX.Task.QuestTask(args);
	}

	public void GotoQuestTask( TaskBase from, LANRIVEX.Task.QuestTask.EntryArgs args = null )
	{
		// Passes the task being left and the chosen quest task to the load manager.
		LoadTaskManager.Load( new LANRIVEX.Task.LoadTask.LoadSetting( from, GetQuestTask(args) ) );
	}
}
}  // namespace LANRIVEX.Task namespaceの終了
