/*
 * Animates one challenge panel. InitPanel sets the icon and the description from a Chalenge, then
 * starts a coroutine that moves the bar and the counter from the old progress up to the current
 * progress. On each frame, UpdateValue writes a whole-number "current/objective" text and the fill
 * fraction to the progress bar.
 */
namespace IXSARIA
{
    using System.Collections;

    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    public class ChallengeVisual : MonoBehaviour
    {
        private const float MAX_FILL_SIZE = 462f;

        [SerializeField] private RawImage challengeIcon;
        [SerializeField] private ProgressBarFilling progressBar;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private TextMeshProUGUI progressText;

        private const float animSpeed = 0.5f;
        private const float epsillon = 0.001f;


        public void Awake()
        {
        }

        public void InitPanel(Chalenge challenge)
        {
            challengeIcon.texture = challenge.Icon;
            description.text = challenge.ReplacedDescription ;



            StartCoroutine(AnimateFilling(challenge.OldProgress,challenge.Progress, challenge.Objective));
        }

        private IEnumerator AnimateFilling(float start, float target, float max)
        {


            float current = start;

            UpdateValue(current, max);
            yield return null;

            // The bar moves half the objective per second of real time (the end-of-run recap shows
            // with the game's time stopped). For an objective of 10 that is 5 units a second, a
            // full bar in 2 seconds.
            float delta = animSpeed * max;

            // If the target is not above the start, the loop never runs and the panel keeps the
            // start value drawn before the first yield.
            while (current < target)
            {
                current += (delta * Time.unscaledDeltaTime);
                  
                // Any overshoot in the last frame is clamped back, so the final frame shows
                // exactly the target.
                current = current > target ? target : current;

                UpdateValue(current, max);

                yield return null;
            }

            
        }

        private void UpdateValue(float current, float max)
        {
            if (progressText != null)
            {
                // The casts truncate, so 4.9 of 10 shows as "4/10".
                progressText.text = ((int)current)+"/" + ((int)max);
            }

            // Adding the epsilon to the divisor avoids a division by zero when the objective is 0.
            // For 10 of 10 the fraction is 10/10.001, just under 1.
            progressBar.SetPercent(current / (max + epsillon));
        }
        
    }
}
