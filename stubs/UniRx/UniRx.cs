// Stand-in for UniRx (Reactive Extensions for Unity): the members the game calls. The work is handed
// on to System.Reactive (subjects, operators, timers); time-based operators run on the engine's frame
// loop through MainThreadDispatcher, which ticks in its Update and reads Time.time, as UniRx's
// main-thread scheduler does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	[Serializable]
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}

	public enum FrameCountType { Update }

	public struct Pair<T>
	{
		public Pair(T previous, T current) { Previous = previous; Current = current; }
		public T Previous { get; private set; }
		public T Current { get; private set; }
	}

	public struct CollectionAddEvent<T>
	{
		public CollectionAddEvent(T value) { Value = value; }
		public T Value { get; private set; }
	}

	public struct CollectionRemoveEvent<T>
	{
		public CollectionRemoveEvent(T value) { Value = value; }
		public T Value { get; private set; }
	}

	/// <summary>A value that tells its subscribers when it changes; a new subscriber gets the current value first.</summary>
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		readonly BehaviorSubject<T> m_subject;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T initialValue) { m_subject = new BehaviorSubject<T>(initialValue); }

		public T Value
		{
			get { return m_subject.Value; }
			set
			{
				if (!EqualityComparer<T>.Default.Equals(m_subject.Value, value))
				{
					m_subject.OnNext(value);
				}
			}
		}

		public void SetValueAndForceNotify(T value) { m_subject.OnNext(value); }

		/// <summary>The value's text, as UniRx gives it (the option menu's page query reads a name so).</summary>
		public override string ToString() { return m_subject.Value == null ? "(null)" : m_subject.Value.ToString(); }

		public IDisposable Subscribe(IObserver<T> observer) { return m_subject.Subscribe(observer); }

		/// <summary>Ends the subscriptions: each subscriber hears OnCompleted.</summary>
		public void Dispose() { m_subject.OnCompleted(); }
	}

	/// <summary>A list that tells its subscribers of each add, remove and clear.</summary>
	[Serializable]
	public class ReactiveCollection<T> : Collection<T>
	{
		readonly Subject<CollectionAddEvent<T>> m_add = new Subject<CollectionAddEvent<T>>();
		readonly Subject<CollectionRemoveEvent<T>> m_remove = new Subject<CollectionRemoveEvent<T>>();
		readonly Subject<Unit> m_reset = new Subject<Unit>();

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			m_add.OnNext(new CollectionAddEvent<T>(item));
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			m_remove.OnNext(new CollectionRemoveEvent<T>(item));
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			m_reset.OnNext(Unit.Default);
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd() { return m_add; }
		public IObservable<CollectionRemoveEvent<T>> ObserveRemove() { return m_remove; }
		public IObservable<Unit> ObserveReset() { return m_reset; }
	}

	/// <summary>
	/// Runs the timers and frame counts of the observables on the engine's frame loop. Destroying it
	/// (LoadTask does on the way back to the title) ends the timers that were running on it; the next
	/// timer makes a new one.
	/// </summary>
	public class MainThreadDispatcher : MonoBehaviour, IScheduler, ISchedulerPeriodic, IServiceProvider
	{
		static MainThreadDispatcher s_instance;
		static readonly DateTimeOffset s_epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

		readonly Subject<Unit> m_update = new Subject<Unit>();
		readonly List<KeyValuePair<float, Action>> m_due = new List<KeyValuePair<float, Action>>();

		internal static MainThreadDispatcher Instance
		{
			get
			{
				if (!s_instance)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<MainThreadDispatcher>();
				}
				return s_instance;
			}
		}

		/// <summary>Fires once a frame, in the dispatcher's Update.</summary>
		internal static IObservable<Unit> UpdateAsObservable()
		{
			return Rx.Defer(() => Instance.m_update);
		}

		void Update()
		{
			foreach (var due in m_due.ToArray())
			{
				if (due.Key <= Time.time && m_due.Remove(due))
				{
					due.Value();
				}
			}
			m_update.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
			m_due.Clear();
		}

		// System.Reactive asks for the periodic form through IServiceProvider.
		public object GetService(Type serviceType) { return serviceType == typeof(ISchedulerPeriodic) ? this : null; }

		public DateTimeOffset Now { get { return s_epoch.AddSeconds(Time.time); } }

		public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
		{
			return Schedule(state, TimeSpan.Zero, action);
		}

		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			return Schedule(state, dueTime - Now, action);
		}

		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			var result = new SingleAssignmentDisposable();
			var due = new KeyValuePair<float, Action>(Time.time + (float)dueTime.TotalSeconds, () =>
			{
				if (!result.IsDisposed)
				{
					result.Disposable = action(this, state);
				}
			});
			m_due.Add(due);
			return new CompositeDisposable(result, Disposable.Create(() => m_due.Remove(due)));
		}

		public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
		{
			var current = state;
			var loop = new SerialDisposable();
			Action<float> next = null;
			next = at =>
			{
				var due = new KeyValuePair<float, Action>(at, () =>
				{
					current = action(current);
					next(at + (float)period.TotalSeconds);
				});
				m_due.Add(due);
				loop.Disposable = Disposable.Create(() => m_due.Remove(due));
			};
			next(Time.time + (float)period.TotalSeconds);
			return loop;
		}
	}

	/// <summary>The MonoBehaviour base that gives its Update as an observable.</summary>
	public class ObservableMonoBehaviour : MonoBehaviour
	{
		Subject<Unit> m_update;

		public virtual void Awake() { }

		public virtual void Update()
		{
			if (m_update != null)
			{
				m_update.OnNext(Unit.Default);
			}
		}

		// As UniRx's, the update stream is not completed on destroy: it only stops (a First still
		// waiting on it would otherwise fail as an empty sequence).
		public virtual void OnDestroy() { }

		public IObservable<Unit> UpdateAsObservable()
		{
			return m_update ?? (m_update = new Subject<Unit>());
		}
	}

	/// <summary>Disposes what was added to a GameObject when the GameObject is destroyed.</summary>
	class ObservableDestroyTrigger : MonoBehaviour
	{
		internal readonly CompositeDisposable m_disposables = new CompositeDisposable();

		void OnDestroy() { m_disposables.Dispose(); }
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.m_disposables.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			return AddTo(disposable, component == null ? null : component.gameObject);
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return System.ObservableExtensions.Subscribe(source, onNext);
		}
	}

	public static partial class Observable
	{
		public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
		{
			return FromEvent<Action>(h => h, addHandler, removeHandler);
		}

		public static IObservable<Unit> FromEvent<TDelegate>(Func<Action, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
		{
			return Rx.Create<Unit>(observer =>
			{
				TDelegate handler = conversion(() => observer.OnNext(Unit.Default));
				addHandler(handler);
				return Disposable.Create(() => removeHandler(handler));
			});
		}

		/// <summary>Fires 0 once after the given seconds of game time, then completes.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Rx.Defer(() => Rx.Timer(dueTime, MainThreadDispatcher.Instance));
		}

		/// <summary>Fires 0, 1, 2... each period of game time.</summary>
		public static IObservable<long> Interval(TimeSpan period)
		{
			return Rx.Defer(() => Rx.Interval(period, MainThreadDispatcher.Instance));
		}

		/// <summary>Fires 0 once after the given count of frames, then completes.</summary>
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Select(Rx.Take(Rx.Skip(MainThreadDispatcher.UpdateAsObservable(), Math.Max(0, dueTimeFrameCount - 1)), 1), _ => 0L);
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
		public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) { return Rx.Select(source, selector); }
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
		public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.FirstAsync(source, predicate); }
		public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) { return Rx.FirstOrDefaultAsync(source); }

		/// <summary>Pairs each value with the one before it, from the second value on.</summary>
		public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
		{
			return Rx.Select(Rx.Where(Rx.Buffer(source, 2, 1), b => b.Count == 2), b => new Pair<T>(b[0], b[1]));
		}

		/// <summary>Passes a value, then drops the values that come within the given game time after it.</summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Rx.Defer(() =>
			{
				float open = float.MinValue;
				return Rx.Where(source, _ =>
				{
					if (Time.time < open) return false;
					open = Time.time + (float)dueTime.TotalSeconds;
					return true;
				});
			});
		}

		/// <summary>Passes a value, then drops the values that come within the given count of frames after it.</summary>
		public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Defer(() =>
			{
				int open = int.MinValue;
				return Rx.Where(source, _ =>
				{
					if (Time.frameCount < open) return false;
					open = Time.frameCount + frameCount;
					return true;
				});
			});
		}
	}
}
