/*
 * Builds and refreshes the daily gift calendar: one item per day, a special last-day item, and a
 * countdown to the next reset. Start creates the regular day items, picks the last-day item, then
 * calls RefreshDisplay, which also runs whenever the calendar manager raises its reward-awarded
 * event. Update redraws the timer only while it is active. When the countdown reaches zero, the
 * timer hides and the item states refresh, and it stays hidden until the next RefreshDisplay.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using Framework.UI;
using Framework.Core;
using TMPro;
using System;
using IXSARIA;

public class DailyGiftScreen : View
{
    public GameObjectRef itemTemplate;
    public Transform itemContainer;
    /// <summary>
    /// Last-day item when not every costume hero is collected; bigItem is used once they all are.
    /// </summary>
    public CalendarHeroItem heroItem;
    public CalendarBigItem bigItem;
    public TextMeshProUGUI nextPrize;
    public TextMeshProUGUI timer;

    /// <summary>
    /// Regular day items only, in day order; the last day lives in heroItem or bigItem instead.
    /// </summary>
    private List<CalendarItem> items;
    private TimeSpan timeLeft;
    private bool isTimerActive;

    void Start()
    {
        // Subscribed first so an award arriving later refreshes the display; removed again in
        // OnDestroy.
        Manager<CalendarManager>.Instance.OnDailyRewardAwarded += RefreshDisplay;

        items = new List<CalendarItem>();
        int i = 0;
        // Builds numDays - 1 items. With numDays 7, items cover days 1 to 6, the loop leaves i at
        // 6, and the last day becomes 7. DailyRewards[i] must exist for every regular day.
        for (; i < Manager<CalendarManager>.Instance.config.numDays - 1; i++)
        {
            GameObject itemObj = Instantiate<GameObject>(itemTemplate.Object);
            itemObj.transform.SetParent(itemContainer, false);

            int day = i + 1;

            CalendarItem item = itemObj.GetComponent<CalendarItem>();
            item.Init(day, Manager<CalendarManager>.Instance.DailyRewards[i].icon);
            items.Add(item);
        }

        InitLastDay(i + 1);

        RefreshDisplay();
    }

    /// <summary>
    /// Shows exactly one of the two last-day items, chosen by the current costume-hero collection
    /// status, and gives it the day number.
    /// </summary>
    private void InitLastDay(int day)
    {
        if(Manager<CalendarManager>.Instance.IsAllCostumeHeroCollected)
        {
            heroItem.gameObject.SetActive(false);
            bigItem.gameObject.SetActive(true);
            bigItem.Init(day);
        }
        else
        {
            heroItem.gameObject.SetActive(true);
            bigItem.gameObject.SetActive(false);
            heroItem.Init(day);
        }
    }

    /// <summary>
    /// If the collection status changed since InitLastDay, the wrong item is still showing, so it
    /// is rebuilt with the stored Day before its state is set.
    /// </summary>
    private void UpdateItemStateLastDay()
    {
        if (Manager<CalendarManager>.Instance.IsAllCostumeHeroCollected)
        {
            if(heroItem.gameObject.activeSelf)
            {
                InitLastDay(heroItem.Day);
            }
            bigItem.SetState(Manager<CalendarManager>.Instance.GetDayState(bigItem.Day));
        }
        else
        {
            if(bigItem.gameObject.activeSelf)
            {
                InitLastDay(bigItem.Day);
            }
            heroItem.SetState(Manager<CalendarManager>.Instance.GetDayState(heroItem.Day));
        }
    }

    void OnDestroy()
    {
        // Unsubscribing stops the manager from calling RefreshDisplay on a destroyed screen.
        Manager<CalendarManager>.Instance.OnDailyRewardAwarded -= RefreshDisplay;
    }

    void Update()
    {
        if(isTimerActive)
        {
            UpdateTimer();
        }
    }

    /// <summary>
    /// Always turns the timer back on, which restarts the countdown after it hid itself at zero.
    /// </summary>
    private void RefreshDisplay()
    {
        UpdateItemState();
        SetTimerActive(true);
        UpdateTimer();
    }

    private void UpdateItemState()
    {
        for(int i = 0; i < items.Count; i++)
        {
            items[i].SetState(Manager<CalendarManager>.Instance.GetDayState(items[i].Day));
        }

        UpdateItemStateLastDay();
    }

    private void SetTimerActive(bool active)
    {
        isTimerActive = active;
        nextPrize.gameObject.SetActive(active);
        timer.gameObject.SetActive(active);
    }

    private void UpdateTimer()
    {
        timeLeft = Manager<CalendarManager>.Instance.GetTimeToNextReset();
        // Uses TotalHours, so hours do not wrap at a day: 1 day, 2 hours, 5 minutes and 9 seconds
        // shows as 26:05:09.
        timer.text = (int)timeLeft.TotalHours + ":" + FormatTwoDigit(timeLeft.Minutes) + ":" + FormatTwoDigit(timeLeft.Seconds);

        // Once the reset time passes, the item states are recomputed so the new day's state shows.
        if(timeLeft.TotalSeconds <= 0)
        {
            SetTimerActive(false);
            UpdateItemState();
        }
    }

    /// <summary>
    /// Pads single digits with a zero, for example 5 becomes "05" and 12 stays "12".
    /// </summary>
    private string FormatTwoDigit(int time)
    {
        if(time < 10)
        {
            return "0" + time;
        }
        return time.ToString();
    }

    public void OnClose()
    {
        UIManager.CloseView(this);
    }
}
