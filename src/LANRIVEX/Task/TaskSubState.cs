/*
 * Records which task a sub-state belongs to and which message returns from it. Back posts
 * BackMessageId to that task type with SubStateType as the parameter. The message therefore
 * arrives at the end of the next scheduler LateUpdate.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
	public class TaskSubState : ITaskSubState
	{
		public enum eState
		{
			Initialize,
			Ready,
			Stay,
		}

		// ----------------------------------------------
		// プロパティ
		// ----------------------------------------------
		public TaskType		TaskType		{ get; protected set;	}
		public ushort		SubStateType	{ get; protected set;	}
		public ushort		BackMessageId	{ get; protected set;	}
		public ushort		BackedState		{ get; protected set;	}
		public eState		State			{ get; set;				}

		// ----------------------------------------------
		// 公開メソッド
		// ----------------------------------------------
		public TaskSubState( TaskType type, ushort subType, ushort backedState, ushort backMessageId )
		{
			Initialize( type, subType, backedState, backMessageId );
		}

		public void Initialize( TaskType type, ushort subType, ushort backedState, ushort backMessageId )
		{
			this.TaskType		= type;
			this.SubStateType	= subType;
			this.BackedState	= backedState;
			this.BackMessageId	= backMessageId;

			// An instance can be reused through Initialize, which always resets State to
			// Initialize.
			State = eState.Initialize;
		}

		////////////////////////////////////////////////////////////////////////////////
		//　遷移元に戻る
		////////////////////////////////////////////////////////////////////////////////
		public void Back()
		{
			// SubStateType is boxed as a ushort, so the handler must unbox it as a ushort.
			G.taskScheduler.PostMessage( this.TaskType, BackMessageId, SubStateType );
		}
	}
}
