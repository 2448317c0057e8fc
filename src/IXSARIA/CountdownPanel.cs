/*
 * Shows a whole-second countdown over unscaled time: StartCountdown activates and shows the panel,
 * sets total and remaining time and displays the first number; Update drains the time, fills the
 * progress image and ticks once per accumulated second. When time runs out the panel fires
 * OnCountdownDone, stops, hides and sets the camera to Running. Numbers at five or below play a
 * sound each time they change.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using GridBasedRunner;
using TMPro;
using Framework.Audio;

namespace IXSARIA
{
    public class CountdownPanel : MonoBehaviour
    {
        [SerializeField]
        Animator animator;

        [HideInInspector]
        public GenericEventHandler OnCountdownDone;

        [SerializeField]
        TextMeshProUGUI countdownText;

        [SerializeField]
        UnityEngine.UI.Image progress;

        float totalTime = 1; // prevents divide by 0

        float remainingTime;
        float deltaTime;
        bool hasStarted;

        int displayedTime;

        public void Awake()
        {
            hasStarted = false;
        }

        public void Update()
        {
            // Zero remaining time is the idle state, which StopCountdown also produces, so nothing
            // runs then.
            if (remainingTime > 0)
            {
                // Unscaled time keeps the countdown moving while the game's time scale is slowed
                // or zero.
                remainingTime -= Time.unscaledDeltaTime;
                deltaTime += Time.unscaledDeltaTime;

                if (progress != null)
                {
                    // For example a total of 3 with 1.5 left gives a fill of 0.5.
                    progress.fillAmount = remainingTime / totalTime;
                }

                // Subtracting 1 keeps the fraction, so ticks do not drift, e.g. 1.02 carries 0.02
                // into the next second.
                // The last tick is also due when the time runs out while the accumulated second
                // is still a hair short of 1, or the countdown would never finish.
                if (deltaTime > 1 || remainingTime <= 0)
                {
                    deltaTime--;
                    Countdown();
                }
            }
        }

        void Countdown()
        {
            // Example with 3: the text reads 3, then 2 and 1 after each second, and the third tick
            // finishes instead of showing 0.
            if (remainingTime <= 0)
            {
                CountDownFinished();
                countdownText.text = string.Empty;
            }
            else
            {
                UpdateDisplayedTime();
            }
        }

        void CountDownFinished()
        {
            if (OnCountdownDone != null)
            {
                OnCountdownDone();
            }

            StopCountdown();
            HidePanel();

            GameManager.Instance.CameraFollow.CamMode = CameraFollow.CamModeEnum.Running;
        }

        public void HidePanel()
        {
            if (animator != null)
            {
                // The Hide trigger alone leaves the object active; OnHidden is what deactivates it
                // in that case.
                animator.SetTrigger("Hide");
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnHidden()
        {
            gameObject.SetActive(false);
        }

        public void OnShown()
        {

        }

        public void ShowPanel()
        {
            if (animator != null)
            {
                animator.SetTrigger("Show");
            }
        }

        public void StartCountdown(int value)
        {
            gameObject.SetActive(true);

            ShowPanel();

            // A value of 0 leaves nothing for Update to run, so the countdown never finishes or
            // fires OnCountdownDone.
            totalTime = remainingTime = (float)value;
            deltaTime = 0;
            UpdateDisplayedTime();
        }

        public void StopCountdown()
        {
            remainingTime = 0;
        }

        void UpdateDisplayedTime()
        {
            int computedTime = Mathf.CeilToInt(remainingTime);

            // Comparing with the last number shown keeps the sound to one play per change.
            if (computedTime != displayedTime && computedTime <= 5)
            {
                AudioManager.Play(AudioTag.SFX_COUNTDOWN_5S_LEFT,false);
            }
                
            displayedTime = computedTime;
            countdownText.text = displayedTime.ToString();
        }
    }
}
