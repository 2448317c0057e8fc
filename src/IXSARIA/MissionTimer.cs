using System;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Countdown of a timing mission on the HUD, shown as m:ss. OnTimeOut is raised once, when
    /// the time it was given has run out.
    /// </summary>
    public class MissionTimer : MonoBehaviour
    {
        public Action OnTimeOut;

        [SerializeField] private TextMeshProUGUI timeText;

        private float timeLeft;
        private bool isRunning;

        public void InitTimer(float time)
        {
            timeLeft = time;
            isRunning = false;
            Refresh();
        }

        /// <summary>
        /// Runs only while there is time left.
        /// </summary>
        public void StartTimer()
        {
            isRunning = timeLeft > 0f;
        }

        public void StopTimer()
        {
            isRunning = false;
        }

        private void Update()
        {
            if (!isRunning)
            {
                return;
            }
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                timeLeft = 0f;
                isRunning = false;
                Refresh();
                if (OnTimeOut != null)
                {
                    OnTimeOut();
                }
                return;
            }
            Refresh();
        }

        private void Refresh()
        {
            int seconds = Mathf.CeilToInt(timeLeft);
            timeText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
        }
    }
}
