/*
 * Tracks which arena entry is running now and which opens next, exposing each through an
 * ArenaMenuInfo. UpdateArenaList fires a web request, and the success or error handler stores the
 * list, re-evaluates both infos and runs the caller's callback once. After that, OnLateUpdate
 * re-evaluates the cached list without refetching whenever the 30-second deadline has passed, and
 * raises OnChangeArenaSchedule on a change. Any change also sends the open-door flag to the
 * header/footer task.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Snapshot of one arena entry, its nearest open time zone, and whether that zone contains the
    /// current game time.
    /// </summary>
    public class ArenaMenuInfo
    {
        public ArenaMenuInfo()
        {
        }

        public ArenaInfo MasterInfo { get; private set; }
        public DateTime[] NearestTimeZone { get; private set; }
        public bool IsOpenDoor { get; private set; }

        private static DateTime NowDateTime
        {
            get { return G.gameDateTime.Now; }
        }

        /// <summary>
        /// Returns true if the entry reference, the open-door flag or the nearest zone start
        /// changed, and passing null clears the entry and closes the door. For example, with the
        /// same entry and the door still closed, a zone start that moved from 10:00 to 12:00 gives
        /// true.
        /// </summary>
        public bool Refresh(ArenaInfo master)
        {
            var old = this.MasterInfo;
            var oldOpenDoor = this.IsOpenDoor;
            // MinValue stands for no zone, so gaining or losing a zone counts as a start change.
            var oldOpenTime = DateTime.MinValue;

            if (this.NearestTimeZone != null)
            {
                oldOpenTime = this.NearestTimeZone[0];
            }

            this.MasterInfo = master;

            if (this.MasterInfo != null)
            {
                this.NearestTimeZone = this.MasterInfo.GetNearestOpenTimeZone();

                // The door is open only for a playable entry whose zone spans now, with the start
                // inclusive and the end exclusive: a 10:00-11:00 zone is open at 10:00 and closed
                // at 11:00.
                if (this.MasterInfo.Playable && this.NearestTimeZone != null)
                {
                    var now = NowDateTime;
                    this.IsOpenDoor = this.NearestTimeZone[0] <= now && now < this.NearestTimeZone[1];
                }
                else
                {
                    this.IsOpenDoor = false;
                }
            }
            else
            {
                this.IsOpenDoor = false;
            }

            if (old != this.MasterInfo || oldOpenDoor != this.IsOpenDoor)
            {
                return true;
            }

            var nowOpenTime = DateTime.MinValue;

            if (this.NearestTimeZone != null)
            {
                nowOpenTime = this.NearestTimeZone[0];
            }

            if (oldOpenTime != nowOpenTime)
            {
                return true;
            }

            return false;
        }

        public bool Exists
        {
            get { return this.MasterInfo != null; }
        }

        public ArenaData arenaData
        {
            get
            {
                if (this.Exists)
                {
                    return this.MasterInfo.Master;
                }

                return null;
            }
        }

        public bool IsPlayable
        {
            get
            {
                return this.Exists && this.MasterInfo.Playable;
            }
        }

        /// <summary>
        /// Null when there is no entry or no weekly schedule is currently active.
        /// </summary>
        public int? ActiveOrderNumber
        {
            get
            {
                if (!this.Exists)
                {
                    return null;
                }

                var weekly = this.MasterInfo.GetActiveWeeklySchedule();

                if (weekly == null)
                {
                    return null;
                }

                return weekly.OrderNumber;
            }
        }
    }

    public class ArenaScheduleController
    {
        private const int TimeNotFound = Int32.MaxValue;
        private const int OutOfTimeZone = -1;
        private List<ArenaInfo> arenas;
        private DateTime nextArenaListUpdateTime;
        private int nextTimeZoneStartAt;
        private bool isArenaActive;
        private int activeTimeZoneIndex;
        public Action OnChangeArenaSchedule;

        public ArenaScheduleController()
        {
            this.ActiveArenaInfo = new ArenaMenuInfo();
            this.NearestArenaInfo = new ArenaMenuInfo();
        }

        /// <summary>
        /// Callback for the pending UpdateArenaList call; a second call before completion replaces
        /// it, and it is cleared after running so it fires once.
        /// </summary>
        private Action UpdateArenaListFinished;

        public ArenaMenuInfo ActiveArenaInfo { get; private set; }
        public ArenaMenuInfo NearestArenaInfo { get; private set; }

        private DateTime NowDateTime
        {
            get { return G.gameDateTime.Now; }
        }

        public void UpdateArenaList(Action onFinished)
        {
            this.UpdateArenaListFinished = onFinished;
            this.RequestArenaList();
        }

        private void RequestArenaList()
        {
            var api = new ApiArenaList();
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA, this.ApiArenaListComplete, this.ApiArenaListError);

            WebRequestManager.WebRequest(api);
        }

        private void ApiArenaListComplete(ApiBase data)
        {
            var apiArena = data as ApiArenaList;
            this.arenas = apiArena.ApiResponse.Value.Arenas;

            this.UpdateActiveArenaData();

            if (this.UpdateArenaListFinished != null)
            {
                this.UpdateArenaListFinished();
                this.UpdateArenaListFinished = null;
            }
        }

        /// <summary>
        /// On failure the list becomes empty, so both infos clear and polling stops until a later
        /// fetch succeeds; the callback still runs.
        /// </summary>
        private void ApiArenaListError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            this.arenas = new List<ArenaInfo>();

            this.UpdateActiveArenaData();

            if (this.UpdateArenaListFinished != null)
            {
                this.UpdateArenaListFinished();
                this.UpdateArenaListFinished = null;
            }
        }

        /// <summary>
        /// Returns the first entry in list order whose [StartAt, EndAt) window, in Unix seconds,
        /// contains now.
        /// </summary>
        private ArenaInfo FindActiveArenaInfo()
        {
            var now = (int)NowDateTime.DateTimeToUnixTime();

            for (int i = 0; i < this.arenas.Count; i++)
            {
                var master = this.arenas[i];

                if (master.StartAt <= now && now < master.EndAt)
                {
                    return master;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the smallest StartAt strictly after now among entries that have not yet ended;
        /// with now at 1000 and starts at 1200 and 1500, the 1200 entry wins. Int32.MaxValue seeds
        /// the minimum so any real start beats it.
        /// </summary>
        private ArenaInfo FindNearestArenaInfo()
        {
            var now = (int)NowDateTime.DateTimeToUnixTime();
            var nextMin = TimeNotFound;
            var nextIndex = -1;

            for (int i = 0; i < this.arenas.Count; i++)
            {
                var master = this.arenas[i];

                if (master.EndAt < now)
                {
                    continue;
                }

                if (now < master.StartAt && master.StartAt < nextMin)
                {
                    nextMin = master.StartAt;
                    nextIndex = i;
                }
            }

            if (nextIndex == -1)
            {
                return null;
            }

            return this.arenas[nextIndex];
        }

        /// <summary>
        /// A running arena takes priority and clears the nearest info; otherwise the active info
        /// clears and the next upcoming entry fills the nearest info. Both Refresh calls run either
        /// way, so neither info keeps stale data.
        /// </summary>
        private bool UpdateActiveArenaData()
        {
            var hasChanged = false;

            var activeInfo = this.FindActiveArenaInfo();

            if (activeInfo != null)
            {
                if (this.ActiveArenaInfo.Refresh(activeInfo))
                {
                    hasChanged = true;
                }

                if (this.NearestArenaInfo.Refresh(null))
                {
                    hasChanged = true;
                }
            }
            else
            {
                if (this.ActiveArenaInfo.Refresh(null))
                {
                    hasChanged = true;
                }

                var nearestInfo = this.FindNearestArenaInfo();

                if (this.NearestArenaInfo.Refresh(nearestInfo))
                {
                    hasChanged = true;
                }
            }

            // The next re-evaluation is due 30 seconds after this one.
            this.nextArenaListUpdateTime = this.NowDateTime.AddSeconds(30);

            if (hasChanged)
            {
                // Message 20019 carries the active info's open-door flag and is sent only when
                // something changed.
                G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, (ushort)20019, this.ActiveArenaInfo.IsOpenDoor);
            }

            return hasChanged;
        }

        public void OnLateUpdate()
        {
            this.ObservationArenaSchedule();
        }

        private void ObservationArenaSchedule()
        {
            // There is nothing to watch before a list arrives, or after a failed fetch has emptied
            // it.
            if (this.arenas == null || this.arenas.Count == 0)
            {
                return;
            }

            if (this.nextArenaListUpdateTime < this.NowDateTime)
            {
                if (this.UpdateActiveArenaData())
                {
                    if (this.OnChangeArenaSchedule != null)
                    {
                        this.OnChangeArenaSchedule();
                    }
                }
            }
        }
    }
}
