/*
 * Calendar day cell whose reward is the user's pending blind-bag hero. Init stores the 1-based
 * day, makes sure a pending hero is set, copies its icon into all four state images and fills the
 * texts for the normal and available views. SetState shows the matching view and, if the pending
 * hero has changed since it was last assigned, reloads the icons so the cell follows the user
 * manager. OnClaim hands the day to the calendar manager.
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

    public class CalendarHeroItem : MonoBehaviour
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
        /// Last pending hero assigned to this cell; SetState compares it by reference with the user
        /// manager's current one.
        /// </summary>
        private GridBasedRunner.iUnlockable unlockable;
        public RawImage icon;
        public RawImage iconAvailable;
        public RawImage iconLock;
        public RawImage iconCollected;
        /// <summary>
        /// 1-based day number set by Init.
        /// </summary>
        private int day;

        public GridBasedRunner.iUnlockable Unlockable
        {
            get { return unlockable; }
            set { unlockable = value; }
        }

        public void Init(int day)
        {
            this.day = day;
            int numDays = Manager<CalendarManager>.Instance.config.numDays;
            int numDayClaimed = Manager<CalendarManager>.Instance.NumDayClaimed;

            // If no pending hero is set yet, ChangePendingBlindBagHeros is called first so the
            // icon lookup below has an unlockable to read.
            if(Manager<UserManager>.Instance.PendingBlindBagHeros == null)
            {
                Manager<UserManager>.Instance.ChangePendingBlindBagHeros();
            }

            Unlockable = Manager<UserManager>.Instance.PendingBlindBagHeros;

            icon.texture = unlockable.GetIcon;
            iconAvailable.texture = unlockable.GetIcon;
            iconLock.texture = unlockable.GetIcon;
            iconCollected.texture = unlockable.GetIcon;

            titleText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Day").Replace("[x]", day.ToString());
            loginText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Login");
            // Days left is numDays minus days claimed; for example, 7 and 2 give 5. It is computed
            // once here.
            counterDayLeftText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_DayLeft").Replace("[x]", (numDays - numDayClaimed).ToString());
            // Uses the plain unlock text, where the big-reward cell uses the alternate one.
            unlockText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Unlock");

            availableTitleText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Day").Replace("[x]", day.ToString());
            availableLoginText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Login");
            availableCounterDayLeftText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_DayLeft").Replace("[x]", (numDays - numDayClaimed).ToString());
            availableUnlockText.text = LocalizationManager.GetText("DailyCalendar", "Calendar_Unlock");
        }

        public void OnClaim()
        {
            // Group 2 also marks the day Collected in the visited list at index day - 1 and saves
            // it before ClaimItem.
            if (Swrve.Instance.UserSwrveGroup == 2)
            {
                Manager<CalendarManager>.Instance.listDayVisited[day - 1].state = ECalendarDayState.Collected;
                Manager<CalendarManager>.Instance.SaveListVisitedDay();
            }
            Manager<CalendarManager>.Instance.ClaimItem(this.day);
        }

        public void SetState(ECalendarDayState state)
        {
            this.normalState.SetActive(state == ECalendarDayState.Normal);
            this.collectedState.SetActive(state == ECalendarDayState.Collected);
            this.availableState.SetActive(state == ECalendarDayState.Available);
            this.lostState.SetActive(state == ECalendarDayState.Lost);

            // This is a reference comparison: icons are rewritten only when the user manager now
            // points at a different unlockable.
            if (Unlockable != Manager<UserManager>.Instance.PendingBlindBagHeros)
            {
                Unlockable = Manager<UserManager>.Instance.PendingBlindBagHeros;

                this.icon.texture = unlockable.GetIcon;
                this.iconAvailable.texture = unlockable.GetIcon;
                this.iconLock.texture = unlockable.GetIcon;
                this.iconCollected.texture = unlockable.GetIcon;
            }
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
