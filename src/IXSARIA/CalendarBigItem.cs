/*
 * Calendar day cell for the large reward. Init stores the 1-based day and fills the day title,
 * login, days-left and unlock texts for both the normal and available views. SetState shows the
 * view matching the day's state, and OnClaim hands the day to the calendar manager.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Localization;
    using Framework.UI;
    using GridBasedRunner;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CalendarBigItem : MonoBehaviour
    {
        public GameObject normalState;
        public GameObject collectedState;
        public GameObject availableState;
        public GameObject lostState;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI loginText;
        public TextMeshProUGUI counterDayLeftText;
        public TextMeshProUGUI unlockText;
        public TextMeshProUGUI availableTitleText;
        public TextMeshProUGUI availableLoginText;
        public TextMeshProUGUI availableCounterDayLeftText;
        public TextMeshProUGUI availableUnlockText;
        /// <summary>
        /// 1-based calendar day; OnClaim indexes listDayVisited with day - 1.
        /// </summary>
        private int day;

        public void Init(int day)
        {
            this.day = day;
            int numDays = Manager<CalendarManager>.Instance.config.numDays;
            int numDayClaimed = Manager<CalendarManager>.Instance.NumDayClaimed;
            this.titleText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Day").Replace("[x]", day.ToString());
            this.loginText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Login");
            // Days left is the configured day count minus days already claimed. For example, 7
            // days with 3 claimed shows 4. The value is fixed at Init and isn't refreshed by
            // SetState.
            this.counterDayLeftText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_DayLeft").Replace("[x]", (numDays - numDayClaimed).ToString());
            this.unlockText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Unlock_Alt");
            this.availableTitleText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Day").Replace("[x]", day.ToString());
            this.availableLoginText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Login");
            this.availableCounterDayLeftText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_DayLeft").Replace("[x]", (numDays - numDayClaimed).ToString());
            this.availableUnlockText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Unlock_Alt");
        }

        public void OnClaim()
        {
            // For user group 2, the day is marked Collected in the visited list and saved before
            // ClaimItem runs; other groups go straight to ClaimItem.
            if (Swrve.Instance.UserSwrveGroup == 2)
            {
                Manager<CalendarManager>.Instance.listDayVisited[day - 1].state = ECalendarDayState.Collected;
                Manager<CalendarManager>.Instance.SaveListVisitedDay();
            }
            Manager<CalendarManager>.Instance.ClaimItem(this.day);
        }

        public void SetState(ECalendarDayState state)
        {
            // Exactly one view is shown for each of the four listed states; any other state value
            // hides all four.
            this.normalState.SetActive(state == ECalendarDayState.Normal);
            this.collectedState.SetActive(state == ECalendarDayState.Collected);
            this.availableState.SetActive(state == ECalendarDayState.Available);
            this.lostState.SetActive(state == ECalendarDayState.Lost);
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
