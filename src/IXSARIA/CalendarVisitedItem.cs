/*
 * Serializable record of one calendar day: its visit status, start and end times, and display
 * state.
 */
namespace IXSARIA
{
    using System;

    [Serializable]
    public class CalendarVisitedItem
    {
        public ECalendarDayVisitedState stateVisited;
        public DateTime startDate;
        public DateTime endDate;
        public ECalendarDayState state;

        /// <summary>
        /// Defaults to waiting for a visit, the Normal state, and both times set to the current
        /// local time.
        /// </summary>
        public CalendarVisitedItem()
        {
            stateVisited = ECalendarDayVisitedState.Wait_Visited;
            startDate = DateTime.Now;
            endDate = DateTime.Now;
            state = ECalendarDayState.Normal;
        }

        public CalendarVisitedItem(ECalendarDayVisitedState i_StateVisited, DateTime i_StartDate, DateTime i_EndDate, ECalendarDayState i_State)
        {
            this.stateVisited = i_StateVisited;
            this.startDate = i_StartDate;
            this.endDate = i_EndDate;
            this.state = i_State;
        }
    }
}
