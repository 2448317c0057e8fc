/*
 * Generic calendar day cell. Init gives the day number and reward icon to its state views,
 * SetState activates the one view matching the day's state, and OnClaim passes the 1-based day to
 * the calendar manager.
 */
namespace IXSARIA
{
    using Framework.Core;
    using Framework.Localization;
    using GridBasedRunner;
    using UnityEngine;

    public class CalendarItem : MonoBehaviour
    {
        public CalendarItemState normalState;
        public CalendarItemState collectedState;
        public CalendarItemState availableState;
        public CalendarItemState lostState;
        private int day;

        public void Init(int day, TextureReference icon)
        {
            this.day = day;
            // Only the normal, collected and available views get the label and icon; the lost view
            // shows whatever it already has.
            this.normalState.Init(day.ToString(), icon);
            this.collectedState.Init(day.ToString(), icon);
            this.availableState.Init(day.ToString(), icon);
        }

        public void OnClaim()
        {
            // Group 2 first marks listDayVisited[day - 1] Collected and saves; then every group
            // calls ClaimItem.
            if (Swrve.Instance.UserSwrveGroup == 2)
            {
                Framework.Manager<CalendarManager>.Instance.listDayVisited[day - 1].state = ECalendarDayState.Collected;
                Framework.Manager<CalendarManager>.Instance.SaveListVisitedDay();
            }
            Framework.Manager<CalendarManager>.Instance.ClaimItem(this.day);
        }

        public void SetState(ECalendarDayState state)
        {
            this.normalState.gameObject.SetActive(state == ECalendarDayState.Normal);
            this.collectedState.gameObject.SetActive(state == ECalendarDayState.Collected);
            this.availableState.gameObject.SetActive(state == ECalendarDayState.Available);
            this.lostState.gameObject.SetActive(state == ECalendarDayState.Lost);
        }

        public int Day
        {
            get
            {
                return this.day;
            }
        }
    }
}
