/*
 * Runs a daily-reward calendar in one of two modes, chosen by UserSwrveGroup. In Group A, progress
 * is a claim counter plus the last claim time: the next day opens at the first config.resetHour
 * after that claim, and once all config.numDays are claimed, Update restarts the cycle after the
 * next reset. In Group B, a saved list of numDays slots, each running from one reset hour to the
 * next, is re-checked against the session's opening time and the current time. Visited days turn
 * reward slots Available from the front and missed days turn them Lost from the back. Start must
 * run first because it loads the saved state, builds or restores the slots and sets nextReset,
 * which Update and the UI queries read. ClaimItem saves each claim, pays the matching
 * JusticeReward and raises OnDailyRewardAwarded.
 */
using Framework;
using Framework.Cheat;
using Framework.Core;
using Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class CalendarManager : Manager<CalendarManager>
    {
        /// <summary>
        /// Profile keys; the day-1 date is used for Group A's timing events and the visited list
        /// holds Group B's slots.
        /// </summary>
        private const string CALENDAR_LAST_DATE_CLAIMED = "calendarLastDateClaimed";
        private const string CALENDAR_NUM_DAY_CLAIMED = "calendarNumDayClaimed";
        private const string CALENDAR_DAY1_DATE_CLAIMED = "calendarDay1DateClaimed";
        private const string CALENDAR_LIST_VISITED_INFO = "calendarListVisitedInfo";

        public CalendarConfig config;
        /// <summary>
        /// Indexed by claimed day minus one. The last entry pays the final day only when every
        /// costume hero is collected; otherwise a matching entry from DailyHerosRewards is paid
        /// instead.
        /// </summary>
        public List<JusticeReward> DailyRewards;
        public List<JusticeReward> DailyHerosRewards;
        public event GenericEventHandler OnDailyRewardAwarded;


        /// <summary>
        /// Time of the last claim or reset. Group A derives nextReset from it, and a freshly built
        /// Group B list takes its first start from it.
        /// </summary>
        private System.DateTime lastDateClaimed;
        /// <summary>
        /// Claims in the current cycle. In Group A, days 1 to numDayClaimed count as Collected.
        /// </summary>
        private int numDayClaimed;
        /// <summary>
        /// In Group B this is the end of the day that contains now, the first day's start before
        /// the calendar starts, or default(DateTime) after its last day.
        /// </summary>
        private System.DateTime nextReset;
        private int unvalidDayGift;
        /// <summary>
        /// Group A only: reference time for the elapsed-hours buckets sent with later claims.
        /// </summary>
        private System.DateTime day1DateClaimed;
        /// <summary>
        /// When true, isAllCostumeHeroCollected is forced true, so the last day pays the final
        /// DailyRewards entry instead of a hero reward.
        /// </summary>
        public bool forceLastDayGoldx4 = false;
        private bool isAllCostumeHeroCollected;
        public bool IsAllCostumeHeroCollected { get { return isAllCostumeHeroCollected; } }
        /// <summary>
        /// Group B slots. When built here they are contiguous: each endDate equals the next
        /// startDate. stateVisited records attendance, and state records what the reward slot
        /// shows.
        /// </summary>
        public List<CalendarVisitedItem> listDayVisited = new List<CalendarVisitedItem>();
        private System.DateTime calendarCreationDate;
        private System.DateTime nextVisiteDate;
        /// <summary>
        /// Group B: set by FindNextResetDate and cleared when Update consumes the reset or a reset
        /// starts, so Update acts once per reset time.
        /// </summary>
        private bool isWaitToNextUpdate = false;
        public int NumDayClaimed { get { return numDayClaimed; } }
        public int fakeOpenAppDate;
        public System.DateTime NextReset { get { return nextReset; } }
        /// <summary>
        /// Time this session started. UpdateVisitedDay treats a slot that the span from here to now
        /// overlaps as visited; the cheats move it back to simulate an earlier opening.
        /// </summary>
        public System.DateTime openAppDate;
        private bool isWaitEndTimerGroupA = true;
        private void Start()
        {
            // Captured before any slot is evaluated, because UpdateVisitedDay compares every slot
            // against it.
            openAppDate = System.DateTime.Now;
            if (Preference.ActiveProfile.HasKey(CALENDAR_LAST_DATE_CLAIMED))
            {
                lastDateClaimed = Preference.ActiveProfile.GetValue<System.DateTime>(CALENDAR_LAST_DATE_CLAIMED);
            }
            else
            {
                // With no saved claim, the last claim is set to a day ago so the first day opens
                // at once. At 10:00 with resetHour 5, the claim becomes yesterday 10:00. Group A's
                // nextReset becomes today 05:00, which is already past, and Group B's first slot
                // runs from today 05:00 to tomorrow 05:00.
                lastDateClaimed = System.DateTime.Now;
                lastDateClaimed = lastDateClaimed.AddDays(-1);
            }

            if (Preference.ActiveProfile.HasKey(CALENDAR_NUM_DAY_CLAIMED))
            {
                numDayClaimed = Preference.ActiveProfile.GetValue<int>(CALENDAR_NUM_DAY_CLAIMED);
            }
            else
            {
                numDayClaimed = 0;
            }

            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_A)
            {
                if (Preference.ActiveProfile.HasKey(CALENDAR_DAY1_DATE_CLAIMED))
                {
                    day1DateClaimed = Preference.ActiveProfile.GetValue<System.DateTime>(CALENDAR_DAY1_DATE_CLAIMED);
                }
                else
                {
                    // Fallback when no day-1 date was saved; this session-start value is what
                    // SwrveSendEventDay stores when day 1 is claimed.
                    day1DateClaimed = System.DateTime.Now;
                }
            }

            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                // Must follow the loading of lastDateClaimed above, since a newly built list
                // starts from it.
                InitVisitedDay();
            }

            // Decides whether the last day pays a costume hero or the final DailyRewards entry;
            // forceLastDayGoldx4 skips the UserManager check.
            isAllCostumeHeroCollected = forceLastDayGoldx4 ? true : Manager<UserManager>.Instance.IsCollectAllPendingBlindBagHeros();
            SetNextReset();
        }

        /// <summary>
        /// Returns true if a day is available
        /// </summary>
        /// <returns></returns>
        public bool IsDayAvailible()
        {
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (listDayVisited[i].state == ECalendarDayState.Available)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the end date of the last day lost
        /// </summary>
        /// <returns></returns>
        public bool LastDateLost(out System.DateTime date)
        {
            date = new System.DateTime();
            // Scans from the end, so the result is the end of the latest Unvisited day. When no
            // day was missed, date stays default(DateTime) and false is returned.
            for (int i = listDayVisited.Count - 1; i >= 0; i--)
            {
                if (listDayVisited[i].stateVisited == ECalendarDayVisitedState.Unvisited)
                {
                    date = listDayVisited[i].endDate;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns a number of days lost
        /// </summary>
        /// <returns></returns>
        public int NumDayLost()
        {
            int calc = 0;
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (listDayVisited[i].stateVisited == ECalendarDayVisitedState.Unvisited)
                {
                    calc++;
                }
            }
            return calc;
        }

        /// <summary>
        /// Returns a number of visited day 
        /// </summary>
        /// <returns></returns>
        public int NumDayVisited()
        {
            // Days still Wait_Visited count in neither total, so NumDayLost plus NumDayVisited
            // equals the list size only once every day is decided.
            int calc = 0;
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (listDayVisited[i].stateVisited == ECalendarDayVisitedState.Visited)
                {
                    calc++;
                }
            }
            return calc;
        }

        /// <summary>
        /// Rebuild the list of visited days
        /// </summary>
        public void ResetVisitedDay()
        {
            // Unlike InitVisitedDay, this ignores any saved list. Callers set lastDateClaimed to
            // now first, so a rebuild at 10:00 with resetHour 5 gives a first slot from tomorrow
            // 05:00 to the next day's 05:00.
            listDayVisited = new List<CalendarVisitedItem>();
            CreateCalendarCreationDate();
            // Slot i covers creation plus i days up to creation plus i + 1 days, each bound at
            // resetHour.
            System.DateTime calendarDate = new System.DateTime(calendarCreationDate.Year, calendarCreationDate.Month, calendarCreationDate.Day, config.resetHour, 0, 0);
            for (int i = 0; i < config.numDays; i++)
            {
                CalendarVisitedItem item = new CalendarVisitedItem();
                item.stateVisited = ECalendarDayVisitedState.Wait_Visited;
                item.state = ECalendarDayState.Normal;
                item.startDate = new System.DateTime(calendarDate.Year, calendarDate.Month, calendarDate.Day, config.resetHour, 0, 0);
                calendarDate = calendarDate.AddDays(1);
                item.endDate = new System.DateTime(calendarDate.Year, calendarDate.Month, calendarDate.Day, config.resetHour, 0, 0);
                listDayVisited.Add(item);
            }

            // Also saves the list and sets nextReset, or restarts the cycle if the list has
            // already ended.
            UpdateVisitedDay();
        }


        /// <summary>
        /// Initialize a visited day
        /// </summary>
        public void InitVisitedDay()
        {
            listDayVisited = new List<CalendarVisitedItem>();

            if (Preference.ActiveProfile.HasKey(CALENDAR_LIST_VISITED_INFO))
            {
                listDayVisited = Preference.ActiveProfile.GetValue<List<CalendarVisitedItem>>(CALENDAR_LIST_VISITED_INFO);
                // A saved list is used unchanged; it needs at least one slot, and its first start
                // becomes calendarCreationDate.
                calendarCreationDate = listDayVisited[0].startDate;
            }
            else
            {
                // With nothing saved, the slots are built the same way as in ResetVisitedDay.
                CreateCalendarCreationDate();
                System.DateTime calendarDate = new System.DateTime(calendarCreationDate.Year, calendarCreationDate.Month, calendarCreationDate.Day, config.resetHour, 0, 0);
                for (int i = 0; i < config.numDays; i++)
                {
                    CalendarVisitedItem item = new CalendarVisitedItem();
                    item.stateVisited = ECalendarDayVisitedState.Wait_Visited;
                    item.state = ECalendarDayState.Normal;
                    item.startDate = new System.DateTime(calendarDate.Year, calendarDate.Month, calendarDate.Day, config.resetHour, 0, 0);
                    calendarDate = calendarDate.AddDays(1);
                    item.endDate = new System.DateTime(calendarDate.Year, calendarDate.Month, calendarDate.Day, config.resetHour, 0, 0);
                    listDayVisited.Add(item);
                }
            }

            UpdateVisitedDay();
        }

        /// <summary>
        /// Compute the calendar creation date
        /// </summary>
        void CreateCalendarCreationDate()
        {
            // Picks the first reset-hour moment strictly after lastDateClaimed. With resetHour 5,
            // 03:00 gives 05:00 the same day, while 05:00 or 10:00 gives 05:00 the next day.
            System.DateTime date = new System.DateTime(lastDateClaimed.Year, lastDateClaimed.Month, lastDateClaimed.Day, config.resetHour, 0, 0);
            if (lastDateClaimed < date)
            {
                calendarCreationDate = date;
            }
            else
            {
                calendarCreationDate = date.AddDays(1);
            }
        }

        /// <summary>
        /// Returns true if the Visited calendar is ended
        /// </summary>
        /// <returns></returns>
        private bool IsVisitedCalendarEnd()
        {
            // Ended means the last slot is decided (Visited or Unvisited) and its end is not in
            // the future; an undecided last slot keeps the calendar running. The list must not be
            // empty.
            if (listDayVisited[listDayVisited.Count - 1].stateVisited == ECalendarDayVisitedState.Wait_Visited)
                return false;

            if (listDayVisited[listDayVisited.Count - 1].endDate > System.DateTime.Now)
                return false;

            return true;
        }

        /// <summary>
        /// Update the state of the visited days
        /// </summary>
        void UpdateVisitedDay()
        {
            // Only slots still Wait_Visited are judged, so earlier decisions stick. A slot the
            // span from openAppDate to now overlaps becomes Visited; one that ended before this
            // session opened becomes Unvisited.
            System.DateTime now = System.DateTime.Now;
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (listDayVisited[i].stateVisited == ECalendarDayVisitedState.Wait_Visited)
                {
                    if (openAppDate >= listDayVisited[i].startDate && openAppDate < listDayVisited[i].endDate  // app opened during this day
                        && now > listDayVisited[i].startDate && now <= listDayVisited[i].endDate)
                    {
                        listDayVisited[i].stateVisited = ECalendarDayVisitedState.Visited;
                        // Reward flags move by position, not by slot. Example with a saved 7-day
                        // list, opened in day 3 after missing days 1 and 2: those two become
                        // Unvisited, so slots 7 and 6 turn Lost. Day 3 is Visited, so slot 1 turns
                        // Available, and the scan stops at day 4.
                        AddAvailableState();

                    }
                    else
                    if (openAppDate < listDayVisited[i].startDate && openAppDate < listDayVisited[i].endDate //open app on previous day
                        && now >= listDayVisited[i].startDate && now <= listDayVisited[i].endDate ) 
                    {
                        listDayVisited[i].stateVisited = ECalendarDayVisitedState.Visited;
                        AddAvailableState();
                    }
                    else
                    if (openAppDate >= listDayVisited[i].startDate && openAppDate <= listDayVisited[i].endDate    // miss day
                        && now > listDayVisited[i].startDate && now > listDayVisited[i].endDate)
                    {
                        listDayVisited[i].stateVisited = ECalendarDayVisitedState.Visited;
                        AddAvailableState();
                    }
                    else
                    if (openAppDate < listDayVisited[i].startDate && openAppDate < listDayVisited[i].endDate   // miss multi day
                         && now > listDayVisited[i].startDate && now > listDayVisited[i].endDate)
                    {
                        listDayVisited[i].stateVisited = ECalendarDayVisitedState.Visited;
                        AddAvailableState();
                    }
                    else
                    if (openAppDate > listDayVisited[i].startDate && openAppDate > listDayVisited[i].endDate    // day already passed
                        && now > listDayVisited[i].startDate && now > listDayVisited[i].endDate)
                    {
                        listDayVisited[i].stateVisited = ECalendarDayVisitedState.Unvisited;
                        AddLostState();
                    }
                    else
                    if (openAppDate < listDayVisited[i].startDate && openAppDate < listDayVisited[i].endDate   // next day
                   && now < listDayVisited[i].startDate && now < listDayVisited[i].endDate)
                    {
                        // Later slots start later still, so none of them can be decided yet.
                        break;
                    }
                }
            }

            // A finished list starts a new cycle through ResetCalendar, which rebuilds the slots
            // from now. Otherwise the updated states are saved and nextReset moves to the end of
            // the current day.
            if (IsVisitedCalendarEnd())
            {
                ResetCalendar();
            }
            else
            {
                SaveListVisitedDay();
                SetNextReset();
            }
        }

        /// <summary>
        /// Add a lost state
        /// </summary>
        void AddLostState()
        {
            // Takes reward slots from the end, so a missed day removes the last remaining reward
            // rather than its own. With no Normal slot left, nothing changes.
            for (int i = listDayVisited.Count - 1; i >= 0; i--)
            {
                if (listDayVisited[i].state == ECalendarDayState.Normal)
                {
                    listDayVisited[i].state = ECalendarDayState.Lost;
                    break;
                }
            }
        }

        /// <summary>
        /// Add a Available state
        /// </summary>
        void AddAvailableState()
        {
            // Unlocks rewards in order from the first slot, whichever day was visited. With no
            // Normal slot left, nothing changes.
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (listDayVisited[i].state == ECalendarDayState.Normal)
                {
                    listDayVisited[i].state = ECalendarDayState.Available;
                    break;
                }
            }
        }

        /// <summary>
        /// Save the list visited day
        /// </summary>
        public void SaveListVisitedDay()
        {
            // Writes the whole list and flushes the profile straight away.
            Preference.ActiveProfile.SetValue(CALENDAR_LIST_VISITED_INFO, listDayVisited);
            Preference.Save();
        }


        /// <summary>
        /// Returns a next reset day
        /// </summary>
        /// <param name="dateOut"></param>
        /// <returns></returns>
        bool FindNextResetDate(out System.DateTime dateOut)
        {

            System.DateTime actuelDate = System.DateTime.Now;
            dateOut = new System.DateTime();

            // isWaitToNextUpdate is set when a day contains now, or when the calendar has not
            // started yet, as after a restart: then dateOut is the first day's start. After the
            // last day dateOut stays default(DateTime) and the flag is unchanged.
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                if (actuelDate <= listDayVisited[i].endDate)
                {
                    isWaitToNextUpdate = true;
                    // At 06:00 inside a slot running 05:00 to 05:00, the result is tomorrow 05:00.
                    // At 03:00 before a list starting at 05:00, it is today's 05:00.
                    dateOut = actuelDate < listDayVisited[i].startDate ? listDayVisited[i].startDate : listDayVisited[i].endDate;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Return position in calendar 
        /// </summary>
        /// <returns></returns>
        public float GetPositionInCalendar()
        {
            // Fractional day index measured from the first slot's start. With 7 days, 36 hours in
            // gives 2160 / 10080 × 7 = 1.5. Returns -1 before the start and -2 after the end.
            // Indexing numDays - 1 needs the list to hold at least numDays slots.
            System.DateTime calendarStartDate = listDayVisited[0].startDate;
            System.DateTime calendarEndDate = listDayVisited[config.numDays - 1].endDate;
            System.DateTime calendarDate = System.DateTime.Now;
            if (calendarDate >= calendarStartDate && calendarDate <= calendarEndDate)
            {

                float number = (float)(calendarEndDate - calendarStartDate).TotalMinutes;
                float result = (float)(calendarDate - calendarStartDate).TotalMinutes;

                return (result / number) * config.numDays;
            }
            else if (calendarDate < calendarStartDate)
            {
                return -1.0f;
            }
            else
            {
                return -2.0f;
            }
        }


        /// <summary>
        /// Returns true the Daily Gift Screen is available
        /// </summary>
        /// <returns></returns>
        public bool MustShowDailyGiftScreen()
        {
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                // Group B: true when any slot is left Available, wherever it sits.
                for (int i = 0; i < listDayVisited.Count; i++)
                {
                    if (listDayVisited[i].state == ECalendarDayState.Available)
                    {
                        return true;
                    }
                }
            }

            else
            {
                // Group A: only day numDayClaimed + 1 matters, and only if it is within numDays.
                // So the screen shows once nextReset has passed, and after every day is claimed it
                // stays false until Reset.
                for (int i = 0; i < config.numDays; i++)
                {
                    if (i + 1 <= numDayClaimed)
                    {
                        continue;
                    }

                    if (i + 1 == (numDayClaimed + 1))
                    {
                        if (System.DateTime.Now >= nextReset)
                            return true;
                    }
                }
            }

            return false;
        }

        private void Update()
        {

            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {

                // Waits for the end of the current day, or the start of the first. If that was the
                // end of the last day and no reward is left Available, the cycle restarts.
                // Otherwise the days are re-evaluated, which also finds the next reset.
                if (isWaitToNextUpdate && System.DateTime.Now > nextReset)
                {

                    if (nextReset == listDayVisited[config.numDays - 1].endDate && !IsDayAvailible())
                    {
                        numDayClaimed = 0;
                        Reset();

                        Preference.ActiveProfile.SetValue(CALENDAR_NUM_DAY_CLAIMED, numDayClaimed);
                        Preference.Save();
                    }
                    else
                    {
                        isWaitToNextUpdate = false;
                        UpdateVisitedDay();
                    }
                }
            }
            else
            {

                // Group A: after the final claim the counter sits at numDays. Once the next reset
                // hour passes, Reset zeroes it, and day 1 then opens at the reset hour after that.
                if (numDayClaimed == config.numDays && System.DateTime.Now > nextReset)
                {
                    Reset();
                }
            }

        }

        [Cheat("Open DailyGiftScreen", KeyCode.N)]
        public static void CheatOpenDailyGiftScreen()
        {
            UIManager.ShowView<DailyGiftScreen>(ViewLayers.Modal);
        }

        [Cheat("UnLock the next Item Calendar (Group A)", KeyCode.M)]
        public static void UnlockNextItemCalendar()
        {
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
                return;

            // With all days claimed, moving nextReset an hour back lets Update run Reset on the
            // next frame.
            if (Manager<CalendarManager>.Instance.numDayClaimed >= Manager<CalendarManager>.Instance.config.numDays)
            {
                Manager<CalendarManager>.Instance.nextReset = System.DateTime.Now.AddHours(-1);
            }
            else
            {
                // Otherwise the stored claim moves to yesterday midnight. nextReset, already in
                // the past, opens the next day at once, and the saved claim time keeps it open
                // after a restart.
                Manager<CalendarManager>.Instance.nextReset = System.DateTime.Today.AddDays(-1);
                Manager<CalendarManager>.Instance.lastDateClaimed = Manager<CalendarManager>.Instance.nextReset;
                Preference.ActiveProfile.SetValue(CALENDAR_LAST_DATE_CLAIMED, Manager<CalendarManager>.Instance.lastDateClaimed);
                Preference.Save();
            }
        }

        [Cheat("Reset Calendar", KeyCode.R)]
        public static void ResetCalendar()
        {
            // Also called by UpdateVisitedDay when the list has ended. Clearing the wait flag
            // stops Update from acting on nextReset until the rebuilt list sets it again.
            Manager<CalendarManager>.Instance.isWaitToNextUpdate = false;
            Manager<CalendarManager>.Instance.lastDateClaimed = System.DateTime.Now;
            Preference.ActiveProfile.SetValue(CALENDAR_LAST_DATE_CLAIMED, Manager<CalendarManager>.Instance.lastDateClaimed);


            // For Group B this pass still reads the old list; the re-evaluation inside
            // ResetVisitedDay sets nextReset again from the new one.
            Manager<CalendarManager>.Instance.SetNextReset();
            Manager<CalendarManager>.Instance.numDayClaimed = 0;
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                Manager<CalendarManager>.Instance.ResetVisitedDay();
            }

            Manager<CalendarManager>.Instance.ResetLastDayItem();


            Preference.ActiveProfile.SetValue(CALENDAR_NUM_DAY_CLAIMED, Manager<CalendarManager>.Instance.numDayClaimed);

            Preference.Save();

            // Unlike Reset, listeners are told only while a DailyGiftScreen instance exists.
            if (UIManager.GetInstance<DailyGiftScreen>() != null)
            {
                if (Manager<CalendarManager>.Instance.OnDailyRewardAwarded != null)
                {
                    Manager<CalendarManager>.Instance.OnDailyRewardAwarded();
                }
            }

        }

        [Cheat("Pass 1 day Item Calendar (Group B)", KeyCode.J)]
        public static void FakeOneChangeDate()
        {
            if (Swrve.Instance.UserSwrveGroup != (int)EGroupAb.Group_B)
                return;

            // Simulates one day passing: every slot moves a day earlier and openAppDate becomes
            // ten minutes ago. The slot that came next then normally contains both times and is
            // judged Visited.
            int age = 1;
            Manager<CalendarManager>.Instance.calendarCreationDate = Manager<CalendarManager>.Instance.calendarCreationDate.AddDays(-age);
            Manager<CalendarManager>.Instance.openAppDate = System.DateTime.Now.AddMinutes(-10);

            for (int i = 0; i < Manager<CalendarManager>.Instance.listDayVisited.Count; i++)
            {
                Manager<CalendarManager>.Instance.listDayVisited[i].startDate = Manager<CalendarManager>.Instance.listDayVisited[i].startDate.AddDays(-age);
                Manager<CalendarManager>.Instance.listDayVisited[i].endDate = Manager<CalendarManager>.Instance.listDayVisited[i].endDate.AddDays(-age);
            }

            Manager<CalendarManager>.Instance.UpdateVisitedDay();

            if (UIManager.GetInstance<DailyGiftScreen>() != null)
            {
                if (Manager<CalendarManager>.Instance.OnDailyRewardAwarded != null)
                {
                    Manager<CalendarManager>.Instance.OnDailyRewardAwarded();
                }
            }

            Manager<CalendarManager>.Instance.SaveListVisitedDay();
            Manager<CalendarManager>.Instance.DebugInfo();

        }

        [Cheat("Pass 2 days Item Calendar (Group B)", KeyCode.L)]
        public static void FakeChangeDate()
        {
            if (Swrve.Instance.UserSwrveGroup != (int)EGroupAb.Group_B)
                return;

            // With a two-day shift, the slot in between normally ended before openAppDate, so it
            // is judged Unvisited and one reward turns Lost.
            int age = 2;
            Manager<CalendarManager>.Instance.calendarCreationDate = Manager<CalendarManager>.Instance.calendarCreationDate.AddDays(-age);
            Manager<CalendarManager>.Instance.openAppDate = System.DateTime.Now.AddMinutes(-10);

            for (int i = 0; i < Manager<CalendarManager>.Instance.listDayVisited.Count; i++)
            {
                Manager<CalendarManager>.Instance.listDayVisited[i].startDate = Manager<CalendarManager>.Instance.listDayVisited[i].startDate.AddDays(-age);
                Manager<CalendarManager>.Instance.listDayVisited[i].endDate = Manager<CalendarManager>.Instance.listDayVisited[i].endDate.AddDays(-age);
            }

            Manager<CalendarManager>.Instance.UpdateVisitedDay();

            if (UIManager.GetInstance<DailyGiftScreen>() != null)
            {
                if (Manager<CalendarManager>.Instance.OnDailyRewardAwarded != null)
                {
                    Manager<CalendarManager>.Instance.OnDailyRewardAwarded();
                }
            }

            Manager<CalendarManager>.Instance.SaveListVisitedDay();
            Manager<CalendarManager>.Instance.DebugInfo();

        }

        [Cheat("Pass 7 days Item Calendar (Group B)", KeyCode.K)]
        public static void FakeChangeAllDate()
        {
            if (Swrve.Instance.UserSwrveGroup != (int)EGroupAb.Group_B)
                return;

            ResetCalendar();

            // Whole days from now to the rebuilt list's end, truncated. A 7-day list ending 7.8
            // days away gives 7, which leaves its last slot ending 0.8 days from now.
            int age = (int)(Manager<CalendarManager>.Instance.listDayVisited[Manager<CalendarManager>.Instance.config.numDays - 1].endDate - System.DateTime.Now).TotalDays;
            Manager<CalendarManager>.Instance.calendarCreationDate = Manager<CalendarManager>.Instance.calendarCreationDate.AddDays(-age);
            // openAppDate goes to the shifted first start, so slots up to the present are judged
            // Visited and Available rewards fill from the front.
            Manager<CalendarManager>.Instance.openAppDate = Manager<CalendarManager>.Instance.listDayVisited[0].startDate.AddDays(-age);

            for (int i = 0; i < Manager<CalendarManager>.Instance.listDayVisited.Count; i++)
            {
                Manager<CalendarManager>.Instance.listDayVisited[i].startDate = Manager<CalendarManager>.Instance.listDayVisited[i].startDate.AddDays(-age);
                Manager<CalendarManager>.Instance.listDayVisited[i].endDate = Manager<CalendarManager>.Instance.listDayVisited[i].endDate.AddDays(-age);
            }

            Manager<CalendarManager>.Instance.UpdateVisitedDay();

            if (UIManager.GetInstance<DailyGiftScreen>() != null)
            {
                if (Manager<CalendarManager>.Instance.OnDailyRewardAwarded != null)
                {
                    Manager<CalendarManager>.Instance.OnDailyRewardAwarded();
                }
            }

            Manager<CalendarManager>.Instance.SaveListVisitedDay();
            Manager<CalendarManager>.Instance.DebugInfo();

        }

        /// <summary>
        /// Logs one line per slot, with its index and stateVisited, as a single message.
        /// </summary>
        public void DebugInfo()
        {
            string info = string.Empty;
            for (int i = 0; i < listDayVisited.Count; i++)
            {
                info += i.ToString() + ": state = " + listDayVisited[i].stateVisited.ToString() + "\n";
            }

            Debug.Log(info);

        }

        /// <summary>
        /// Restarts the cycle from now and always notifies listeners. At 10:00 with resetHour 5,
        /// Group A's day 1 opens tomorrow at 05:00. For Group B, the rebuilt list sets nextReset
        /// again after this first SetNextReset.
        /// </summary>
        public void Reset()
        {
            isWaitToNextUpdate = false;
            lastDateClaimed = System.DateTime.Now;
            Preference.ActiveProfile.SetValue(CALENDAR_LAST_DATE_CLAIMED, lastDateClaimed);
            SetNextReset();
            ResetValue();

            if (OnDailyRewardAwarded != null)
            {
                OnDailyRewardAwarded();
            }
        }

        /// <summary>
        /// Zeroes and saves the counter, rebuilds the Group B slots and lets ResetLastDayItem pick
        /// the next pending hero.
        /// </summary>
        private void ResetValue()
        {
            numDayClaimed = 0;
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                ResetVisitedDay();
            }

            ResetLastDayItem();

            Preference.ActiveProfile.SetValue(CALENDAR_NUM_DAY_CLAIMED, numDayClaimed);

            Preference.Save();

        }

        /// <summary>
        /// Builds a label from the day number and the whole hours since day1DateClaimed. Claiming
        /// day 3 thirty hours in gives time-to-reward-3.25-48h. Hours are truncated, so 24.9 counts
        /// as 24; negative hours add no suffix.
        /// </summary>
        private string GetRewardEslapedTimeGroupA(int day)
        {
            System.TimeSpan elapsedSinceClaim = System.DateTime.Now - day1DateClaimed;
            int hours = (int)elapsedSinceClaim.TotalHours;
            string playerScenario = string.Empty;

            playerScenario = "time-to-reward-" + day.ToString();
            if (hours >= 0 && hours <= 24)
            {
                playerScenario += ".0-24h";
            }
            else if (hours >= 25 && hours <= 48)
            {
                playerScenario += ".25-48h";
            }
            else if (hours >= 49 && hours <= 72)
            {
                playerScenario += ".49-72h";
            }
            else if (hours >= 73 && hours <= 96)
            {
                playerScenario += ".73-96h";
            }
            else if (hours >= 97 && hours <= 120)
            {
                playerScenario += ".97-120h";
            }
            else if (hours >= 121 && hours <= 144)
            {
                playerScenario += ".121-144h";
            }
            else if (hours >= 145 && hours <= 168)
            {
                playerScenario += ".145-168h";
            }
            else if (hours >= 169 && hours <= 240)
            {
                playerScenario += ".169-240h";
            }
            else if (hours >= 241 && hours <= 480)
            {
                playerScenario += ".241-480h";
            }
            else if (hours >= 481)
            {
                playerScenario += ".481h+";
            }
            return playerScenario;
        }

        private void SwrveSendEventDay(int day)
        {
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_A)
            {

                Swrve.Instance.SendEvent("daily_calendar_a_non_punitive.claimed_rewards." + day.ToString() + "-7");
                if (day == 1)
                {
                    // The stored reference is the value loaded or set in Start, not the moment of
                    // this claim.
                    Preference.ActiveProfile.SetValue(CALENDAR_DAY1_DATE_CLAIMED, day1DateClaimed);
                    Preference.Save();
                }
                else if (1 <= numDayClaimed)
                {
                    if (day1DateClaimed < System.DateTime.Now)
                        Swrve.Instance.SendEvent("daily_calendar_a_non_punitive." + GetRewardEslapedTimeGroupA(day));
                }

            }

            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                Swrve.Instance.SendEvent("daily_calendar_b_punitive.claimed_rewards." + day.ToString() + "-7");

                // Turns the fractional position into a 1-based day. 1.5 becomes 2, exactly 7.0 or
                // -2 (after the end) become 7, and -1 (before the start) becomes 0.
                int value = (int)GetPositionInCalendar();
                value = (value == 7 || value == -2) ? 7 : value + 1;
                Swrve.Instance.SendEvent("daily_calendar_b_punitive.rewarded_day.day" + value.ToString());
            }

        }

        public ECalendarDayState GetDayState(int day)
        {

            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {

                // Group B reads the slot's state; day is 1-based and must fall within the list.
                return listDayVisited[day - 1].state;
            }

            // Group A derives the state from the counter. With 2 claimed, days 1 and 2 are
            // Collected, day 3 is Available once nextReset has passed, and every other day is
            // Normal.
            if (day <= numDayClaimed)
            {
                return ECalendarDayState.Collected;
            }


            if (day == (numDayClaimed + 1))
            {
                if (System.DateTime.Now >= nextReset)
                    return ECalendarDayState.Available;
            }

            return ECalendarDayState.Normal;
        }

        /// <summary>
        /// Returns a JusticeReward with the same hero's costume
        /// </summary>
        /// <returns></returns>
        private JusticeReward GetRewardHero()
        {
            // Returns the first hero reward whose first character's hero has a costume with the
            // pending blind-bag hero's Id, or null when none matches. Each entry needs at least
            // one character.
            for (int i = 0; i < DailyHerosRewards.Count; i++)
            {
                GridBasedRunner.Hero hero = DailyHerosRewards[i].bbReward.characters[0].hero;
                for (int y = 0; y < hero.Costumes.Count; y++)
                {
                    if (hero.Costumes[y].Id.Equals(Manager<UserManager>.Instance.PendingBlindBagHeros.Id))
                    {
                        return DailyHerosRewards[i];
                    }
                }
            }
            return null;
        }

        public void ClaimItem(int day)
        {

            // The claim time and the counter are saved and flushed before any UI or reward work.
            // The counter rises in both groups, but Group B chooses its reward by the day
            // argument.
            lastDateClaimed = System.DateTime.Now;
            Preference.ActiveProfile.SetValue(CALENDAR_LAST_DATE_CLAIMED, lastDateClaimed);
            numDayClaimed++;
            Preference.ActiveProfile.SetValue(CALENDAR_NUM_DAY_CLAIMED, numDayClaimed);
            Preference.Save();

            Swrve.Instance.SendEvent("daily_rewards.ab_test_enter_point");

            if (UIManager.GetInstance<DailyGiftScreen>() != null)
            {
                if (Swrve.Instance.UserSwrveGroup != (int)EGroupAb.Group_B)
                {
                    UIManager.CloseAllViewOfType<DailyGiftScreen>();
                }
                else
                {
                    // Group B keeps the screen open while a slot is still Available and recomputes
                    // nextReset.
                    if (!MustShowDailyGiftScreen())
                        UIManager.CloseAllViewOfType<DailyGiftScreen>();

                    SetNextReset();
                }
            }

            if (Swrve.Instance.UserSwrveGroup != (int)EGroupAb.Group_B)
            {
                // Group A pays by counter: after the third claim numDayClaimed is 3 and
                // DailyRewards[2] is paid. The final day goes to the last-day branch instead.
                if (numDayClaimed < config.numDays)
                {
                    SetNextReset();
                    SwrveSendEventDay(day);
                    DailyRewards[numDayClaimed - 1].Award();
                }

                if (numDayClaimed >= config.numDays)
                {
                    SetNextReset();
                    SwrveSendEventDay(day);
                    GetRewardLastDay(false);

                    // isWaitEndTimerGroupA is private and only set at its declaration, so this
                    // branch does not run. The counter stays at numDays until Update's reset
                    // starts the next cycle.
                    if (!isWaitEndTimerGroupA)
                    {
                        ResetLastDayItem();
                        numDayClaimed = 0;
                        Preference.ActiveProfile.SetValue(CALENDAR_NUM_DAY_CLAIMED, numDayClaimed);
                        Preference.Save();
                    }

                }
            }
            else
            {
                // Group B pays by the day passed in. Days below numDays take DailyRewards[day -
                // 1]; the last day also switches to a new pending hero after paying a hero reward.
                if (day < config.numDays)
                {
                    SwrveSendEventDay(day);
                    DailyRewards[day - 1].Award();
                }

                if (day >= config.numDays)
                {
                    SwrveSendEventDay(day);
                    GetRewardLastDay(true);
                }
            }

            if (OnDailyRewardAwarded != null)
            {
                OnDailyRewardAwarded();
            }
        }

        private void ResetLastDayItem()
        {
            // Re-checks whether every costume hero is collected. While some are not, UserManager
            // changes the pending hero that the last day's reward is matched against.
            Manager<CalendarManager>.Instance.isAllCostumeHeroCollected = forceLastDayGoldx4 ? true : Manager<UserManager>.Instance.IsCollectAllPendingBlindBagHeros();
            if (!Manager<CalendarManager>.Instance.isAllCostumeHeroCollected)
            {
                Manager<UserManager>.Instance.ChangePendingBlindBagHeros();
            }
        }

        private void GetRewardLastDay(bool isChangeHero)
        {
            // While the collection is incomplete, pays the hero reward matching the pending hero,
            // and nothing if none matches. Once it is complete, pays the final DailyRewards entry.
            if (!Manager<CalendarManager>.Instance.isAllCostumeHeroCollected)
            {
                JusticeReward reward = GetRewardHero();

                if (reward != null)
                {
                    reward.Award();

                    if (isChangeHero)
                    {
                        ResetLastDayItem();
                    }
                }
            }
            else
            {
                DailyRewards[config.numDays - 1].Award();
            }
        }

        /// <summary>
        /// Set the next reset date
        /// </summary>
        private void SetNextReset()
        {
            if (Swrve.Instance.UserSwrveGroup == (int)EGroupAb.Group_B)
            {
                // Group B: the end of the day that contains now, or the start of the first day.
                FindNextResetDate(out nextReset);
            }
            else
            {
                // Same first-reset-hour-after rule as CreateCalendarCreationDate, applied to the
                // last claim: a claim at 10:00 with resetHour 5 opens the next day tomorrow at
                // 05:00.
                System.DateTime date = new System.DateTime(lastDateClaimed.Year, lastDateClaimed.Month, lastDateClaimed.Day, config.resetHour, 0, 0);
                if (lastDateClaimed < date)
                {
                    nextReset = date;
                }
                else
                {
                    nextReset = date.AddDays(1);
                }
            }


        }

        /// <summary>
        /// Returns the time left until the next reset
        /// </summary>
        /// <returns></returns>
        public System.TimeSpan GetTimeToNextReset()
        {
            // Clamped at zero once nextReset has passed. After Group B's last slot, nextReset is
            // default(DateTime), which also yields zero.
            if (nextReset < System.DateTime.Now)
            {
                return System.TimeSpan.Zero;
            }
            else
            {
                return nextReset - System.DateTime.Now;
            }
        }
    }
}
